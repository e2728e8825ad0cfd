-- Daily meals of the account's staff ("报餐"/"未报餐" for orders, "用餐"/"未用餐" for meals).
-- A NULL filter does not filter; text filters match a part; ranges are inclusive.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_StaffDailyMeal(
  in_accountID IN NUMBER,
  in_sStaffID IN NUMBER,
  in_sIDCardNo IN VARCHAR2,
  in_sStartBirthday IN DATE,
  in_sEndBirthday IN DATE,
  in_sGender IN VARCHAR2,
  in_sMaritalStatus IN NUMBER,
  in_sHomeTown IN VARCHAR2,
  in_sPolicitalStatus IN VARCHAR2,
  in_sNational IN NUMBER,
  in_sEducational IN NUMBER,
  in_sGraduated IN VARCHAR2,
  in_sSpecialField IN VARCHAR2,
  in_sTelephone IN VARCHAR2,
  in_sStartMealDate IN DATE,
  in_sEndMealDate IN DATE,
  in_sOrderBreakfast IN VARCHAR2,
  in_sOrderLunch IN VARCHAR2,
  in_sOrderDinner IN VARCHAR2,
  in_sMealBreakfast IN VARCHAR2,
  in_sMealLunch IN VARCHAR2,
  in_sMealDinner IN VARCHAR2)
AS
BEGIN
  SELECT Meal.*, Staff.StaffCode, Staff.StaffName, Staff.Jobs, Staff.OrganizationID,
         Jobs.JobsName, Org.OrganizationName,
         DECODE(Meal.OrderBreakfast, '1', '报餐', '未报餐') AS OrderBreakfastName,
         DECODE(Meal.OrderLunch, '1', '报餐', '未报餐') AS OrderLunchName,
         DECODE(Meal.OrderDinner, '1', '报餐', '未报餐') AS OrderDinnerName,
         DECODE(Meal.MealBreakfast, '1', '用餐', '未用餐') AS MealBreakfastName,
         DECODE(Meal.MealLunch, '1', '用餐', '未用餐') AS MealLunchName,
         DECODE(Meal.MealDinner, '1', '用餐', '未用餐') AS MealDinnerName
    FROM TP_HR_StaffDailyMeal Meal
    JOIN TP_HR_Staff Staff ON Staff.StaffID = Meal.StaffID
    LEFT JOIN TP_MST_Jobs Jobs ON Jobs.JobsID = Staff.Jobs
    LEFT JOIN TP_MST_Organization Org ON Org.OrganizationID = Staff.OrganizationID
   WHERE Meal.AccountID = in_accountID
     AND (in_sStaffID IS NULL OR Meal.StaffID = in_sStaffID)
     AND (in_sIDCardNo IS NULL OR Staff.IDCardNo LIKE '%' || in_sIDCardNo || '%')
     AND (in_sStartBirthday IS NULL OR Staff.Birthday >= in_sStartBirthday)
     AND (in_sEndBirthday IS NULL OR Staff.Birthday <= in_sEndBirthday)
     AND (in_sGender IS NULL OR Staff.Gender = in_sGender)
     AND (in_sMaritalStatus IS NULL OR Staff.MaritalStatus = in_sMaritalStatus)
     AND (in_sHomeTown IS NULL OR Staff.HomeTown LIKE '%' || in_sHomeTown || '%')
     AND (in_sPolicitalStatus IS NULL OR Staff.PolicitalStatus LIKE '%' || in_sPolicitalStatus || '%')
     AND (in_sNational IS NULL OR Staff.National = in_sNational)
     AND (in_sEducational IS NULL OR Staff.Educational = in_sEducational)
     AND (in_sGraduated IS NULL OR Staff.Graduated LIKE '%' || in_sGraduated || '%')
     AND (in_sSpecialField IS NULL OR Staff.SpecialField LIKE '%' || in_sSpecialField || '%')
     AND (in_sTelephone IS NULL OR Staff.Telephone LIKE '%' || in_sTelephone || '%')
     AND (in_sStartMealDate IS NULL OR Meal.MealDate >= in_sStartMealDate)
     AND (in_sEndMealDate IS NULL OR Meal.MealDate <= in_sEndMealDate)
     AND (in_sOrderBreakfast IS NULL OR Meal.OrderBreakfast = in_sOrderBreakfast)
     AND (in_sOrderLunch IS NULL OR Meal.OrderLunch = in_sOrderLunch)
     AND (in_sOrderDinner IS NULL OR Meal.OrderDinner = in_sOrderDinner)
     AND (in_sMealBreakfast IS NULL OR Meal.MealBreakfast = in_sMealBreakfast)
     AND (in_sMealLunch IS NULL OR Meal.MealLunch = in_sMealLunch)
     AND (in_sMealDinner IS NULL OR Meal.MealDinner = in_sMealDinner)
   ORDER BY Meal.MealDate, Staff.StaffCode;
END;
/
