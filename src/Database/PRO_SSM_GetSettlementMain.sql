-- Salary settlements of the account whose period overlaps In_SalaryDateS to In_SalaryDateE,
-- their remarks containing In_Remarks. A NULL filter does not filter.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_SSM_GetSettlementMain(
  In_SalaryDateS IN DATE,
  In_SalaryDateE IN DATE,
  In_AccountID IN NUMBER,
  In_Remarks IN VARCHAR2)
AS
BEGIN
  SELECT * FROM TP_SSM_SalarySettlement
   WHERE AccountID = In_AccountID
     AND (In_SalaryDateS IS NULL OR AccountDateTo >= In_SalaryDateS)
     AND (In_SalaryDateE IS NULL OR AccountDateFrom <= In_SalaryDateE)
     AND (In_Remarks IS NULL OR Remarks LIKE '%' || In_Remarks || '%')
   ORDER BY AccountMonth, SalarySettlementID;
END;
/
