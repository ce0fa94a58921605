namespace VeldaNo.Models
{
    /// <summary>
    /// A member in the claims filter. Two entries are the same member when their ids match, so a
    /// member covered by several plans is listed once.
    /// </summary>
    public class MemberModel
    {
        public int MemberId { get; set; }
        public string EnrolledName { get; set; }
        public string DependentCode { get; set; }

        public override bool Equals(object obj)
        {
            return obj is MemberModel other && other.MemberId == MemberId;
        }

        public override int GetHashCode()
        {
            return MemberId;
        }
    }
}
