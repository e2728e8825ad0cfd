-- The details of one staff salary of a settlement, one result set per cursor of
-- GetStaffSalaryDetail in its order.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_PM_GetStaffSalaryDetail(
  In_StaffSalaryID IN NUMBER,
  In_StaffID IN NUMBER)
AS
BEGIN
  SELECT * FROM TP_SSM_BasicSalary WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_Progress WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_Admin WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_Wages WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_DefectFine WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_ScrapFine WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_ManagerSalary WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_ProgressDetail WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
  SELECT * FROM TP_SSM_AdminDetail WHERE StaffSalaryID = In_StaffSalaryID AND StaffID = In_StaffID;
END;
/
