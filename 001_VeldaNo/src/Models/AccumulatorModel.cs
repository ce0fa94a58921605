/*
 * The amount used against one accumulator limit of a covered member.
 */
namespace VeldaNo.Models
{
    public class AccumulatorModel
    {
        public string Name { get; set; }
        public string AccumulationType { get; set; }
        public double CurrentAmount { get; set; }
        public double Limit { get; set; }
    }
}
