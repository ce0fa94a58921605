using System.Collections.Generic;
using System.Linq;

namespace VeldaNo.Models
{
    /// <summary>
    /// The forms, strengths and quantities a drug is dispensed in, for its generic and its brand.
    /// </summary>
    public class CleverRxDrugStructureResult
    {
        public CleverRxDrug generic { get; set; }
        public CleverRxDrug brand { get; set; }

        /// <summary>
        /// The NDC of the generic or brand drug dispensed in the given form and strength.
        /// </summary>
        public string CalculateNDC(bool isGeneric, string form, string strength)
        {
            var drug = isGeneric ? generic : brand;
            var doseForm = drug.doseForms.FirstOrDefault(x => x.form == form);
            return doseForm?.dispensables.FirstOrDefault(x => x.strengthItem == strength)?.ndc;
        }
    }

    public class CleverRxDrug
    {
        public string name { get; set; }
        public List<CleverRxDoseForm> doseForms { get; set; }
    }

    public class CleverRxDoseForm
    {
        public string form { get; set; }
        public List<CleverRxDispensable> dispensables { get; set; }
    }

    public class CleverRxDispensable
    {
        public string strengthItem { get; set; }
        public string ndc { get; set; }
        public List<CleverRxDispensedQuantity> dispensedQuantities { get; set; }
    }

    public class CleverRxDispensedQuantity
    {
        public string quantity { get; set; }
    }
}
