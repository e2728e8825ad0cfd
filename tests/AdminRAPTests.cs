// Rewards and penalties: save, audit, void and search.
using System;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Runs reward and penalty records through save, audit, void and search. Each test makes its
    /// own user and staff member, adds records through AddRAP, then changes them and reads them
    /// back by ID. After each change the OPTimeStamp is read back, because the next edit must carry
    /// it. The tests expect -2 for a stale stamp and -1 once a record is audited. Voiding a record
    /// that is already void is expected to give -5, and voiding a settled one -6.
    /// </summary>
    public class AdminRAPTests
    {
        /// <summary>
        /// Saves a new record in Add mode. The new ID comes back in the result's HRStaffID. The
        /// stored OPTimeStamp is then read back so that a later edit or audit passes the timestamp
        /// check.
        /// </summary>
        private static HRAdminRAPEntity AddRAP(SUserInfo user, int staffID, decimal amount, DateTime date)
        {
            HRAdminRAPEntity rap = new HRAdminRAPEntity { StaffID = staffID, RAPType = 1, Reason = "迟到", RAPDate = date, RAPAmount = amount, AdministrationType = 1 };
            rap.RAPID = HRModuleDAL.SaveStaffAdminRAPInfo(rap, user, WCFConstant.FormMode.Add).HRStaffID;
            rap.OPTimeStamp = (DateTime)Row(user, rap.RAPID)["OPTimeStamp"];
            return rap;
        }

        /// <summary>
        /// Finds one record by putting its ID alone in IDList; Rows[0] throws if the search finds
        /// nothing, so it is used only on IDs just saved.
        /// </summary>
        private static DataRow Row(SUserInfo user, int rapID) => HRModuleLogic.SearcStaffAdminRAPInfo(new SearchAdminRAPEntity { IDList = new[] { rapID } }, user).Tables[0].Rows[0];

        [Fact]
        public void SaveStaffAdminRAPInfo_AddsAndEdits_RefusesStaleOrAudited()
        {
            SUserInfo user = NewUser();
            int staffID = Convert.ToInt32(AddStaff(user, "A001")["StaffID"]);
            HRAdminRAPEntity rap = AddRAP(user, staffID, 50m, DateTime.Today);
            Assert.Equal("员工A001", Row(user, rap.RAPID)["StaffName"]);

            rap.RAPAmount = 80m;
            // The first edit carries the stamp from AddRAP, so it is expected to change one row
            // (status 1).
            Assert.Equal(1, HRModuleDAL.SaveStaffAdminRAPInfo(rap, user, WCFConstant.FormMode.Edit).OperateStatus);
            Assert.Equal(80m, Row(user, rap.RAPID)["RAPAmount"]);
            rap.RAPAmount = 90m;
            // rap still holds the stamp from before the edit above replaced it, so this edit is
            // expected to be refused with -2 and change nothing.
            Assert.Equal(-2, HRModuleDAL.SaveStaffAdminRAPInfo(rap, user, WCFConstant.FormMode.Edit).OperateStatus);

            // The stamp is refreshed before the audit and again after it, so the -1 below comes
            // from the audit state and not from a stale stamp.
            rap.OPTimeStamp = (DateTime)Row(user, rap.RAPID)["OPTimeStamp"];
            HRModuleDAL.SaveStaffAdminRAPApprovalInfo(rap, true, user);
            rap.OPTimeStamp = (DateTime)Row(user, rap.RAPID)["OPTimeStamp"];
            Assert.Equal(-1, HRModuleDAL.SaveStaffAdminRAPInfo(rap, user, WCFConstant.FormMode.Edit).OperateStatus);
            // Both refused edits left the amount at 80, not 90.
            Assert.Equal(80m, Row(user, rap.RAPID)["RAPAmount"]);
        }

        [Fact]
        public void SaveStaffAdminRAPApprovalInfo_ApprovesOrRejectsWithTheAccountDate()
        {
            SUserInfo user = NewUser();
            int staffID = Convert.ToInt32(AddStaff(user, "A002")["StaffID"]);
            HRAdminRAPEntity approved = AddRAP(user, staffID, 10m, DateTime.Today);
            HRAdminRAPEntity rejected = AddRAP(user, staffID, 20m, DateTime.Today);

            // Both records carry their stamps from AddRAP, so each audit is expected to succeed;
            // true approves and false rejects.
            Assert.Equal(1, HRModuleDAL.SaveStaffAdminRAPApprovalInfo(approved, true, user).OperateStatus);
            Assert.Equal(1, HRModuleDAL.SaveStaffAdminRAPApprovalInfo(rejected, false, user).OperateStatus);

            DataRow row = Row(user, approved.RAPID);
            // Approval is expected to set AuditStatus 1, the user as Auditor and today as
            // AccountDate, while rejection gives 2. Numeric columns come back as decimal, hence 1m
            // and the cast of UserID.
            Assert.Equal(1m, row["AuditStatus"]);
            Assert.Equal((decimal)user.UserID, row["Auditor"]);
            Assert.Equal(DateTime.Today, row["AccountDate"]);
            Assert.Equal(2m, Row(user, rejected.RAPID)["AuditStatus"]);
            approved.OPTimeStamp = (DateTime)row["OPTimeStamp"];
            // Even with a fresh stamp, a record that is already audited is expected to refuse a
            // second audit with -1.
            Assert.Equal(-1, HRModuleDAL.SaveStaffAdminRAPApprovalInfo(approved, false, user).OperateStatus);
        }

        [Fact]
        public void SetStaffAdminRAPValueFlag_VoidsUnauditedValid_RefusesNoneOrSettled()
        {
            SUserInfo user = NewUser();
            int staffID = Convert.ToInt32(AddStaff(user, "A003")["StaffID"]);
            HRAdminRAPEntity rap = AddRAP(user, staffID, 10m, DateTime.Today);
            HRAdminRAPEntity settled = AddRAP(user, staffID, 20m, DateTime.Today);
            // Settles the second record directly in the table so that the void call meets a
            // settled record.
            Execute("update TP_HR_AdminRAP set SettlementFlag = '1' where RAPID = " + settled.RAPID);

            // Voiding an unaudited, valid record sets ValueFlag to "0". A second void of it is
            // expected to give -5, and the settled record -6 with its ValueFlag left at "1".
            Assert.Equal(1, HRModuleDAL.SetStaffAdminRAPValueFlag(rap.RAPID, user).OperateStatus);
            Assert.Equal("0", Row(user, rap.RAPID)["ValueFlag"]);
            Assert.Equal(-5, HRModuleDAL.SetStaffAdminRAPValueFlag(rap.RAPID, user).OperateStatus);
            Assert.Equal(-6, HRModuleDAL.SetStaffAdminRAPValueFlag(settled.RAPID, user).OperateStatus);
            Assert.Equal("1", Row(user, settled.RAPID)["ValueFlag"]);
        }

        [Fact]
        public void SearcStaffAdminRAPInfo_AppliesFiltersAndIDList()
        {
            SUserInfo user = NewUser();
            int staffID = Convert.ToInt32(AddStaff(user, "A004")["StaffID"]);
            // Two records a month apart, with amounts 10 and 30; only the later one is approved,
            // so each filter below can pick out one of them.
            HRAdminRAPEntity early = AddRAP(user, staffID, 10m, new DateTime(2026, 1, 5));
            HRAdminRAPEntity late = AddRAP(user, staffID, 30m, new DateTime(2026, 2, 5));
            HRModuleDAL.SaveStaffAdminRAPApprovalInfo(late, true, user);

            int[] IDs(SearchAdminRAPEntity filter) => HRModuleLogic.SearcStaffAdminRAPInfo(filter, user).Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["RAPID"])).ToArray();
            // The StaffID filter returns both records in the order they were saved. EndRAPDate 5
            // January keeps early, so the end date is inclusive. StartRAPAmount 30 keeps late, so
            // the amount bound is inclusive too.
            Assert.Equal(new[] { early.RAPID, late.RAPID }, IDs(new SearchAdminRAPEntity { StaffID = staffID }));
            Assert.Equal(new[] { early.RAPID }, IDs(new SearchAdminRAPEntity { EndRAPDate = new DateTime(2026, 1, 5) }));
            Assert.Equal(new[] { late.RAPID }, IDs(new SearchAdminRAPEntity { StartRAPAmount = 30m }));
            Assert.Equal(new[] { late.RAPID }, IDs(new SearchAdminRAPEntity { AuditStatus = 1 }));
            // SettlementFlag and ValueFlag are string codes while AuditStatus is a number;
            // unsettled, valid and unaudited together match only early.
            Assert.Equal(new[] { early.RAPID }, IDs(new SearchAdminRAPEntity { SettlementFlag = "0", ValueFlag = "1", AuditStatus = 0 }));
            // An ID that was never saved gives an empty table, not an error.
            Assert.Empty(IDs(new SearchAdminRAPEntity { IDList = new[] { early.RAPID + 1000 } }));
        }
    }
}
