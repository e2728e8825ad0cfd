-- Rewards and penalties of the account's staff. A NULL filter does not filter; ranges are
-- inclusive; in_sIDList ("1,2,3") matches any of the RAPIDs.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_StaffAdminRAP(
  in_accountID IN NUMBER,
  in_staffID IN NUMBER,
  in_rapType IN NUMBER,
  in_startRAPDate IN DATE,
  in_endRAPDate IN DATE,
  in_startRAPAmount IN NUMBER,
  in_endRAPAmount IN NUMBER,
  in_administrationType IN NUMBER,
  in_auditStatus IN NUMBER,
  in_settlementFlag IN VARCHAR2,
  in_valueFlag IN VARCHAR2,
  in_sIDList IN VARCHAR2)
AS
BEGIN
  SELECT RAP.*, Staff.StaffCode, Staff.StaffName,
         DECODE(RAP.AuditStatus, 1, '审核通过', 2, '审核未通过', '未审核') AS AuditStatusName,
         DECODE(RAP.SettlementFlag, '1', '已结算', '未结算') AS SettlementFlagName
    FROM TP_HR_AdminRAP RAP
    JOIN TP_HR_Staff Staff ON Staff.StaffID = RAP.StaffID
   WHERE RAP.AccountID = in_accountID
     AND (in_staffID IS NULL OR RAP.StaffID = in_staffID)
     AND (in_rapType IS NULL OR RAP.RAPType = in_rapType)
     AND (in_startRAPDate IS NULL OR RAP.RAPDate >= in_startRAPDate)
     AND (in_endRAPDate IS NULL OR RAP.RAPDate <= in_endRAPDate)
     AND (in_startRAPAmount IS NULL OR RAP.RAPAmount >= in_startRAPAmount)
     AND (in_endRAPAmount IS NULL OR RAP.RAPAmount <= in_endRAPAmount)
     AND (in_administrationType IS NULL OR RAP.AdministrationType = in_administrationType)
     AND (in_auditStatus IS NULL OR RAP.AuditStatus = in_auditStatus)
     AND (in_settlementFlag IS NULL OR RAP.SettlementFlag = in_settlementFlag)
     AND (in_valueFlag IS NULL OR RAP.ValueFlag = in_valueFlag)
     AND (in_sIDList IS NULL OR INSTR(',' || in_sIDList || ',', ',' || RAP.RAPID || ',') > 0)
   ORDER BY RAP.RAPID;
END;
/
