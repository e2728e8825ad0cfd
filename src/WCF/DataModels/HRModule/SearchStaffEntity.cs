// Filters of the staff searches; null (or an empty list) does not filter.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule
{
    /// <summary>
    /// In a new instance every nullable member is null. ManagerSalaryID is 0, which by its own
    /// comment excludes nobody.
    /// </summary>
    public class SearchStaffEntity
    {
        public int? StaffID { get; set; }
        public string StaffCode { get; set; }
        public string StaffName { get; set; }
        public string IDCardNo { get; set; }
        public DateTime? StartBirthday { get; set; }
        public DateTime? EndBirthday { get; set; }
        public string Gender { get; set; }
        public int? MaritalStatus { get; set; }
        public string HomeTown { get; set; }
        public string PolicitalStatus { get; set; }
        public int? National { get; set; }
        public int? Educational { get; set; }
        public string Graduated { get; set; }
        public string SpecialField { get; set; }
        public string Telephone { get; set; }
        /// <summary>
        /// ValueFlag has three states: true or false filter on the flag, and null matches both.
        /// </summary>
        public bool? ValueFlag { get; set; }
        /// <summary>
        /// 员工状态，如"1,2"
        /// </summary>
        public string StaffStatusArray { get; set; }
        public int? Jobs { get; set; }
        /// <summary>
        /// 0：不排除已是该主管工资的主管、成员的员工
        /// </summary>
        public int ManagerSalaryID { get; set; }
        /// <summary>
        /// The R members filter on staff change records (RStaffRecordID, Recordtype, RValueflag);
        /// RValueflag is an int? here, not a bool.
        /// </summary>
        public int? RStaffRecordID { get; set; }
        public int? Recordtype { get; set; }
        public int? RValueflag { get; set; }
        /// <summary>
        /// This is a list of change record IDs; the file header treats an empty list the same as
        /// null.
        /// </summary>
        public int[] RStaffRecordIDList { get; set; }
    }
}
