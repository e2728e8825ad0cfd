// Attendance: search, the days of a period for editing, import from Excel (rows written by the tests).
using System;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Checks the attendance search, the day-by-day listing for editing and the Excel import. The
    /// data is three rows inserted by SQL for one staff member: a half day with two tardies on 2
    /// March, a sick absence on 3 March and a settled full day on 4 March. Status, reason and
    /// settlement codes are stored as strings. The search adds Chinese names for these codes, and
    /// the assertions compare those names.
    /// </summary>
    public class AttendanceTests
    {
        /// <summary>A staff member with a half day on 2 March, an absence on 3 March and a settled 4 March.</summary>
        private static int StaffWithAttendance(SUserInfo user, string code)
        {
            int staffID = Convert.ToInt32(AddStaff(user, code)["StaffID"]);
            // The statement stops after DATE, so each call appends only the date literal and the
            // remaining values in column order: card, status, reason, tardiness, settlement flag,
            // account.
            string insert = "insert into TP_HR_StaffAttendance (StaffID, AttendanceDate, CardNumber, AttendanceStatus, AbsenceReason, TardinessTimes, SettlementFlag, AccountID) values (" + staffID + ", DATE ";
            Execute(insert + "'2026-03-02', 'C1', '1', NULL, 2, '0', " + user.AccountID + ")");
            Execute(insert + "'2026-03-03', 'C1', '2', '1', 0, '0', " + user.AccountID + ")");
            Execute(insert + "'2026-03-04', 'C1', '0', NULL, 0, '1', " + user.AccountID + ")");
            return staffID;
        }

        /// <summary>
        /// Lists the dates of the first table in row order, so whole result lists can be compared.
        /// </summary>
        private static DateTime[] Days(DataSet ds) => ds.Tables[0].Rows.Cast<DataRow>().Select(r => (DateTime)r["AttendanceDate"]).ToArray();

        [Fact]
        public void SearcStaffAttendance_AppliesFiltersAndNamesCodes()
        {
            SUserInfo user = NewUser();
            int staffID = StaffWithAttendance(user, "K001");

            DataSet all = HRModuleLogic.SearcStaffAttendance(new SearchAttendanceEntity { StaffID = staffID }, user);
            // Rows come in date order. Row 0 is 2 March (half day), row 1 is 3 March (sick, reason
            // '1') and row 2 is the settled 4 March.
            Assert.Equal(3, all.Tables[0].Rows.Count);
            Assert.Equal("半天", all.Tables[0].Rows[0]["AttendanceStatusName"]);
            Assert.Equal("病假", all.Tables[0].Rows[1]["AbsenceReasonName"]);
            Assert.Equal("已结算", all.Tables[0].Rows[2]["SettlementFlagName"]);
            // Status '2' (absence) keeps only 3 March and settlement '1' only 4 March. The range
            // 1–3 March keeps 2 and 3 March, so the end date is inclusive.
            Assert.Equal(new[] { new DateTime(2026, 3, 3) }, Days(HRModuleLogic.SearcStaffAttendance(new SearchAttendanceEntity { AttendanceStatus = "2" }, user)));
            Assert.Equal(new[] { new DateTime(2026, 3, 4) }, Days(HRModuleLogic.SearcStaffAttendance(new SearchAttendanceEntity { SettlementFlag = "1" }, user)));
            Assert.Equal(new[] { new DateTime(2026, 3, 2), new DateTime(2026, 3, 3) },
                Days(HRModuleLogic.SearcStaffAttendance(new SearchAttendanceEntity { StartAttendanceDate = new DateTime(2026, 3, 1), EndAttendanceDate = new DateTime(2026, 3, 3) }, user)));
        }

        [Fact]
        public void SearcStaffAttendanceForEdit_GivesEachDayWithStoredValues_LeavesOutSettledDays()
        {
            SUserInfo user = NewUser();
            int staffID = StaffWithAttendance(user, "K002");

            // Over 1–5 March the edit list is expected to give one row per calendar day: 1, 2, 3
            // and 5. 4 March is left out because it is settled. Days with no stored row come back
            // as a full day, code '0'.
            DataTable days = HRModuleLogic.SearcStaffAttendanceForEdit(new SearchAttendanceEntity
            {
                StaffID = staffID, StartAttendanceDate = new DateTime(2026, 3, 1), EndAttendanceDate = new DateTime(2026, 3, 5)
            }, user).Tables[0];

            Assert.Equal(new[] { 1, 2, 3, 5 }, days.Rows.Cast<DataRow>().Select(r => ((DateTime)r["AttendanceDate"]).Day));
            Assert.Equal("全天", days.Rows[0]["AttendanceStatusName"]);
            Assert.Equal("0", days.Rows[0]["AttendanceStatus"]);
            Assert.Equal("半天", days.Rows[1]["AttendanceStatusName"]);
            // On days that have a stored row its values show through, here the two tardies of 2
            // March.
            Assert.Equal(2m, days.Rows[1]["TardinessTimes"]);
            Assert.Equal("病假", days.Rows[2]["AbsenceReasonName"]);
            // Without a date range no days are listed, not even the stored rows.
            Assert.Empty(HRModuleLogic.SearcStaffAttendanceForEdit(new SearchAttendanceEntity { StaffID = staffID }, user).Tables[0].Rows);
        }

        [Fact]
        public void GetStaffAttendanceInfoForExcel_MapsWordsToCodes_LeavesOutSettledDays()
        {
            SUserInfo user = NewUser();
            // Appending the account ID gives a staff code that no other test uses, since the
            // import matches sheet rows by code.
            string code = "K003" + user.AccountID;
            int staffID = StaffWithAttendance(user, code);
            DataTable excel = new DataTable();
            foreach (string column in new[] { "员工编号", "考勤日期", "考勤卡号", "出勤状态", "缺勤原因", "迟到早退次数", "备注" })
                excel.Columns.Add(column);
            // The sheet has three rows: 5 March absent for absenteeism with one tardy, the already
            // settled 4 March, and a full day on 6 March with the reason '其他'.
            excel.Rows.Add(code, "2026-03-05", "C9", "缺勤", "旷工", "1", "未打卡");
            excel.Rows.Add(code, "2026-03-04", "C9", "半天", "", "0", "");
            excel.Rows.Add(code, "2026-03-06", "C9", "全天", "其他", "0", "");

            DataTable rows = HRModuleLogic.GetStaffAttendanceInfoForExcel(excel, user).Tables[0];

            // The settled 4 March is dropped, leaving two rows in sheet order. The words are
            // mapped to codes: '缺勤' to '2' and '旷工' to '3'.
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal((decimal)staffID, rows.Rows[0]["StaffID"]);
            Assert.Equal("2", rows.Rows[0]["AttendanceStatus"]);
            Assert.Equal("3", rows.Rows[0]["AbsenceReason"]);
            Assert.Equal("旷工", rows.Rows[0]["AbsenceReasonName"]);
            Assert.Equal(1m, rows.Rows[0]["TardinessTimes"]);
            Assert.Equal("0", rows.Rows[1]["AttendanceStatus"]);
            // The sheet's '其他' comes back named '其它', so the name is derived from the code and not
            // copied from the sheet.
            Assert.Equal("其它", rows.Rows[1]["AbsenceReasonName"]);
            Assert.Equal(new DateTime(2026, 3, 6), rows.Rows[1]["AttendanceDate"]);
        }
    }
}
