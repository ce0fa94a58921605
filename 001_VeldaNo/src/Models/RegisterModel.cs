/*
 * The registration fields: organization id, email, password and username, group number, then last
 * name, date of birth and MemberIdSSN, all but the id as text.
 */
namespace VeldaNo.Models
{
    public class RegisterModel
    {
        public int OrganizationId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string GroupNumber { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string MemberIdSSN { get; set; }
    }
}
