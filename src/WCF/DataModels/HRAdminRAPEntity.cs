// A staff reward or penalty (TP_HR_AdminRAP).
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    /// <summary>
    /// This holds data only. RAPType is a decimal here, matching the decimal? filter in
    /// SearchAdminRAPEntity.
    /// </summary>
    public class HRAdminRAPEntity
    {
        public int RAPID { get; set; }
        public int StaffID { get; set; }
        public decimal RAPType { get; set; }
        public string Reason { get; set; }
        public DateTime RAPDate { get; set; }
        public decimal RAPAmount { get; set; }
        public int AdministrationType { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// If OPTimeStamp is not set, it stays at DateTime.MinValue.
        /// </summary>
        public DateTime OPTimeStamp { get; set; }
    }
}
