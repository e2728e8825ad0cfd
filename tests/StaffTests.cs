// Staff jobs: register, edit, import, deactivate and find staff.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using SkiaSharp;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Checks staff master data against the test database: adding and editing staff with photos,
    /// importing staff from a table, deactivating staff, and the HRModuleLogic searches with their
    /// filters. Each fact makes its own NewUser and staff rows, then calls HRModuleDAL or
    /// HRModuleLogic. It reads results back through GetRowData, GetImageByStaffId or raw SQL.
    /// Photos are PNGs built with SkiaSharp, so the stored thumbnail can be compared with the
    /// original. Searches are compared through sorted staff codes, and a second NewUser shows that
    /// one account's rows stay out of another's results.
    /// </summary>
    public class StaffTests
    {
        /// <summary>
        /// Builds a 400 by 300 PNG whose green and blue come from the given color and whose red
        /// varies per pixel as x*y % 256; for example, x 20 and y 13 give 260 % 256 = 4.
        /// </summary>
        private static byte[] Photo(SKColor color)
        {
            using (SKBitmap bitmap = new SKBitmap(400, 300))
            {
                for (int x = 0; x < 400; x++)
                    for (int y = 0; y < 300; y++)
                        bitmap.SetPixel(x, y, new SKColor((byte)(x * y % 256), color.Green, color.Blue));
                // ToArray copies the bytes out, so they stay valid after the SKData and the bitmap
                // are disposed.
                using (SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    return data.ToArray();
            }
        }

        [Fact]
        public void AddStaffInfo_StoresStaffAndPhotoWithSmallerThumbnail()
        {
            SUserInfo user = NewUser();
            byte[] photo = Photo(SKColors.Red);
            StaffEntity staff = new StaffEntity { StaffCode = "A001", StaffName = "张三", Birthday = new DateTime(1990, 1, 2), Height = 175.5m, StaffStatus = 2, ValueFlag = true };

            // One photo is passed; the stored row keeps those exact bytes and adds a generated
            // thumbnail.
            HRResultEntity result = HRModuleDAL.AddStaffInfo(staff, user, new List<StaffPhotoEntity> { new StaffPhotoEntity { Photo = photo } });

            Assert.Equal(1, result.OperateStatus);
            DataRow row = HRModuleLogic.GetRowData(result.HRStaffID).Tables[0].Rows[0];
            Assert.Equal("张三", row["StaffName"]);
            Assert.Equal(new DateTime(1990, 1, 2), row["Birthday"]);
            Assert.Equal(175.5m, row["Height"]);
            // GetRowData joins the name for status 2, which reads back as '转正'.
            Assert.Equal("转正", row["StaffStatusName"]);
            DataRow photoRow = HRModuleLogic.GetImageByStaffId(user, result.HRStaffID).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(photo, photoRow["Photo"]);
            byte[] thumbnail = (byte[])photoRow["Thumbnail"];
            // The thumbnail must be smaller than the original both in bytes and in each dimension.
            Assert.True(thumbnail.Length < photo.Length);
            using (SKBitmap image = SKBitmap.Decode(thumbnail))
                Assert.True(image.Width < 400 && image.Height < 300);
        }

        [Fact]
        public void EditStaffInfo_ReplacesRowAndPhotos_StaleTimeStampChangesNothing()
        {
            SUserInfo user = NewUser();
            DataRow row = AddStaff(user, "E001");
            // The stamp comes from the row AddStaff created, and EditStaffInfo compares it with
            // the stored value.
            StaffEntity staff = new StaffEntity { StaffID = Convert.ToInt32(row["StaffID"]), StaffCode = "E001", StaffName = "李四", ValueFlag = true, OPTimeStamp = (DateTime)row["OPTimeStamp"] };
            byte[] photo = Photo(SKColors.Blue);

            // Two identical photos give two photo rows, so duplicate photos are kept as separate
            // rows.
            HRResultEntity result = HRModuleDAL.EditStaffInfo(staff, user, new List<StaffPhotoEntity> { new StaffPhotoEntity { Photo = photo }, new StaffPhotoEntity { Photo = photo } });

            Assert.Equal(1, result.OperateStatus);
            Assert.Equal("李四", HRModuleLogic.GetRowData(staff.StaffID).Tables[0].Rows[0]["StaffName"]);
            Assert.Equal(2, HRModuleLogic.GetImageByStaffId(user, staff.StaffID).Tables[0].Rows.Count);

            // staff still holds the stamp that the successful edit replaced. The call is refused
            // with OPTimeStampNotMatch, and neither the name nor the two photos change, even
            // though an empty photo list is passed.
            staff.StaffName = "王五";
            result = HRModuleDAL.EditStaffInfo(staff, user, new List<StaffPhotoEntity>());

            Assert.Equal((int)OperateStatus.OPTimeStampNotMatch, result.OperateStatus);
            Assert.Equal("李四", HRModuleLogic.GetRowData(staff.StaffID).Tables[0].Rows[0]["StaffName"]);
            Assert.Equal(2, HRModuleLogic.GetImageByStaffId(user, staff.StaffID).Tables[0].Rows.Count);
        }

        private static DataTable ImportTable(params string[] codes)
        {
            // Builds an import table with the headers ImportStaffInfo reads, in that order.
            DataTable table = new DataTable();
            foreach (string column in new[] { "员工编码", "员工姓名", "身份证号码", "生日", "性别", "婚姻状况", "籍贯", "政治面貌", "民族", "学历", "毕业学校", "专业", "联系电话",
                "身高(CM)", "血型", "体重(KG)", "家庭住址", "下岗职工", "残疾职工", "入党日期", "电子邮箱", "开户行", "开户账号", "备注", "部门(全称)", "工种", "职务", "StaffStatus" })
                table.Columns.Add(column);
            // Each row fills all 28 columns in order. Only the code and the name ('导入' plus the
            // code) differ between rows; the birthday '1988-03-04' is what the fact asserts on.
            foreach (string code in codes)
                table.Rows.Add(code, "导入" + code, "", "1988-03-04", "1", "1", "", "", "1", "2", "", "", "", "170", "", "", "", "0", "0", "", "", "", "", "", "", "", "", "1");
            return table;
        }

        [Fact]
        public void ImportStaffInfo_ImportsNewCodesAndReportsExistingOnes()
        {
            SUserInfo user = NewUser();
            string code = "I" + user.AccountID;

            // On success Result lists the new StaffIDs separated by commas. ids[0] maps to the row
            // for code a, so the IDs follow row order.
            ServiceResultEntity result = HRModuleDAL.ImportStaffInfo(ImportTable(code + "a", code + "b"), user);

            Assert.Equal(ServiceResultStatus.Succees, result.Status);
            int[] ids = result.Result.Split(',').Select(int.Parse).ToArray();
            DataRow row = HRModuleLogic.GetRowData(ids[0]).Tables[0].Rows[0];
            Assert.Equal("导入" + code + "a", row["StaffName"]);
            Assert.Equal(new DateTime(1988, 3, 4), row["Birthday"]);
            // EntryDate becomes today, though the table has no column for it.
            Assert.Equal(DateTime.Today, row["EntryDate"]);

            // Code b already exists, so the status is RecordExists and the message names b. The
            // new code c is still imported, as the IsExistsStaffCode check shows.
            result = HRModuleDAL.ImportStaffInfo(ImportTable(code + "b", code + "c"), user);

            Assert.Equal(ServiceResultStatus.RecordExists, result.Status);
            Assert.Contains(code + "b", result.Message);
            Assert.Equal(1, HRModuleLogic.IsExistsStaffCode(code + "c", user).Tables[0].Rows.Count);
        }

        [Fact]
        public void SetValueFlag_DeactivatesStaffNotInService_AndVoidsPendingEntry()
        {
            SUserInfo user = NewUser();
            int candidate = Convert.ToInt32(AddStaff(user, "V001", staffStatus: 0)["StaffID"]);
            int working = Convert.ToInt32(AddStaff(user, "V002", staffStatus: 2)["StaffID"]);
            // Gives the candidate a pending entry record, so the fact can check that this record
            // is voided along with the staff.
            HRModuleDAL.AddStaffRecord(new StaffRecordEntity { StaffID = candidate, StaffCode = "V001", RecordType = 1, TargetStaffStatus = 1, ValueFlag = 1 }, user);

            // A staff at status 0 is deactivated: ValueFlag becomes 0 both on the staff row and on
            // its change record.
            HRResultEntity result = HRModuleDAL.SetValueFlag(candidate, user);

            Assert.Equal(1, result.OperateStatus);
            Assert.Equal(0m, HRModuleLogic.GetRowData(candidate).Tables[0].Rows[0]["ValueFlag"]);
            Assert.Equal(0m, Query("select ValueFlag from TP_HR_StaffRecord where StaffID = " + candidate).Rows[0][0]);

            // A staff at status 2 is refused with StaffCurrentJobExists and keeps ValueFlag 1.
            result = HRModuleDAL.SetValueFlag(working, user);

            Assert.Equal((int)OperateStatus.StaffCurrentJobExists, result.OperateStatus);
            Assert.Equal(1m, HRModuleLogic.GetRowData(working).Tables[0].Rows[0]["ValueFlag"]);
        }

        /// <summary>
        /// Sorts the codes, so asserts do not depend on the order in which a search returns rows.
        /// </summary>
        private static string[] Codes(DataSet ds) => ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["StaffCode"].ToString()).OrderBy(c => c).ToArray();

        [Fact]
        public void SearchHrStaff_AppliesEachFilter()
        {
            SUserInfo user = NewUser();
            int jobs = NewID();
            // The jobs row exists so that the search can supply JobsName for S001.
            Execute("insert into TP_MST_Jobs (JobsID, JobsName) values (" + jobs + ", '成型工')");
            int s1 = Convert.ToInt32(AddStaff(user, "S001", staffStatus: 1, jobs: jobs)["StaffID"]);
            int s2 = Convert.ToInt32(AddStaff(user, "S002", staffStatus: 2)["StaffID"]);
            AddStaff(user, "T003", staffStatus: 3);
            // S002 gets a 1980 birthday and ValueFlag 0, so that the birthday filters and the flag
            // filter each single it out.
            Execute("update TP_HR_Staff set Birthday = DATE '1980-06-01', ValueFlag = 0 where StaffID = " + s2);

            DataSet all = HRModuleLogic.SearchHrStaff(new SearchStaffEntity(), user);
            // With no filter, both the inactive S002 and the status 3 T003 appear, so there is no
            // default filter on ValueFlag or status.
            Assert.Equal(new[] { "S001", "S002", "T003" }, Codes(all));
            Assert.Equal("成型工", all.Tables[0].Select("StaffID = " + s1)[0]["JobsName"]);
            Assert.Equal(new[] { "S001", "S002" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { StaffCode = "S0" }, user)));
            Assert.Equal(new[] { "S002" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { StaffID = s2 }, user)));
            // EndBirthday includes S002, born on that very day; StartBirthday, a day later, leaves
            // it out.
            Assert.Equal(new[] { "S002" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { EndBirthday = new DateTime(1980, 6, 1) }, user)));
            Assert.Equal(new[] { "S001", "T003" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { StartBirthday = new DateTime(1980, 6, 2) }, user)));
            Assert.Equal(new[] { "S002" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { ValueFlag = false }, user)));
            // Here RStaffRecordIDList is given StaffIDs, not change record IDs.
            Assert.Equal(new[] { "S001", "S002" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { RStaffRecordIDList = new[] { s1, s2 } }, user)));
            // StaffStatusArray takes the statuses as one comma-separated string.
            Assert.Equal(new[] { "S001", "T003" }, Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity { StaffStatusArray = "1,3" }, user)));
            Assert.Empty(Codes(HRModuleLogic.SearchHrStaff(new SearchStaffEntity(), NewUser())));
        }

        [Fact]
        public void IsExistsStaffCode_FindsTheCodeInTheAccountOnly()
        {
            SUserInfo user = NewUser();
            AddStaff(user, "X001");

            Assert.Equal(1, HRModuleLogic.IsExistsStaffCode("X001", user).Tables[0].Rows.Count);
            // The same code under another account is not found.
            Assert.Equal(0, HRModuleLogic.IsExistsStaffCode("X001", NewUser()).Tables[0].Rows.Count);
        }

        [Fact]
        public void SearchHrStaffInfo_FindsTheStaffBehindAUser()
        {
            SUserInfo user = NewUser();
            int staffID = Convert.ToInt32(AddStaff(user, "U001")["StaffID"]);
            int userID = NewID(), jobs = NewID();
            Execute("insert into TP_MST_User (UserID, UserCode) values (" + userID + ", 'u" + userID + "')");
            Execute("insert into TP_MST_Jobs (JobsID, JobsName) values (" + jobs + ", '检验工')");
            // Links the user to the staff with its own jobs ID, which the search returns as
            // UJobsName.
            Execute("insert into TP_MST_UserStaff (UserID, StaffID, UJobsID) values (" + userID + ", " + staffID + ", " + jobs + ")");

            DataRow row = HRModuleLogic.SearchHrStaffInfo(userID, user).Tables[0].Rows.Cast<DataRow>().Single();

            Assert.Equal("U001", row["StaffCode"]);
            Assert.Equal("检验工", row["UJobsName"]);
            // The staff was added with AddStaff's default status, which reads back as '转正'.
            Assert.Equal("转正", row["staffStatusName"]);
        }

        [Fact]
        public void SearchStaffInfo_FiltersStaffInServiceByJobsCodeAndName()
        {
            SUserInfo user = NewUser();
            int jobs = NewID();
            AddStaff(user, "F001", jobs: jobs);
            AddStaff(user, "F002");
            AddStaff(user, "G003", staffStatus: 3, jobs: jobs);

            // G003 has the jobs but is at status 3, so it is left out even without filters.
            Assert.Equal(new[] { "F001", "F002" }, Codes(HRModuleLogic.SearchStaffInfo(new SearchStaffEntity(), user)));
            Assert.Equal(new[] { "F001" }, Codes(HRModuleLogic.SearchStaffInfo(new SearchStaffEntity { Jobs = jobs }, user)));
            // '002' matches F002 only partly, so StaffCode is a partial match here as well.
            Assert.Equal(new[] { "F002" }, Codes(HRModuleLogic.SearchStaffInfo(new SearchStaffEntity { StaffCode = "002" }, user)));
            // Staff names contain their code, so the name filter 'F001' finds F001.
            Assert.Equal(new[] { "F001" }, Codes(HRModuleLogic.SearchStaffInfo(new SearchStaffEntity { StaffName = "F001" }, user)));
        }

        [Fact]
        public void SearchManagersOrMembers_LeavesOutManagersAndMembersOfTheSalary()
        {
            SUserInfo user = NewUser();
            int manager = Convert.ToInt32(AddStaff(user, "M001")["StaffID"]);
            int member = Convert.ToInt32(AddStaff(user, "M002")["StaffID"]);
            AddStaff(user, "M003");
            int managerSalaryID = NewID();
            // M001 becomes a manager and M002 a member of the same ManagerSalaryID.
            Execute("insert into TP_TAT_Managers (ManagerSalaryID, Manager) values (" + managerSalaryID + ", " + manager + ")");
            Execute("insert into TP_TAT_Members (ManagerSalaryID, Member) values (" + managerSalaryID + ", " + member + ")");

            // With that ManagerSalaryID, both its manager and its member are excluded; without
            // one, no staff is excluded.
            Assert.Equal(new[] { "M003" }, Codes(HRModuleLogic.SearchManagersOrMembers(new SearchStaffEntity { ManagerSalaryID = managerSalaryID }, user)));
            Assert.Equal(new[] { "M001", "M002", "M003" }, Codes(HRModuleLogic.SearchManagersOrMembers(new SearchStaffEntity(), user)));
        }
    }
}
