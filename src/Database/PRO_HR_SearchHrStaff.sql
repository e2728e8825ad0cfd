-- Staff of the account with the names of their jobs, organization, post and status.
-- A NULL filter does not filter; text filters match a part; in_sIDList ("1,2,3") and
-- in_staffStatusArray ("1,2") match any of their values.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_SearchHrStaff(
  in_accountID IN NUMBER,
  in_sStaffID IN NUMBER,
  in_sStaffCode IN VARCHAR2,
  in_sStaffName IN VARCHAR2,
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
  in_sValueFlag IN VARCHAR2,
  in_sIDList IN VARCHAR2,
  in_staffStatusArray IN VARCHAR2)
AS
BEGIN
  SELECT Staff.*, Jobs.JobsName, Org.OrganizationName, Post.PostName, SS.StaffStatusName
    FROM TP_HR_Staff Staff
    LEFT JOIN TP_MST_Jobs Jobs ON Jobs.JobsID = Staff.Jobs
    LEFT JOIN TP_MST_Organization Org ON Org.OrganizationID = Staff.OrganizationID
    LEFT JOIN TP_MST_Post Post ON Post.PostID = Staff.Post
    LEFT JOIN TP_SYS_StaffStatus SS ON SS.StaffStatusID = Staff.StaffStatus
   WHERE Staff.AccountID = in_accountID
     AND (in_sStaffID IS NULL OR Staff.StaffID = in_sStaffID)
     AND (in_sStaffCode IS NULL OR Staff.StaffCode LIKE '%' || in_sStaffCode || '%')
     AND (in_sStaffName IS NULL OR Staff.StaffName LIKE '%' || in_sStaffName || '%')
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
     AND (in_sValueFlag IS NULL OR Staff.ValueFlag = in_sValueFlag)
     AND (in_sIDList IS NULL OR INSTR(',' || in_sIDList || ',', ',' || Staff.StaffID || ',') > 0)
     AND (in_staffStatusArray IS NULL OR INSTR(',' || in_staffStatusArray || ',', ',' || Staff.StaffStatus || ',') > 0)
   ORDER BY Staff.StaffCode;
END;
/
