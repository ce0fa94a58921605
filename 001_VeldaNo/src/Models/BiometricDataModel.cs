/*
 * The reply CdmClient.GetBiometricData deserializes: the member's readings, each kept as the
 * string the service sends, and a list of the member's chronic diseases.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class BiometricDataModel
    {
        public string BMI { get; set; }
        public string BloodPressure { get; set; }
        public string Glucose { get; set; }
        public string HCI { get; set; }
        public string HDL { get; set; }
        public string Height { get; set; }
        public string LDL { get; set; }
        public string TotalCholesterol { get; set; }
        public string Weight { get; set; }
        public List<ChronicDiseaseModel> ChronicDiseases { get; set; }
    }
}
