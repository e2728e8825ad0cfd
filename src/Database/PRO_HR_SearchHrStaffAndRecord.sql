-- Staff change records of the account, each with its staff member (names of jobs, organization,
-- post and status, and the staff's OPTimeStamp as StaffOPTimeStamp). A NULL filter does not
-- filter; text filters match a part; in_sIDList ("1,2,3") matches any of the record IDs.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_SearchHrStaffAndRecord(
  in_accountID IN NUMBER,
  in_sStaffID IN NUMBER,
  in_sstaffcode IN VARCHAR2,
  in_sstaffname IN VARCHAR2,
  in_sidcardno IN VARCHAR2,
  in_sstartbirthday IN DATE,
  in_sendbirthday IN DATE,
  in_sgender IN VARCHAR2,
  in_smaritalstatus IN NUMBER,
  in_shometown IN VARCHAR2,
  in_spolicitalstatus IN VARCHAR2,
  in_snational IN NUMBER,
  in_seducational IN NUMBER,
  in_sgraduated IN VARCHAR2,
  in_sspecialfield IN VARCHAR2,
  in_stelephone IN VARCHAR2,
  in_rStaffRecordID IN NUMBER,
  in_rrecordtype IN NUMBER,
  in_rvalueflag IN NUMBER,
  in_sIDList IN VARCHAR2)
AS
BEGIN
  SELECT Record.*, Staff.StaffName, Staff.IDCardNo, Staff.Birthday, Staff.Gender, Staff.StaffStatus,
         Staff.Jobs, Staff.OrganizationID, Staff.Post, Staff.OPTimeStamp AS StaffOPTimeStamp,
         Jobs.JobsName, Org.OrganizationName, Post.PostName, SS.StaffStatusName
    FROM TP_HR_StaffRecord Record
    JOIN TP_HR_Staff Staff ON Staff.StaffID = Record.StaffID
    LEFT JOIN TP_MST_Jobs Jobs ON Jobs.JobsID = Staff.Jobs
    LEFT JOIN TP_MST_Organization Org ON Org.OrganizationID = Staff.OrganizationID
    LEFT JOIN TP_MST_Post Post ON Post.PostID = Staff.Post
    LEFT JOIN TP_SYS_StaffStatus SS ON SS.StaffStatusID = Staff.StaffStatus
   WHERE Staff.AccountID = in_accountID
     AND (in_sStaffID IS NULL OR Staff.StaffID = in_sStaffID)
     AND (in_sstaffcode IS NULL OR Staff.StaffCode LIKE '%' || in_sstaffcode || '%')
     AND (in_sstaffname IS NULL OR Staff.StaffName LIKE '%' || in_sstaffname || '%')
     AND (in_sidcardno IS NULL OR Staff.IDCardNo LIKE '%' || in_sidcardno || '%')
     AND (in_sstartbirthday IS NULL OR Staff.Birthday >= in_sstartbirthday)
     AND (in_sendbirthday IS NULL OR Staff.Birthday <= in_sendbirthday)
     AND (in_sgender IS NULL OR Staff.Gender = in_sgender)
     AND (in_smaritalstatus IS NULL OR Staff.MaritalStatus = in_smaritalstatus)
     AND (in_shometown IS NULL OR Staff.HomeTown LIKE '%' || in_shometown || '%')
     AND (in_spolicitalstatus IS NULL OR Staff.PolicitalStatus LIKE '%' || in_spolicitalstatus || '%')
     AND (in_snational IS NULL OR Staff.National = in_snational)
     AND (in_seducational IS NULL OR Staff.Educational = in_seducational)
     AND (in_sgraduated IS NULL OR Staff.Graduated LIKE '%' || in_sgraduated || '%')
     AND (in_sspecialfield IS NULL OR Staff.SpecialField LIKE '%' || in_sspecialfield || '%')
     AND (in_stelephone IS NULL OR Staff.Telephone LIKE '%' || in_stelephone || '%')
     AND (in_rStaffRecordID IS NULL OR Record.StaffRecordID = in_rStaffRecordID)
     AND (in_rrecordtype IS NULL OR Record.RecordType = in_rrecordtype)
     AND (in_rvalueflag IS NULL OR Record.ValueFlag = in_rvalueflag)
     AND (in_sIDList IS NULL OR INSTR(',' || in_sIDList || ',', ',' || Record.StaffRecordID || ',') > 0)
   ORDER BY Record.StaffRecordID;
END;
/
