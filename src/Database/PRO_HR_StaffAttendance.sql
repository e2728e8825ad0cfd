-- Attendance of the account's staff, codes with their names (status 0 全天, 1 半天, 2 缺勤;
-- reason 0 休息, 1 病假, 2 事假, 3 旷工, else 其它), and who created and updated each row.
-- A NULL filter does not filter; text filters match a part; ranges are inclusive.
DELIMITER /
CREATE OR REPLACE PROCEDURE PRO_HR_StaffAttendance(
  in_accountID IN NUMBER,
  in_StaffID IN NUMBER,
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
  in_sStartAttendanceDate IN DATE,
  in_sEndAttendanceDate IN DATE,
  in_sCardNumber IN VARCHAR2,
  in_sAttendanceStatus IN VARCHAR2,
  in_sAbsenceReason IN VARCHAR2,
  in_sSettlementFlag IN VARCHAR2)
AS
BEGIN
  SELECT Att.StaffID, Staff.StaffCode, Staff.StaffName, Staff.IDCardNo, Att.AttendanceDate, Att.CardNumber,
         Att.AttendanceStatus, DECODE(Att.AttendanceStatus, '0', '全天', '1', '半天', '2', '缺勤') AS AttendanceStatusName,
         Att.AbsenceReason, DECODE(Att.AbsenceReason, '0', '休息', '1', '病假', '2', '事假', '3', '旷工', '其它') AS AbsenceReasonName,
         Att.TardinessTimes, Att.SettlementFlag, DECODE(Att.SettlementFlag, '1', '已结算', '未结算') AS SettlementFlagName,
         Att.Remarks, Att.CreateTime, Att.CreateUserID, Att.UpdateTime, Att.UpdateUserID, Att.OPTimeStamp,
         CUser.UserCode AS CreateUserCode, CUser.UserName AS CreateUserName,
         UUser.UserCode AS UpdateUserCode, UUser.UserName AS UpdateUserName
    FROM TP_HR_StaffAttendance Att
    JOIN TP_HR_Staff Staff ON Staff.StaffID = Att.StaffID
    LEFT JOIN TP_MST_User CUser ON CUser.UserID = Att.CreateUserID
    LEFT JOIN TP_MST_User UUser ON UUser.UserID = Att.UpdateUserID
   WHERE Att.AccountID = in_accountID
     AND (in_StaffID IS NULL OR Att.StaffID = in_StaffID)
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
     AND (in_sStartAttendanceDate IS NULL OR Att.AttendanceDate >= in_sStartAttendanceDate)
     AND (in_sEndAttendanceDate IS NULL OR Att.AttendanceDate <= in_sEndAttendanceDate)
     AND (in_sCardNumber IS NULL OR Att.CardNumber LIKE '%' || in_sCardNumber || '%')
     AND (in_sAttendanceStatus IS NULL OR Att.AttendanceStatus = in_sAttendanceStatus)
     AND (in_sAbsenceReason IS NULL OR Att.AbsenceReason = in_sAbsenceReason)
     AND (in_sSettlementFlag IS NULL OR Att.SettlementFlag = in_sSettlementFlag)
   ORDER BY Att.AttendanceDate, Staff.StaffCode;
END;
/
