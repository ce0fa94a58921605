/*
 * One chronic disease of a member, with its description and link.
 */
namespace VeldaNo.Models
{
    public class ChronicDiseaseModel
    {
        public string ChronicDiseaseName { get; set; }
        public string ChronicIllnessDescription { get; set; }
        public string ChronicIllnessLink { get; set; }
    }
}
