using System;

namespace VeldaNo.Models
{
    /// <summary>
    /// A medical expense the member keeps; Ammount (sic) is the wire name.
    /// </summary>
    public class ExpenseModel
    {
        public int MasterID { get; set; }
        public double Ammount { get; set; }
        public string Doctor { get; set; }
        public DateTime Date { get; set; }
        public bool HasImage { get; set; }
        public string ImagePath { get; set; }
    }
}
