// A staff change record (TP_HR_StaffRecord): entry, job, organization, post change or resignation.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    /// <summary>
    /// The Original and Target members pair up: status, job, organization and post before the
    /// change, and after it.
    /// </summary>
    public class StaffRecordEntity
    {
        public int StaffRecordID { get; set; }
        public int StaffID { get; set; }
        public string StaffCode { get; set; }
        public DateTime RecordDate { get; set; }
        public int RecordType { get; set; }
        /// <summary>
        /// The probation end date is nullable and may be left unset.
        /// </summary>
        public DateTime? ExProbationEndDate { get; set; }
        public int OriginalStaffStatus { get; set; }
        public int? OriginalJobs { get; set; }
        public int? OriginalOrganizationID { get; set; }
        public int? OriginalPost { get; set; }
        /// <summary>
        /// TargetStaffStatus is not nullable and defaults to 0. The target job, organization and
        /// post may be null.
        /// </summary>
        public int TargetStaffStatus { get; set; }
        public int? TargetJobs { get; set; }
        public int? TargetOrganizationID { get; set; }
        public int? TargetPost { get; set; }
        public int Applicant { get; set; }
        public string Reason { get; set; }
        public string Suggestion { get; set; }
        public int ApprovalStatus { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// ValueFlag is an int here, while StaffEntity uses a bool.
        /// </summary>
        public int ValueFlag { get; set; }
        public DateTime OPTimeStamp { get; set; }
    }
}
