// Filters of the attendance searches; null does not filter.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule
{
    /// <summary>
    /// Every member is nullable or a string, so a new instance applies no filter at all.
    /// </summary>
    public class SearchAttendanceEntity
    {
        public int? StaffID { get; set; }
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
        /// The attendance date range uses two separate bounds, and either one may be null on its
        /// own, leaving that side of the range open.
        /// </summary>
        public DateTime? StartAttendanceDate { get; set; }
        public DateTime? EndAttendanceDate { get; set; }
        public string CardNumber { get; set; }
        /// <summary>
        /// The attendance status and absence reason filters are strings, not codes checked here, so
        /// any text passes through unchanged.
        /// </summary>
        public string AttendanceStatus { get; set; }
        public string AbsenceReason { get; set; }
        public string SettlementFlag { get; set; }
    }
}
