/*
 * A covered member, the type GetAvailableMemberList deserializes into: name, dependent code,
 * member numbers and accumulators; TermDate is nullable, so it may be absent.
 */
using System;
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class CoveredMemberModel
    {
        public int MemberId { get; set; }
        public string EnrolleeName { get; set; }
        public string DependentCode { get; set; }
        public DateTime? TermDate { get; set; }
        public string IndividualMemberNumber { get; set; }
        public List<string> IndividualMemberNumbers { get; set; }
        public List<AccumulatorModel> Accumulators { get; set; }
    }
}
