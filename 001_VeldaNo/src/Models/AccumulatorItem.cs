using System;
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// One accumulator row: how much of a limit (deductible or out of pocket) is used.
    /// </summary>
    public class AccumulatorItem
    {
        public string PlanName { get; set; }
        public string AccumulatorName { get; set; }
        public string AccumulationType { get; set; }
        public double CurrentAmount { get; set; }
        public double Limit { get; set; }

        /// <summary>
        /// The share of the limit used, from 0 to 1, for the progress bar.
        /// </summary>
        public double ProgressValue => Limit > 0 ? Math.Min(CurrentAmount / Limit, 1) : 0;

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}
