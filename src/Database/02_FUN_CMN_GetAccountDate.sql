-- The account's current date (the HR module keeps no account calendar: today).
DELIMITER /
CREATE OR REPLACE FUNCTION FUN_CMN_GetAccountDate(in_AccountID IN NUMBER) RETURN DATE AS
BEGIN
  RETURN TRUNC(SYSDATE);
END;
/
