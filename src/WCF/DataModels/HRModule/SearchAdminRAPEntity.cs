// Filters of the reward and penalty search; null (or an empty list) does not filter.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule
{
    public class SearchAdminRAPEntity
    {
        public int? StaffID { get; set; }
        public decimal? RAPType { get; set; }
        public DateTime? StartRAPDate { get; set; }
        public DateTime? EndRAPDate { get; set; }
        public decimal? StartRAPAmount { get; set; }
        public decimal? EndRAPAmount { get; set; }
        public int? AdministrationType { get; set; }
        public int? AuditStatus { get; set; }
        public string SettlementFlag { get; set; }
        public string ValueFlag { get; set; }
        public int[] IDList { get; set; }
    }
}
