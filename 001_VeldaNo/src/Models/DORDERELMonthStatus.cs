/*
 * Groups the DORDEREL month statuses with the list of completed activities.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class DORDERELMonthStatus
    {
        public List<MonthStatus> MonthEntity { get; set; }
        public List<CompletedActivities> CompletedActivityEntity { get; set; }
    }
}
