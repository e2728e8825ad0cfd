-- Stand-in for the Oracle built-ins the project calls that MariaDB's Oracle mode lacks.
DELIMITER /
-- TRUNC of a date: the date at midnight
CREATE OR REPLACE FUNCTION TRUNC(in_date IN DATE) RETURN DATE AS
BEGIN
  RETURN DATE(in_date);
END;
/
