// Staff change records, resignations, and job, organization and post changes with approval.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Exercises staff change records end to end against the test database. Each fact makes its own
    /// NewUser and staff rows through the TestDatabase helpers, then drives HRModuleDAL add, edit
    /// and approval calls. It reads the outcome back through HRModuleLogic queries or raw SQL, so
    /// asserts see what was stored rather than the entity passed in. Edits and approvals need the
    /// OPTimeStamp last read from the row: a stale record stamp yields -2 and a stale staff stamp
    /// -3, and neither changes anything. A second NewUser sees none of these rows, which shows that
    /// saves and searches are scoped per account.
    /// </summary>
    public class StaffRecordTests
    {
        /// <summary>
        /// Rereads the staff row by ID through GetRowData and takes the first row, so a missing
        /// staff throws instead of returning null.
        /// </summary>
        private static DataRow Staff(int staffID) => HRModuleLogic.GetRowData(staffID).Tables[0].Rows[0];

        /// <summary>
        /// Rereads one change record by its StaffRecordID through GetStaffRecorsRowData, again
        /// taking the first row of the first table.
        /// </summary>
        private static DataRow Record(int staffRecordID) => HRModuleLogic.GetStaffRecorsRowData(staffRecordID).Tables[0].Rows[0];

        /// <summary>A record of the staff member's change, from the row GetRowData reads.</summary>
        private static StaffRecordEntity NewRecord(DataRow staff, int recordType, int approvalStatus = 0)
        {
            // Original and target staff status both copy the current status. A record built here
            // therefore changes only what the caller sets afterwards, such as TargetJobs,
            // TargetOrganizationID or TargetPost.
            return new StaffRecordEntity
            {
                StaffID = Convert.ToInt32(staff["StaffID"]), StaffCode = staff["StaffCode"].ToString(), RecordDate = DateTime.Today,
                RecordType = recordType, ApprovalStatus = approvalStatus, ValueFlag = 1, Reason = "调整",
                OriginalStaffStatus = Convert.ToInt32(staff["StaffStatus"]), TargetStaffStatus = Convert.ToInt32(staff["StaffStatus"]),
                OriginalJobs = staff["Jobs"] as int?, OriginalOrganizationID = Convert.ToInt32(staff["OrganizationID"]), OriginalPost = Convert.ToInt32(staff["Post"])
            };
        }

        /// <summary>
        /// Adds a staff row with status 2, the value later asserted as StaffStatus and
        /// OriginalStaffStatus, passing three further fresh IDs from NewID.
        /// </summary>
        private static DataRow AddWorkingStaff(SUserInfo user, string code) => AddStaff(user, code, 2, NewID(), NewID(), NewID());

        [Fact]
        public void AddStaffRecord_ApprovedEntryMovesStaffAndOpensProbation()
        {
            SUserInfo user = NewUser();
            // The staff starts at status 0, and the approved record below must move it to its
            // TargetStaffStatus of 1.
            DataRow staff = AddStaff(user, "R001", staffStatus: 0);
            int jobs = NewID(), organizationID = NewID();
            // The organization row exists so that the record query can join its name, which the
            // organizationname assert at the end depends on.
            Execute("insert into TP_MST_Organization (OrganizationID, OrganizationCode, OrganizationName) values (" + organizationID + ", 'O1', '成型车间')");
            // ApprovalStatus 3 makes AddStaffRecord apply the change at once: the staff takes the
            // target status and jobs, EntryDate becomes today, and a TP_HR_StaffProbation row
            // opens for the target jobs.
            StaffRecordEntity record = new StaffRecordEntity
            {
                StaffID = Convert.ToInt32(staff["StaffID"]), StaffCode = "R001", RecordType = 1, ApprovalStatus = 3, ValueFlag = 1, Applicant = Convert.ToInt32(staff["StaffID"]),
                OriginalOrganizationID = organizationID, TargetStaffStatus = 1, TargetJobs = jobs, TargetOrganizationID = organizationID, ExProbationEndDate = DateTime.Today.AddDays(30)
            };

            HRResultEntity result = HRModuleDAL.AddStaffRecord(record, user);

            // An add that is applied at once echoes 3, while an unapproved add returns 1, as the
            // next fact shows.
            Assert.Equal(3, result.OperateStatus);
            DataRow moved = Staff(record.StaffID);
            // Numeric columns come back as decimal, hence the 1m literal and the (decimal) casts
            // on IDs.
            Assert.Equal(1m, moved["StaffStatus"]);
            Assert.Equal((decimal)jobs, moved["Jobs"]);
            Assert.Equal(DateTime.Today, moved["EntryDate"]);
            Assert.Equal(DateTime.Today.AddDays(30), moved["ExProbationEndDate"]);
            Assert.Equal((decimal)jobs, Query("select JobsID from TP_HR_StaffProbation where StaffID = " + record.StaffID).Rows[0][0]);
            DataRow row = Record(result.HRStaffRecordID);
            // Applicant is the same StaffID, so both name columns resolve to the name AddStaff
            // gave this staff, '员工' followed by its code.
            Assert.Equal("员工R001", row["StaffName"]);
            Assert.Equal("员工R001", row["ApplicantName"]);
            Assert.Equal("成型车间", row["organizationname"]);
        }

        [Fact]
        public void AddStaffRecord_RefusesPastProbationEndAndSecondPendingEntry()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddStaff(user, "R002", staffStatus: 0);
            StaffRecordEntity record = new StaffRecordEntity { StaffID = Convert.ToInt32(staff["StaffID"]), StaffCode = "R002", RecordType = 1, ValueFlag = 1, TargetStaffStatus = 1 };

            // An ExProbationEndDate of today is refused with -4 and nothing is stored, since the
            // next add still succeeds rather than reporting a pending record.
            record.ExProbationEndDate = DateTime.Today;
            Assert.Equal(-4, HRModuleDAL.AddStaffRecord(record, user).OperateStatus);
            record.ExProbationEndDate = null;
            // Without an end date the record is saved unapproved (1); a second entry for the same
            // staff while the first is pending is refused with -1.
            Assert.Equal(1, HRModuleDAL.AddStaffRecord(record, user).OperateStatus);
            Assert.Equal(-1, HRModuleDAL.AddStaffRecord(record, user).OperateStatus);
            // Neither call touches the staff row, because the saved record still awaits approval.
            Assert.Equal(0m, Staff(record.StaffID)["StaffStatus"]);
        }

        [Fact]
        public void EditStaffRecord_UpdatesTheRecord_StaleTimeStampChangesNothing()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddStaff(user, "R003", staffStatus: 0);
            StaffRecordEntity record = new StaffRecordEntity { StaffID = Convert.ToInt32(staff["StaffID"]), StaffCode = "R003", RecordType = 1, ValueFlag = 1, TargetStaffStatus = 1, Reason = "新员工" };
            // Add returns the new ID, but not the stamp, so the stamp must be read back from the
            // stored row before Edit will accept the record.
            record.StaffRecordID = HRModuleDAL.AddStaffRecord(record, user).HRStaffRecordID;
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];
            record.Reason = "补录";
            // The new end date is also copied onto the staff row's ExProbationEndDate, as the
            // second assert below checks.
            record.ExProbationEndDate = DateTime.Today.AddDays(10);

            HRResultEntity result = HRModuleDAL.EditStaffRecord(record, user);

            Assert.Equal(1, result.OperateStatus);
            Assert.Equal("补录", Record(record.StaffRecordID)["Reason"]);
            Assert.Equal(DateTime.Today.AddDays(10), Staff(record.StaffID)["ExProbationEndDate"]);

            // record still holds the stamp from before the successful edit, which that edit
            // replaced. This edit is therefore stale: it returns -2 and Reason stays '补录'.
            record.Reason = "过期";
            Assert.Equal(-2, HRModuleDAL.EditStaffRecord(record, user).OperateStatus);
            Assert.Equal("补录", Record(record.StaffRecordID)["Reason"]);
        }

        [Fact]
        public void SearchHrStaffAndRecord_ListsRecords_SearchHrStaffApprove_OnlyThoseAwaitingApproval()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "R004");
            // The job record keeps ApprovalStatus 0 from NewRecord and stays pending; the post
            // record for a second staff is saved with ApprovalStatus 3 and applied.
            int pending = HRModuleDAL.SaveTargetJobInfo(NewRecord(staff, 2), user, WCFConstant.FormMode.Add).HRStaffRecordID;
            int approved = HRModuleDAL.SaveTargetPostInfo(NewRecord(AddWorkingStaff(user, "R005"), 4, 3), user, WCFConstant.FormMode.Add).HRStaffRecordID;

            // Projects StaffRecordID in row order. The asserts compare whole arrays, so they rely
            // on the search returning records in the order they were created.
            int[] IDs(DataSet ds) => ds.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["StaffRecordID"])).ToArray();
            Assert.Equal(new[] { pending, approved }, IDs(HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity(), user)));
            Assert.Equal(new[] { approved }, IDs(HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity { Recordtype = 4 }, user)));
            // '004' matches R004 only partly, so the StaffCode filter matches part of the code
            // rather than the whole code.
            Assert.Equal(new[] { pending }, IDs(HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity { StaffCode = "004" }, user)));
            // RStaffRecordIDList narrows the search to the listed record IDs.
            Assert.Equal(new[] { approved }, IDs(HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity { RStaffRecordIDList = new[] { approved } }, user)));
            // Only the pending record awaits approval. Each row also carries the staff's current
            // OPTimeStamp as StaffOPTimeStamp, which is the staff stamp the approval calls take.
            DataSet awaiting = HRModuleLogic.SearchHrStaffApprove(new SearchStaffEntity(), user);
            Assert.Equal(new[] { pending }, IDs(awaiting));
            Assert.Equal(Staff(Convert.ToInt32(staff["StaffID"]))["OPTimeStamp"], awaiting.Tables[0].Rows[0]["StaffOPTimeStamp"]);
            // A fresh account sees none of the records made above.
            Assert.Empty(IDs(HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity(), NewUser())));
        }

        [Fact]
        public void SaveStaffRecordDimission_AddsAndEditsResignation_ApprovedStaffLeaves()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "D001");
            int staffID = Convert.ToInt32(staff["StaffID"]);
            // RecordType is left unset here. The stored row shows 6, so SaveStaffRecordDimission
            // sets the type itself and copies OriginalJobs from the staff row.
            StaffRecordEntity record = new StaffRecordEntity { StaffID = staffID, RecordDate = DateTime.Today, Reason = "个人原因" };

            // The second argument is the staff stamp; DateTime.Now cannot match the stored value,
            // so the add is refused with -3 before anything is written.
            Assert.Equal(-3, HRModuleDAL.SaveStaffRecordDimission(staffID, DateTime.Now, record, user, WCFConstant.FormMode.Add).OperateStatus);
            HRResultEntity result = HRModuleDAL.SaveStaffRecordDimission(staffID, (DateTime)staff["OPTimeStamp"], record, user, WCFConstant.FormMode.Add);
            Assert.Equal(1, result.OperateStatus);
            DataRow row = Record(result.HRStaffRecordID);
            Assert.Equal(6m, row["RecordType"]);
            Assert.Equal(staff["Jobs"], row["OriginalJobs"]);
            // A second resignation for the same staff, while the first is still unapproved, is
            // refused with -1.
            Assert.Equal(-1, HRModuleDAL.SaveStaffRecordDimission(staffID, (DateTime)staff["OPTimeStamp"], record, user, WCFConstant.FormMode.Add).OperateStatus);

            record.StaffRecordID = result.HRStaffRecordID;
            // In Edit mode the record's own stamp is checked, and a wrong one gives -2.
            record.OPTimeStamp = DateTime.Now;
            Assert.Equal(-2, HRModuleDAL.SaveStaffRecordDimission(staffID, (DateTime)staff["OPTimeStamp"], record, user, WCFConstant.FormMode.Edit).OperateStatus);
            record.OPTimeStamp = (DateTime)row["OPTimeStamp"];
            record.Reason = "回乡";
            // Setting ApprovalStatus 3 on edit applies the resignation: the call returns 2, the
            // staff moves to status 3 and TurnoverDate becomes today. The first staff stamp still
            // matches, because adding and editing the record left the staff row alone.
            record.ApprovalStatus = 3;
            Assert.Equal(2, HRModuleDAL.SaveStaffRecordDimission(staffID, (DateTime)staff["OPTimeStamp"], record, user, WCFConstant.FormMode.Edit).OperateStatus);
            Assert.Equal("回乡", Record(record.StaffRecordID)["Reason"]);
            Assert.Equal(3m, Staff(staffID)["StaffStatus"]);
            Assert.Equal(DateTime.Today, Staff(staffID)["TurnoverDate"]);
        }

        [Fact]
        public void StaffTurnover_ResignsTheGivenStaff_EmptyIDsAreRefused()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "D002");
            int staffID = Convert.ToInt32(staff["StaffID"]);
            ClientRequestEntity request = new ClientRequestEntity { Data = new DataSet() };
            // Copy is needed because a DataTable can belong to only one DataSet, and this row's
            // table already belongs to the one GetRowData returned.
            request.Data.Tables.Add(staff.Table.Copy());

            // Without a staffIDs property the call returns 参数信息不完整, and the staff stays at status
            // 2.
            Assert.Equal(ServiceResultStatus.参数信息不完整, HRModuleDAL.StaffTurnover(request, user).Status);
            Assert.Equal(2m, Staff(staffID)["StaffStatus"]);

            // staffIDs is passed as a string, here holding a single ID.
            request.Properties["staffIDs"] = staffID.ToString();
            Assert.Equal(ServiceResultStatus.Succees, HRModuleDAL.StaffTurnover(request, user).Status);
            Assert.Equal(3m, Staff(staffID)["StaffStatus"]);
            // The call writes its own change record with remark '一键离职' and ApprovalStatus 3, so
            // the resignation counts as approved as soon as it is made.
            DataRow record = HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity { StaffID = staffID }, user).Tables[0].Rows[0];
            Assert.Equal("一键离职", record["Remarks"]);
            Assert.Equal(3m, record["ApprovalStatus"]);
        }

        [Fact]
        public void ImportStaffTurnover_ResignsKnownCodes_ReportsUnknownOrLeft()
        {
            SUserInfo user = NewUser();
            // Each code gets the AccountID appended, which keeps these codes distinct from the
            // codes of other facts in the shared database.
            int staffID = Convert.ToInt32(AddWorkingStaff(user, "D003" + user.AccountID)["StaffID"]);
            // This staff is already at status 3, so it must be reported rather than resigned
            // again.
            AddStaff(user, "D004" + user.AccountID, staffStatus: 3);
            ClientRequestEntity request = new ClientRequestEntity { Data = new DataSet() };
            DataTable table = request.Data.Tables.Add();
            // ImportStaffTurnover looks these two columns up by name.
            table.Columns.Add("员工编码");
            table.Columns.Add("离职日期");
            table.Rows.Add("D003" + user.AccountID, "2026-11-30");
            table.Rows.Add("D004" + user.AccountID, "2026-11-30");
            // A code that matches no staff is reported alongside the one that had already left.
            table.Rows.Add("NOBODY", "2026-11-30");

            ServiceResultEntity result = HRModuleDAL.ImportStaffTurnover(request, user);

            // One bad row makes the whole result 参数信息不完整, yet the known code is still resigned.
            // Result holds its StaffID, and Message ends with the rejected codes joined by commas
            // in row order.
            Assert.Equal(ServiceResultStatus.参数信息不完整, result.Status);
            Assert.EndsWith("D004" + user.AccountID + ",NOBODY", result.Message);
            Assert.Equal(staffID.ToString(), result.Result);
            Assert.Equal(3m, Staff(staffID)["StaffStatus"]);
            // TurnoverDate comes from the row's date string, not from today.
            Assert.Equal(new DateTime(2026, 11, 30), Staff(staffID)["TurnoverDate"]);
            DataRow record = HRModuleLogic.SearchHrStaffAndRecord(new SearchStaffEntity { StaffID = staffID }, user).Tables[0].Rows[0];
            Assert.Equal("一键导入离职", record["Remarks"]);
            // OriginalStaffStatus keeps the status from before the import, 2.
            Assert.Equal(2m, record["OriginalStaffStatus"]);

            // This table has only the code column and a single unknown code. The message still
            // ends with that code, here after a line break.
            request.Data = new DataSet();
            request.Data.Tables.Add().Columns.Add("员工编码");
            request.Data.Tables[0].Rows.Add("NOBODY");
            result = HRModuleDAL.ImportStaffTurnover(request, user);
            Assert.Equal(ServiceResultStatus.参数信息不完整, result.Status);
            Assert.EndsWith(Environment.NewLine + "NOBODY", result.Message);
        }

        [Fact]
        public void JobChange_SaveAndApproveOrReject()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "J001");
            int staffID = Convert.ToInt32(staff["StaffID"]);
            StaffRecordEntity record = NewRecord(staff, 2);
            // NewRecord leaves TargetJobs unset, so the change is given a fresh target here.
            record.TargetJobs = NewID();

            // Saving under a different account returns -3 and stores nothing; the next Add still
            // gets a new ID.
            Assert.Equal(-3, HRModuleDAL.SaveTargetJobInfo(record, NewUser(), WCFConstant.FormMode.Add).OperateStatus);
            record.StaffRecordID = HRModuleDAL.SaveTargetJobInfo(record, user, WCFConstant.FormMode.Add).HRStaffRecordID;
            // Repeating the Add while the first record is pending gives -1.
            Assert.Equal(-1, HRModuleDAL.SaveTargetJobInfo(record, user, WCFConstant.FormMode.Add).OperateStatus);
            record.OPTimeStamp = DateTime.Now;
            Assert.Equal(-2, HRModuleDAL.SaveTargetJobInfo(record, user, WCFConstant.FormMode.Edit).OperateStatus);
            // The stored stamp is the one the edit must present. After the edit succeeds the stamp
            // changes again, so it is reread before approval.
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];
            record.Reason = "转岗";
            Assert.Equal(1, HRModuleDAL.SaveTargetJobInfo(record, user, WCFConstant.FormMode.Edit).OperateStatus);
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];

            // Rejecting (false) returns 2 and sets the record's ApprovalStatus to 2. Jobs stays as
            // it was, and an approval row stores Result 0 and the suggestion text.
            HRResultEntity result = HRModuleDAL.SaveHRStaffJobsApprovalInfo(staffID, (DateTime)staff["OPTimeStamp"], record, false, "不同意", user);

            Assert.Equal(2, result.OperateStatus);
            Assert.Equal(2m, Record(record.StaffRecordID)["ApprovalStatus"]);
            Assert.Equal(staff["Jobs"], Staff(staffID)["Jobs"]);
            DataRow approval = Query("select * from TP_HR_HRApproval where StaffRecordID = " + record.StaffRecordID).Rows[0];
            Assert.Equal(0m, approval["Result"]);
            Assert.Equal("不同意", approval["Suggestion"]);

            // A new Add after the rejection is accepted, so a rejected record does not block the
            // next change.
            record.StaffRecordID = HRModuleDAL.SaveTargetJobInfo(record, user, WCFConstant.FormMode.Add).HRStaffRecordID;
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];
            // Approving returns 3 and moves Jobs to TargetJobs. The original staff stamp still
            // matches, since the rejection left the staff row unchanged.
            result = HRModuleDAL.SaveHRStaffJobsApprovalInfo(staffID, (DateTime)staff["OPTimeStamp"], record, true, "同意", user);

            Assert.Equal(3, result.OperateStatus);
            Assert.Equal(3m, Record(record.StaffRecordID)["ApprovalStatus"]);
            Assert.Equal((decimal)record.TargetJobs, Staff(staffID)["Jobs"]);
        }

        [Fact]
        public void OrganizationTransfer_SaveAndApprove_LeavesJobsAndPostAt1000()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "O001");
            int staffID = Convert.ToInt32(staff["StaffID"]);
            StaffRecordEntity record = NewRecord(staff, 3);
            record.TargetOrganizationID = NewID();
            // Targets of -1000 leave the staff's Jobs and Post as they were after approval, as the
            // asserts at the end check.
            record.TargetJobs = -1000;
            record.TargetPost = -1000;
            record.ExProbationEndDate = DateTime.Today.AddDays(30);

            // Like the job change, a save under a different account is refused with -3.
            Assert.Equal(-3, HRModuleDAL.SaveTargetOrganizationInfo(record, NewUser(), WCFConstant.FormMode.Add).OperateStatus);
            record.StaffRecordID = HRModuleDAL.SaveTargetOrganizationInfo(record, user, WCFConstant.FormMode.Add).HRStaffRecordID;
            record.OPTimeStamp = DateTime.Now;
            Assert.Equal(-2, HRModuleDAL.SaveTargetOrganizationInfo(record, user, WCFConstant.FormMode.Edit).OperateStatus);
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];
            // An approval with a staff stamp that does not match is refused with -3.
            Assert.Equal(-3, HRModuleDAL.SaveHRStaffOrganizationApprovalInfo(staffID, DateTime.Now, record, true, "", user).OperateStatus);

            // With the staff stamp freshly read, approval returns 4, unlike the 3 returned by the
            // job and post approvals.
            HRResultEntity result = HRModuleDAL.SaveHRStaffOrganizationApprovalInfo(staffID, (DateTime)Staff(staffID)["OPTimeStamp"], record, true, "同意", user);

            Assert.Equal(4, result.OperateStatus);
            DataRow moved = Staff(staffID);
            Assert.Equal((decimal)record.TargetOrganizationID, moved["OrganizationID"]);
            Assert.Equal(staff["Jobs"], moved["Jobs"]);
            Assert.Equal(staff["Post"], moved["Post"]);
            Assert.Equal(3m, Record(record.StaffRecordID)["ApprovalStatus"]);
            // The probation row opened on approval records the staff's original Jobs, not the
            // -1000 target.
            Assert.Equal(staff["Jobs"], Query("select JobsID from TP_HR_StaffProbation where StaffID = " + staffID).Rows[0][0]);

            DataRow approvedStaff = AddWorkingStaff(user, "O002");
            // ApprovalStatus 3 at save time applies the transfer straight away, and opens a
            // probation row with the staff's current Jobs.
            record = NewRecord(approvedStaff, 3, 3);
            record.TargetOrganizationID = NewID();
            record.TargetJobs = -1000;
            record.TargetPost = -1000;
            record.ExProbationEndDate = DateTime.Today.AddDays(30);
            HRModuleDAL.SaveTargetOrganizationInfo(record, user, WCFConstant.FormMode.Add);
            Assert.Equal(approvedStaff["Jobs"], Query("select JobsID from TP_HR_StaffProbation where StaffID = " + record.StaffID).Rows[0][0]);
        }

        [Fact]
        public void PostChange_SaveAndApprove()
        {
            SUserInfo user = NewUser();
            DataRow staff = AddWorkingStaff(user, "P001");
            int staffID = Convert.ToInt32(staff["StaffID"]);
            StaffRecordEntity record = NewRecord(staff, 4);
            record.TargetPost = NewID();

            record.StaffRecordID = HRModuleDAL.SaveTargetPostInfo(record, user, WCFConstant.FormMode.Add).HRStaffRecordID;
            // record.OPTimeStamp has never been set from the stored row, so it cannot match and
            // Edit returns -2.
            Assert.Equal(-2, HRModuleDAL.SaveTargetPostInfo(record, user, WCFConstant.FormMode.Edit).OperateStatus);
            record.OPTimeStamp = (DateTime)Record(record.StaffRecordID)["OPTimeStamp"];
            // Saving a post change leaves the staff's Post alone; only approval moves it.
            Assert.Equal(staff["Post"], Staff(staffID)["Post"]);

            // Approving returns 3, moves Post to TargetPost and marks the record with
            // ApprovalStatus 3.
            HRResultEntity result = HRModuleDAL.SaveHRStaffPostApprovalInfo(staffID, (DateTime)staff["OPTimeStamp"], record, true, "同意", user);

            Assert.Equal(3, result.OperateStatus);
            Assert.Equal((decimal)record.TargetPost, Staff(staffID)["Post"]);
            Assert.Equal(3m, Record(record.StaffRecordID)["ApprovalStatus"]);
        }
    }
}
