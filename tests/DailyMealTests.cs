// Daily meals: save in Add, Edit and Dock, search, edit a day, import from Excel.
using System;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using Xunit;
using static Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests.TestDatabase;
using FormMode = Brisalin.LANLEVO.PRD.WCF.DataModels.WCFConstant.FormMode;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    /// <summary>
    /// Covers daily meal records, where each of breakfast, lunch and dinner has an order flag and a
    /// meal (eaten) flag of '0' or '1'. Rows come either from the edit listing of a day or from a
    /// sheet converted by GetStaffDailyMealInfoForExcel. They are saved with SaveStaffDailyMealInfo
    /// in a form mode and read back through Meals. The assertions expect Add to store orders only
    /// when it creates the day. Add and Dock on an existing day store meals only, and Edit stores
    /// both orders and meals. An unknown staff code in an import is expected to be named in
    /// OperateLogInfo.
    /// </summary>
    public class DailyMealTests
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 2);

        /// <summary>
        /// Builds a table of string columns: the first array names the columns and each later array
        /// is one row.
        /// </summary>
        private static DataTable Excel(params string[][] rows)
        {
            DataTable table = new DataTable();
            foreach (string column in rows[0])
                table.Columns.Add(column);
            foreach (string[] row in rows.Skip(1))
                table.Rows.Add(row);
            return table;
        }

        /// <summary>Orders and meals of a staff member's day, as "早午晚|早午晚".</summary>
        private static string Meals(SUserInfo user, string code, DateTime day)
        {
            // Searches the one day and picks the row by staff code; Single throws when the code
            // has no row or more than one. "101|000", for example, means breakfast and dinner
            // ordered and nothing eaten.
            DataRow row = HRModuleLogic.SearcStaffDailyMealInfo(new SearchDailyMealEntity { StartMealDate = day, EndMealDate = day }, user)
                .Tables[0].Rows.Cast<DataRow>().Single(r => r["StaffCode"].ToString() == code);
            return "" + row["OrderBreakfast"] + row["OrderLunch"] + row["OrderDinner"] + "|" + row["MealBreakfast"] + row["MealLunch"] + row["MealDinner"];
        }

        [Fact]
        public void ImportedOrders_AreSavedInAdd_UnknownStaffReported()
        {
            SUserInfo user = NewUser();
            AddStaff(user, "B001" + user.AccountID);
            // Besides the real staff member, the sheet has an unknown code, NOBODY. The words '是'
            // and '否' stand for yes and no.
            DataTable excel = Excel(new[] { "员工编号", "报餐日期", "预定早餐", "预定午餐", "预定晚餐", "备注" },
                new[] { "B001" + user.AccountID, "2026-03-02", "是", "否", "是", "加班" },
                new[] { "NOBODY", "2026-03-02", "是", "是", "是", "" });

            // The converted rows carry names as well; the breakfast order '是' is named '报餐'.
            DataTable meals = HRModuleLogic.GetStaffDailyMealInfoForExcel(excel, FormMode.Add, user).Tables[0];
            Assert.Equal("报餐", meals.Rows[0]["OrderBreakfastName"]);
            HRResultEntity result = HRModuleDAL.SaveStaffDailyMealInfo(meals, FormMode.Add, user);

            // The save still reports 1 and names NOBODY in its log, so an unknown code is reported
            // without failing the save of the other rows.
            Assert.Equal(1, result.OperateStatus);
            Assert.Contains("NOBODY", result.OperateLogInfo);
            // '101|000': breakfast and dinner are ordered as in the sheet, and no meal is marked
            // eaten.
            Assert.Equal("101|000", Meals(user, "B001" + user.AccountID, Day));
            // The filter OrderLunch '0' is expected to find exactly one row, named '未报餐' and
            // keeping the sheet's remark '加班'.
            DataRow row = HRModuleLogic.SearcStaffDailyMealInfo(new SearchDailyMealEntity { OrderLunch = "0" }, user).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("未报餐", row["OrderLunchName"]);
            Assert.Equal("加班", row["Remarks"]);
            // A start date after the saved day finds nothing.
            Assert.Empty(HRModuleLogic.SearcStaffDailyMealInfo(new SearchDailyMealEntity { StartMealDate = Day.AddDays(1) }, user).Tables[0].Rows);
        }

        [Fact]
        public void SaveStaffDailyMealInfo_EditChangesOrdersAndMeals_AddAndDockMealsOnly()
        {
            SUserInfo user = NewUser();
            AddStaff(user, "B002");
            // The edit listing gives a row for the staff member even though nothing has been saved
            // for the day yet.
            DataTable day = HRModuleLogic.SearcStaffDailyMealInfoForEdit(new SearchDailyMealEntity { MealDate = Day }, user).Tables[0];
            day.Rows[0]["OrderLunch"] = "1";
            HRModuleDAL.SaveStaffDailyMealInfo(day, FormMode.Add, user);
            // The first Add creates the day's row and stores its order: '010|000'.
            Assert.Equal("010|000", Meals(user, "B002", Day));

            day.Rows[0]["OrderDinner"] = "1";
            day.Rows[0]["MealLunch"] = "1";
            // A second Add on the same day is expected to return 1, keep the stored orders and
            // save only the lunch meal: '010|010'.
            Assert.Equal(1, HRModuleDAL.SaveStaffDailyMealInfo(day, FormMode.Add, user).OperateStatus);
            Assert.Equal("010|010", Meals(user, "B002", Day));
            // Edit stores orders too, so the dinner order now lands: '011|010'.
            Assert.Equal(1, HRModuleDAL.SaveStaffDailyMealInfo(day, FormMode.Edit, user).OperateStatus);
            Assert.Equal("011|010", Meals(user, "B002", Day));
            day.Rows[0]["OrderBreakfast"] = "1";
            day.Rows[0]["MealDinner"] = "1";
            // Like Add on an existing day, Dock leaves out the new breakfast order and saves the
            // dinner meal: '011|011'.
            HRModuleDAL.SaveStaffDailyMealInfo(day, FormMode.Dock, user);
            Assert.Equal("011|011", Meals(user, "B002", Day));

            // Dock on a day that has no row yet creates it with the meals only, leaving the row's
            // orders unstored: '000|011'.
            day.Rows[0]["MealDate"] = Day.AddDays(1);
            HRModuleDAL.SaveStaffDailyMealInfo(day, FormMode.Dock, user);
            Assert.Equal("000|011", Meals(user, "B002", Day.AddDays(1)));
        }

        [Fact]
        public void SearcStaffDailyMealInfoForEdit_ListsActiveStaffWithTheDaysMeals()
        {
            SUserInfo user = NewUser();
            AddStaff(user, "B003");
            AddStaff(user, "B004");
            // B005 is added with staffStatus 3 and is expected to be left out of the listing.
            AddStaff(user, "B005", staffStatus: 3);
            // Stores B003's day by SQL: breakfast and lunch ordered, breakfast eaten.
            Execute("insert into TP_HR_StaffDailyMeal (StaffID, MealDate, OrderBreakfast, OrderLunch, OrderDinner, MealBreakfast, MealLunch, MealDinner, AccountID) "
                + "select StaffID, DATE '2026-03-02', '1', '1', '0', '1', '0', '0', AccountID from TP_HR_Staff where StaffCode = 'B003' and AccountID = " + user.AccountID);

            DataTable day = HRModuleLogic.SearcStaffDailyMealInfoForEdit(new SearchDailyMealEntity { MealDate = Day }, user).Tables[0];

            // The two listed staff come in code order. B004 has no stored day and gets '0' named
            // '未报餐'. Every row carries the requested date.
            Assert.Equal(new[] { "B003", "B004" }, day.Rows.Cast<DataRow>().Select(r => r["StaffCode"].ToString()));
            Assert.Equal("报餐", day.Rows[0]["OrderLunchName"]);
            Assert.Equal("用餐", day.Rows[0]["MealBreakfastName"]);
            Assert.Equal("0", day.Rows[1]["OrderLunch"]);
            Assert.Equal("未报餐", day.Rows[1]["OrderLunchName"]);
            Assert.All(day.Rows.Cast<DataRow>(), r => Assert.Equal(Day, r["MealDate"]));
        }

        [Fact]
        public void GetStaffDailyMealInfoForExcel_EditReadsMealsAndKeepsStoredOrders()
        {
            SUserInfo user = NewUser();
            string code = "B006" + user.AccountID;
            AddStaff(user, code);
            // First saves the day in Add from a sheet that orders lunch only, so the stored orders
            // are '010'.
            HRModuleDAL.SaveStaffDailyMealInfo(HRModuleLogic.GetStaffDailyMealInfoForExcel(
                Excel(new[] { "员工编号", "报餐日期", "预定早餐", "预定午餐", "预定晚餐" }, new[] { code, "2026-03-02", "否", "是", "否" }), FormMode.Add, user).Tables[0], FormMode.Add, user);

            DataTable meals = HRModuleLogic.GetStaffDailyMealInfoForExcel(
                Excel(new[] { "员工编号", "报餐日期", "预定早餐", "吃早餐", "吃午餐", "吃晚餐" }, new[] { code, "2026-03-02", "是", "否", "是", "是" }), FormMode.Edit, user).Tables[0];

            // In Edit the sheet's breakfast order '是' is ignored and the stored orders come back;
            // only the meal columns are taken from the sheet.
            Assert.Equal("0", meals.Rows[0]["OrderBreakfast"]);
            Assert.Equal("1", meals.Rows[0]["OrderLunch"]);
            Assert.Equal("用餐", meals.Rows[0]["MealLunchName"]);
            HRModuleDAL.SaveStaffDailyMealInfo(meals, FormMode.Edit, user);
            // Saving in Edit keeps the orders '010' and writes the meals '011'.
            Assert.Equal("010|011", Meals(user, code, Day));
        }
    }
}
