-- The data a salary settlement of the account is computed from, for the days In_SalaryDateS to
-- In_SalaryDateE, one result set per cursor of GetSalaryData in its order: production data,
-- attendance not yet settled, audited valid unsettled rewards and penalties, defects, piecework
-- rewards and penalties, kiln cars, the account's staff, staff records approved in the period,
-- each staff member's last approved record before it, shared production data, scrap, weighing.
-- In_WagesMainId and In_WagesMainIdE name the production module's wage lists, kept elsewhere.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_GetSalaryData(
  In_SalaryDateS IN DATE,
  In_SalaryDateE IN DATE,
  In_AccountID IN NUMBER,
  In_WagesMainId IN NUMBER,
  In_WagesMainIdE IN NUMBER)
AS
BEGIN
  -- Out_ProductionData
  SELECT * FROM TP_PM_ProductionData
   WHERE AccountID = In_AccountID AND TRUNC(ProductionTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_StaffAttendance
  SELECT * FROM TP_HR_StaffAttendance
   WHERE AccountID = In_AccountID AND SettlementFlag = '0' AND AttendanceDate BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_AdminRAP
  SELECT * FROM TP_HR_AdminRAP
   WHERE AccountID = In_AccountID AND AuditStatus = 1 AND ValueFlag = '1' AND SettlementFlag = '0'
     AND TRUNC(RAPDate) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_Defect
  SELECT * FROM TP_PM_Defect
   WHERE AccountID = In_AccountID AND TRUNC(DefectTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_ProgressRAP
  SELECT * FROM TP_PM_ProgressRAP
   WHERE AccountID = In_AccountID AND TRUNC(RAPTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_KilnCar
  SELECT * FROM TP_PM_KilnCar
   WHERE AccountID = In_AccountID AND TRUNC(OutKilnTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_Staff
  SELECT StaffID, StaffCode, StaffName, StaffStatus, Jobs, OrganizationID, Post, EntryDate, TurnoverDate
    FROM TP_HR_Staff
   WHERE AccountID = In_AccountID;
  -- Out_StaffRecord
  SELECT * FROM TP_HR_StaffRecord
   WHERE AccountID = In_AccountID AND ApprovalStatus = 3 AND ValueFlag = 1
     AND TRUNC(ApprovalDate) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_UpStaffRecord
  SELECT * FROM TP_HR_StaffRecord Record
   WHERE Record.StaffRecordID = (SELECT MAX(Last.StaffRecordID) FROM TP_HR_StaffRecord Last
                                  WHERE Last.StaffID = Record.StaffID AND Last.ApprovalStatus = 3 AND Last.ValueFlag = 1
                                    AND Last.ApprovalDate < In_SalaryDateS)
     AND Record.AccountID = In_AccountID;
  -- Out_DisProductionData
  SELECT * FROM TP_PM_DisProductionData
   WHERE AccountID = In_AccountID AND TRUNC(ProductionTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_ScrapProduct
  SELECT * FROM TP_PM_ScrapProduct
   WHERE AccountID = In_AccountID AND TRUNC(ScrapTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
  -- Out_Weight
  SELECT * FROM TP_PM_Weight
   WHERE AccountID = In_AccountID AND TRUNC(WeighTime) BETWEEN In_SalaryDateS AND In_SalaryDateE;
END;
/
