/*
 * Holds only a plan's type text, as the service sends it.
 */
namespace VeldaNo.Models
{
    public class BenefitsPlanModel
    {
        public string PlanType { get; set; }
    }
}
