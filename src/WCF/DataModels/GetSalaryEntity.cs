// A salary settlement and the period its data is taken from.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    /// <summary>
    /// This holds data only. The nullable members may stay unset; the rest default to 0 or
    /// DateTime.MinValue.
    /// </summary>
    public class GetSalaryEntity
    {
        public int SalarySettlementID { get; set; }
        public DateTime AccountMonth { get; set; }
        public DateTime? SalaryDateS { get; set; }
        public DateTime? SalaryDateE { get; set; }
        public decimal SettlementAmount { get; set; }
        public decimal AdjustmentAmount { get; set; }
        /// <summary>
        /// TotalAmount is stored as given; nothing here adds SettlementAmount and AdjustmentAmount
        /// together.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public string Remarks { get; set; }
        public int? WagesMainId { get; set; }
        public int? WagesMainIdE { get; set; }
    }
}
