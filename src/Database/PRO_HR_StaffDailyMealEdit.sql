-- The account's active staff (in service, valid), each with the meal row of in_sMealDate
-- (orders and meals "0" where the day has none), for editing one day's meals.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_StaffDailyMealEdit(
  in_accountID IN NUMBER,
  in_sStaffID IN NUMBER,
  in_OrganizationID IN NUMBER,
  in_Jobs IN NUMBER,
  in_sMealDate IN DATE)
AS
BEGIN
  SELECT Staff.StaffID, Staff.StaffCode, Staff.StaffName, Staff.Jobs, Staff.OrganizationID,
         Jobs.JobsName, Org.OrganizationName, Meal.MealDate,
         NVL(Meal.OrderBreakfast, '0') AS OrderBreakfast,
         DECODE(Meal.OrderBreakfast, '1', '报餐', '未报餐') AS OrderBreakfastName,
         NVL(Meal.OrderLunch, '0') AS OrderLunch,
         DECODE(Meal.OrderLunch, '1', '报餐', '未报餐') AS OrderLunchName,
         NVL(Meal.OrderDinner, '0') AS OrderDinner,
         DECODE(Meal.OrderDinner, '1', '报餐', '未报餐') AS OrderDinnerName,
         NVL(Meal.MealBreakfast, '0') AS MealBreakfast,
         DECODE(Meal.MealBreakfast, '1', '用餐', '未用餐') AS MealBreakfastName,
         NVL(Meal.MealLunch, '0') AS MealLunch,
         DECODE(Meal.MealLunch, '1', '用餐', '未用餐') AS MealLunchName,
         NVL(Meal.MealDinner, '0') AS MealDinner,
         DECODE(Meal.MealDinner, '1', '用餐', '未用餐') AS MealDinnerName,
         Meal.Remarks
    FROM TP_HR_Staff Staff
    LEFT JOIN TP_HR_StaffDailyMeal Meal ON Meal.StaffID = Staff.StaffID AND Meal.MealDate = in_sMealDate
    LEFT JOIN TP_MST_Jobs Jobs ON Jobs.JobsID = Staff.Jobs
    LEFT JOIN TP_MST_Organization Org ON Org.OrganizationID = Staff.OrganizationID
   WHERE Staff.AccountID = in_accountID
     AND Staff.StaffStatus IN (1, 2)
     AND Staff.ValueFlag = 1
     AND (in_sStaffID IS NULL OR Staff.StaffID = in_sStaffID)
     AND (in_OrganizationID IS NULL OR Staff.OrganizationID = in_OrganizationID)
     AND (in_Jobs IS NULL OR Staff.Jobs = in_Jobs)
   ORDER BY Staff.StaffCode;
END;
/
