/*
 * Holds one claim type's name; this is its only field.
 */
namespace VeldaNo.Models
{
    public class ClaimTypesModel
    {
        public string ClaimName { get; set; }
    }
}
