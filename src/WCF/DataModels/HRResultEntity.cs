// Result of an HR module save: status (rows changed or a negative code) and the IDs it made.
namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public class HRResultEntity
    {
        public int OperateStatus { get; set; }

        public int HRStaffRecordID { get; set; }

        public int HRStaffID { get; set; }

        public string OperateLogInfo { get; set; }
    }
}
