// Salary data, settlements and payslips.
using System;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Covers salary work from gathering to payslip. GetSalaryData gathers a period's data into
    /// twelve tables, and AddSalarySettlement stores a settlement. EditSalarySettlement and
    /// AuditSalarySettlement change it, GetSettlementMain searches settlements, and
    /// GetSettlementDetail and GetStaffSalaryDetail read them back. Settle builds its input the way
    /// the assertions expect a client to: it takes the empty tables of GetSettlementDetail(0),
    /// fills one main row per staff member and gives every detail row to the first one. Each test
    /// then finds the new settlement with SettlementID and checks the rows written or changed. Only
    /// rows whose state is modified are expected to be saved on edit and audit.
    /// </summary>
    public class SalaryTests
    {
        /// <summary>
        /// A March settlement: account month and period 1–31 March, amounts of 3000 and the remark
        /// that the searches look for.
        /// </summary>
        private static readonly GetSalaryEntity March = new GetSalaryEntity
        {
            AccountMonth = new DateTime(2026, 3, 1), SalaryDateS = new DateTime(2026, 3, 1), SalaryDateE = new DateTime(2026, 3, 31),
            SettlementAmount = 3000m, TotalAmount = 3000m, Remarks = "三月工资"
        };

        /// <summary>
        /// Pairs the comma-separated column names with the values by position. An unknown column
        /// name or a short value list throws, so each list must match the tables of
        /// GetSettlementDetail(0).
        /// </summary>
        private static void AddRow(DataTable table, string columns, params object[] values)
        {
            DataRow row = table.NewRow();
            string[] names = columns.Split(',');
            for (int i = 0; i < names.Length; i++)
                row[names[i]] = values[i];
            table.Rows.Add(row);
        }

        /// <summary>Settles March for the staff (each with one row of every detail for the first),
        /// filling the empty tables of GetSettlementDetail(0) as the client does; returns the count written.</summary>
        private static int Settle(SUserInfo user, GetSalaryEntity salary, params int[] staffIDs)
        {
            // GetSettlementDetail(0) gives eleven empty tables. Removing table 2 shifts the later
            // ones down by one, so the Member table at index 10 becomes index 9 here.
            DataSet ds = HRModuleLogic.GetSettlementDetail(0);
            ds.Tables.RemoveAt(2);
            // One main row per staff member, each with 1500 basic salary, no adjustment and
            // AuditStatus 0.
            foreach (int staffID in staffIDs)
                AddRow(ds.Tables[0], "StaffID,AccountMonth,AccountDateFrom,AccountDateTo,BasicSalary,SettlementAmount,AdjustmentAmount,TotalAmount,AuditStatus",
                    staffID, salary.AccountMonth, salary.SalaryDateS, salary.SalaryDateE, 1500m, 1500m, 0m, 1500m, 0);
            // Every detail row belongs to the first staff member; the detail assertions expect the
            // second staff member to have none.
            int first = staffIDs[0];
            AddRow(ds.Tables[1], "StaffID,JobsID,SalaryType,BasicSalary,AttendanceDays,TotalAmount", first, 11, 2, 1500m, 22m, 1500m);
            AddRow(ds.Tables[2], "StaffID,WagesJobs,BarCode,Wages,Salary", first, 11, "B1", 0.5m, 300m);
            AddRow(ds.Tables[3], "StaffID,JobsID,BarCode,FineAmount", first, 11, "B2", 20m);
            AddRow(ds.Tables[4], "StaffID,JobsID,BarCode,ScrapFine", first, 11, "B3", 30m);
            // The admin row uses TATAdminID 7. Of its two detail rows, only 901 (AdminID 7) is
            // expected to be written, while 902 with AdminID 8 is not. The progress row
            // (TATProgressID 5) and its detail 801 follow the same pattern.
            AddRow(ds.Tables[5], "StaffID,JobsID,SalaryType,TATAdminID,RAPAmount", first, 11, 1, 7, 50m);
            AddRow(ds.Tables[6], "StaffID,AdminID,AccountID,StaffSalaryID,AdminRAPID", first, 7, 1, 11, 901);
            AddRow(ds.Tables[6], "StaffID,AdminID,AccountID,StaffSalaryID,AdminRAPID", first, 8, 1, 11, 902);
            AddRow(ds.Tables[7], "StaffID,JobsID,SalaryType,TATProgressID,RAPAmount", first, 12, 1, 5, 60m);
            AddRow(ds.Tables[8], "StaffID,ProgressID,AccountID,ProgressRAPID", first, 12, 1, 801);
            // The manager salary row names the last staff member as Member; with a single staff
            // member that is the first one itself.
            AddRow(ds.Tables[9], "StaffID,Member,Salary", first, staffIDs.Last(), 200m);
            // An empty second DataSet is passed. The return value is the count of rows written.
            return HRModuleDAL.AddSalarySettlement(salary, ds, new DataSet(), user);
        }

        /// <summary>
        /// Takes the highest settlement ID of the user's account, which the tests use as the one
        /// just added.
        /// </summary>
        private static int SettlementID(SUserInfo user) => Convert.ToInt32(Query("select max(SalarySettlementID) from TP_SSM_SalarySettlement where AccountID = " + user.AccountID).Rows[0][0]);

        /// <summary>
        /// Adds an organization and a post with fresh IDs, then staff placed in both, so the detail
        /// query has names to join.
        /// </summary>
        private static int[] StaffWithPlaces(SUserInfo user, params string[] codes)
        {
            int organizationID = NewID(), post = NewID();
            Execute("insert into TP_MST_Organization (OrganizationID, OrganizationName) values (" + organizationID + ", '烧成车间')");
            Execute("insert into TP_MST_Post (PostID, PostName) values (" + post + ", '班长')");
            return codes.Select(code => Convert.ToInt32(AddStaff(user, code, 2, null, organizationID, post)["StaffID"])).ToArray();
        }

        [Fact]
        public void GetSalaryData_ReturnsTheRowsOfThePeriodForEachCursor()
        {
            SUserInfo user = NewUser();
            int staffID = StaffWithPlaces(user, "W001")[0];
            // Each tuple gives the index of the result table, the source table and its time
            // column. Each source table gets rows at 31 March 18:00, 1 April 08:00 and 28 February
            // 23:00, and only the first row is expected back. So the period covers the whole of 31
            // March and nothing of 1 April.
            var production = new[] { (0, "TP_PM_ProductionData", "ProductionTime"), (3, "TP_PM_Defect", "DefectTime"), (4, "TP_PM_ProgressRAP", "RAPTime"),
                (5, "TP_PM_KilnCar", "OutKilnTime"), (9, "TP_PM_DisProductionData", "ProductionTime"), (10, "TP_PM_ScrapProduct", "ScrapTime"), (11, "TP_PM_Weight", "WeighTime") };
            foreach (var (_, table, time) in production)
                foreach (string moment in new[] { "2026-03-31 18:00:00", "2026-04-01 08:00:00", "2026-02-28 23:00:00" })
                    Execute("insert into " + table + " (StaffID, AccountID, " + time + ") values (" + staffID + ", " + user.AccountID + ", TIMESTAMP '" + moment + "')");
            // Attendance on 2 March (unsettled), 3 March (settled) and 2 April: only 2 March is
            // expected, so settled days and days outside the period are left out.
            string attendance = "insert into TP_HR_StaffAttendance (StaffID, AttendanceDate, SettlementFlag, AccountID) values (" + staffID + ", DATE ";
            Execute(attendance + "'2026-03-02', '0', " + user.AccountID + ")");
            Execute(attendance + "'2026-03-03', '1', " + user.AccountID + ")");
            Execute(attendance + "'2026-04-02', '0', " + user.AccountID + ")");
            // Reward and penalty records on 5 March (audited) and 6 March (unaudited); only the
            // audited one is expected in table 2.
            string rap = "insert into TP_HR_AdminRAP (RAPID, StaffID, RAPDate, AuditStatus, AccountID) values (SEQ_HR_AdminRAP_RAPID.nextval, " + staffID + ", DATE ";
            Execute(rap + "'2026-03-05', 1, " + user.AccountID + ")");
            Execute(rap + "'2026-03-06', 0, " + user.AccountID + ")");
            // Staff records of types 1 to 4, approved in January, February and March, plus a March
            // record with status 0. Table 7 is expected to hold only type 3 and table 8 only type
            // 2.
            string record = "insert into TP_HR_StaffRecord (StaffRecordID, StaffID, RecordType, ApprovalStatus, AccountID, ApprovalDate) values (SEQ_HR_STAFFRECORD_ID.nextval, " + staffID + ", ";
            Execute(record + "1, 3, " + user.AccountID + ", DATE '2026-01-10')");
            Execute(record + "2, 3, " + user.AccountID + ", DATE '2026-02-10')");
            Execute(record + "3, 3, " + user.AccountID + ", DATE '2026-03-10')");
            Execute(record + "4, 0, " + user.AccountID + ", DATE '2026-03-11')");

            DataSet ds = HRModuleLogic.GetSalaryData(March, user);

            // Twelve tables, one per cursor; table 6 holds the staff list with codes.
            Assert.Equal(12, ds.Tables.Count);
            foreach (var (index, _, time) in production)
                Assert.Equal(new DateTime(2026, 3, 31, 18, 0, 0), ds.Tables[index].Rows.Cast<DataRow>().Single()[time]);
            Assert.Equal(new DateTime(2026, 3, 2), ds.Tables[1].Rows.Cast<DataRow>().Single()["AttendanceDate"]);
            Assert.Equal(new DateTime(2026, 3, 5), ds.Tables[2].Rows.Cast<DataRow>().Single()["RAPDate"]);
            Assert.Equal("W001", ds.Tables[6].Rows.Cast<DataRow>().Single()["StaffCode"]);
            Assert.Equal(3m, ds.Tables[7].Rows.Cast<DataRow>().Single()["RecordType"]);
            Assert.Equal(2m, ds.Tables[8].Rows.Cast<DataRow>().Single()["RecordType"]);
        }

        [Fact]
        public void AddSalarySettlement_WritesEveryTableForTheMatchingRows()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W002", "W003");

            // 12 = one settlement row, two staff salary rows and nine detail rows for the first
            // staff member; the detail 902 is not counted.
            Assert.Equal(12, Settle(user, March, staff));

            int id = SettlementID(user);
            Assert.Equal("三月工资", Query("select Remarks from TP_SSM_SalarySettlement where SalarySettlementID = " + id).Rows[0][0]);
            string staffSalaryID = Query("select StaffSalaryID from TP_SSM_StaffSalary where SalarySettlementID = " + id + " and StaffID = " + staff[0]).Rows[0][0].ToString();
            // Each detail table is expected to hold exactly one row for the first staff member;
            // count(*) comes back as long.
            foreach (string table in new[] { "TP_SSM_BasicSalary", "TP_SSM_Wages", "TP_SSM_DefectFine", "TP_SSM_ScrapFine", "TP_SSM_Admin", "TP_SSM_AdminDetail", "TP_SSM_Progress", "TP_SSM_ProgressDetail", "TP_SSM_ManagerSalary" })
                Assert.Equal(1L, Query("select count(*) from " + table + " where StaffSalaryID = " + staffSalaryID).Rows[0][0]);
            // SalaryType was 2 in the input row but is expected to be stored as 1.
            Assert.Equal(1m, Query("select SalaryType from TP_SSM_BasicSalary where StaffSalaryID = " + staffSalaryID).Rows[0][0]);
            // The kept detail is 901. Its AdminID is expected to equal that of the admin row of
            // the same staff salary, which links the detail to the admin row written with it.
            DataRow detail = Query("select d.AdminRAPID, d.AdminID, a.AdminID as Admin from TP_SSM_AdminDetail d join TP_SSM_Admin a on a.StaffSalaryID = d.StaffSalaryID where d.StaffSalaryID = " + staffSalaryID).Rows[0];
            Assert.Equal(901m, detail["AdminRAPID"]);
            Assert.Equal(detail["Admin"], detail["AdminID"]);
        }

        [Fact]
        public void EditSalarySettlement_SavesTheMainRowAndModifiedStaffRowsOnly()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W004", "W005");
            Settle(user, March, staff);
            int id = SettlementID(user);
            DataTable rows = HRModuleLogic.GetSettlementDetail(id).Tables[0];
            // Changes one staff row of the saved detail. The other row stays unchanged, so it is
            // not Modified.
            DataRow changed = rows.Select("StaffID = " + staff[0])[0];
            changed["AdjustmentAmount"] = 100m;
            changed["TotalAmount"] = 1600m;
            changed["Remarks"] = "补发";

            // Count 2 is the main settlement row plus the one modified staff row. The unchanged
            // row keeps its TotalAmount of 1500, which shows it was not rewritten.
            int count = HRModuleDAL.EditSalarySettlement(new GetSalaryEntity { SalarySettlementID = id, Remarks = "已调整", AdjustmentAmount = 100m, TotalAmount = 3100m }, rows);

            Assert.Equal(2, count);
            DataSet saved = HRModuleLogic.GetSettlementDetail(id);
            Assert.Equal("已调整", saved.Tables[1].Rows[0]["Remarks"]);
            Assert.Equal(3100m, saved.Tables[1].Rows[0]["TotalAmount"]);
            Assert.Equal(1600m, saved.Tables[0].Select("StaffID = " + staff[0])[0]["TotalAmount"]);
            Assert.Equal(1500m, saved.Tables[0].Select("StaffID = " + staff[1])[0]["TotalAmount"]);
        }

        [Fact]
        public void AuditSalarySettlement_AuditsModifiedRowsOnly()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W006", "W007");
            Settle(user, March, staff);
            DataTable rows = HRModuleLogic.GetSettlementDetail(SettlementID(user)).Tables[0];
            // Only the first staff row is set to audited, so only it becomes Modified.
            rows.Select("StaffID = " + staff[0])[0]["AuditStatus"] = 1;

            // 1 counts the one audited row. The audit also records the user as Auditor and today
            // as AuditlDate, as read back below.
            Assert.Equal(1, HRModuleDAL.AuditSalarySettlement(rows, user));

            DataTable saved = HRModuleLogic.GetSettlementDetail(SettlementID(user)).Tables[0];
            DataRow audited = saved.Select("StaffID = " + staff[0])[0];
            Assert.Equal(1m, audited["AuditStatus"]);
            Assert.Equal((decimal)user.UserID, audited["Auditor"]);
            Assert.Equal(DateTime.Today, ((DateTime)audited["AuditlDate"]).Date);
            Assert.Equal(0m, saved.Select("StaffID = " + staff[1])[0]["AuditStatus"]);
        }

        [Fact]
        public void GetSettlementMain_FindsSettlementsOfThePeriodAndRemarks()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W008");
            Settle(user, March, staff);
            // A second settlement for April for the same staff, so the searches can test periods
            // that overlap.
            Settle(user, new GetSalaryEntity { AccountMonth = new DateTime(2026, 4, 1), SalaryDateS = new DateTime(2026, 4, 1), SalaryDateE = new DateTime(2026, 4, 30), Remarks = "四月工资" }, staff);

            string[] Remarks(GetSalaryEntity filter) => HRModuleLogic.GetSettlementMain(filter, user).Tables[0].Rows.Cast<DataRow>().Select(r => r["Remarks"].ToString()).ToArray();
            // 10–20 March lies inside March only, while 31 March–1 April touches both, so any
            // overlap counts. The remark fragment '四月' matches April only.
            Assert.Equal(new[] { "三月工资" }, Remarks(new GetSalaryEntity { SalaryDateS = new DateTime(2026, 3, 10), SalaryDateE = new DateTime(2026, 3, 20) }));
            Assert.Equal(new[] { "三月工资", "四月工资" }, Remarks(new GetSalaryEntity { SalaryDateS = new DateTime(2026, 3, 31), SalaryDateE = new DateTime(2026, 4, 1) }));
            Assert.Equal(new[] { "四月工资" }, Remarks(new GetSalaryEntity { Remarks = "四月" }));
        }

        [Fact]
        public void GetSettlementDetail_GivesEmptyTablesForNewOrTheStaffRowsWithNames()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W009");

            // ID 0 gives eleven empty tables with their columns, the last one having Member.
            DataSet empty = HRModuleLogic.GetSettlementDetail(0);
            Assert.Equal(11, empty.Tables.Count);
            Assert.All(empty.Tables.Cast<DataTable>(), t => Assert.Empty(t.Rows));
            Assert.True(empty.Tables[10].Columns.Contains("Member"));

            Settle(user, March, staff);
            DataSet detail = HRModuleLogic.GetSettlementDetail(SettlementID(user));
            // The single staff row is expected to carry the staff name and the organization and
            // post names set up by StaffWithPlaces.
            DataRow row = detail.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("员工W009", row["StaffName"]);
            Assert.Equal("烧成车间", row["organizationName"]);
            Assert.Equal("班长", row["postName"]);
            // Table 1 holds the settlement's main row with its remark.
            Assert.Equal("三月工资", detail.Tables[1].Rows[0]["Remarks"]);
        }

        [Fact]
        public void GetStaffSalaryDetail_GivesTheNineDetailsOfOneStaffSalary()
        {
            SUserInfo user = NewUser();
            int[] staff = StaffWithPlaces(user, "W010", "W011");
            Settle(user, March, staff);
            DataTable rows = HRModuleLogic.GetSettlementDetail(SettlementID(user)).Tables[0];
            // The StaffSalaryID of the first staff member, the one that has every detail row.
            int staffSalaryID = Convert.ToInt32(rows.Select("StaffID = " + staff[0])[0]["StaffSalaryID"]);

            // Nine tables, one per detail. Each value traces back to Settle: 5 and 801 come from
            // the progress rows, 7 and 901 from the admin rows, and Member is the second staff ID.
            DataSet ds = HRModuleLogic.GetStaffSalaryDetail(staffSalaryID, staff[0]);

            Assert.Equal(9, ds.Tables.Count);
            Assert.All(ds.Tables.Cast<DataTable>(), t => Assert.Single(t.Rows));
            Assert.Equal(1500m, ds.Tables[0].Rows[0]["BasicSalary"]);
            Assert.Equal(5m, ds.Tables[1].Rows[0]["TATProgressID"]);
            Assert.Equal(7m, ds.Tables[2].Rows[0]["TATAdminID"]);
            Assert.Equal(300m, ds.Tables[3].Rows[0]["Salary"]);
            Assert.Equal(20m, ds.Tables[4].Rows[0]["FineAmount"]);
            Assert.Equal(30m, ds.Tables[5].Rows[0]["ScrapFine"]);
            Assert.Equal((decimal)staff[1], ds.Tables[6].Rows[0]["Member"]);
            Assert.Equal(801m, ds.Tables[7].Rows[0]["ProgressRAPID"]);
            Assert.Equal(901m, ds.Tables[8].Rows[0]["AdminRAPID"]);
            // The same staff salary ID with the other staff ID gives nine empty tables, so both
            // arguments filter the rows.
            Assert.All(HRModuleLogic.GetStaffSalaryDetail(staffSalaryID, staff[1]).Tables.Cast<DataTable>(), t => Assert.Empty(t.Rows));
        }
    }
}
