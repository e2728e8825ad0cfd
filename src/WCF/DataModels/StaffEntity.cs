// A staff member (TP_HR_Staff).
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    /// <summary>
    /// This holds data only. The example sets StaffCode, StaffName, Gender, Birthday, StaffStatus
    /// and ValueFlag, and leaves the nullable members null.
    /// </summary>
    public class StaffEntity
    {
        public int StaffID { get; set; }
        public string StaffCode { get; set; }
        public string StaffName { get; set; }
        public string IDCardNo { get; set; }
        /// <summary>
        /// Birthday is nullable. The example sets 1990-01-02 and reads it back formatted as
        /// yyyy-MM-dd.
        /// </summary>
        public DateTime? Birthday { get; set; }
        /// <summary>
        /// Gender is a string code; the example passes "1".
        /// </summary>
        public string Gender { get; set; }
        public int? MaritalStatus { get; set; }
        public string HomeTown { get; set; }
        public string PolicitalStatus { get; set; }
        public int? National { get; set; }
        public int? Educational { get; set; }
        public string Graduated { get; set; }
        public string SpecialField { get; set; }
        public string Telephone { get; set; }
        public decimal? Height { get; set; }
        public string BloodGroup { get; set; }
        public decimal? Weight { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// LaidOff and Disability are plain bools, so an unset value reads as false.
        /// </summary>
        public bool LaidOff { get; set; }
        public bool Disability { get; set; }
        public DateTime? JoinPartyDate { get; set; }
        public string Email { get; set; }
        public string OpeningBank { get; set; }
        public string AccountNo { get; set; }
        public string Remarks { get; set; }
        public bool ValueFlag { get; set; }
        /// <summary>
        /// StaffStatus is not nullable and defaults to 0; the example sets 2.
        /// </summary>
        public int StaffStatus { get; set; }
        public int? OrganizationID { get; set; }
        public int? Jobs { get; set; }
        public int? Post { get; set; }
        /// <summary>
        /// OPTimeStamp is not nullable and stays at DateTime.MinValue when unset, as in the
        /// example.
        /// </summary>
        public DateTime OPTimeStamp { get; set; }
    }
}
