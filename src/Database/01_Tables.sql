-- HR module schema: the tables and sequences the HR jobs use, with only the columns they use.
-- Oracle dialect as MariaDB's Oracle mode runs it (OPTimeStamp is renewed on every update).

-- 员工
CREATE TABLE TP_HR_Staff (
  StaffID NUMBER(10) PRIMARY KEY,
  StaffCode VARCHAR2(50),
  StaffName VARCHAR2(50),
  IDCardNo VARCHAR2(30),
  Birthday DATE,
  Gender CHAR(1),
  MaritalStatus NUMBER(2),
  HomeTown VARCHAR2(100),
  PolicitalStatus VARCHAR2(50),
  National NUMBER(3),
  Educational NUMBER(2),
  Graduated VARCHAR2(100),
  SpecialField VARCHAR2(100),
  Telephone VARCHAR2(50),
  Height NUMBER(5,1),
  BloodGroup VARCHAR2(10),
  Weight NUMBER(5,1),
  Address VARCHAR2(200),
  LaidOff CHAR(1),
  Disability CHAR(1),
  JoinPartyDate DATE,
  Email VARCHAR2(100),
  OpeningBank VARCHAR2(100),
  AccountNo VARCHAR2(50),
  StaffStatus NUMBER(1) DEFAULT 0,
  OrganizationID NUMBER(10),
  Jobs NUMBER(10),
  Post NUMBER(10),
  EntryDate DATE,
  TurnoverDate DATE,
  ExProbationEndDate DATE,
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  ValueFlag NUMBER(1) DEFAULT 1,
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10),
  OPTimeStamp TIMESTAMP(6) DEFAULT CURRENT_TIMESTAMP(6) ON UPDATE CURRENT_TIMESTAMP(6)
);
CREATE SEQUENCE SEQ_HR_STAFF_STAFFID;

-- 员工照片
CREATE SEQUENCE SEQ_HR_StaffPhoto_PhotoID;
CREATE TABLE TP_HR_StaffPhoto (
  PhotoID NUMBER(10) DEFAULT SEQ_HR_StaffPhoto_PhotoID.NEXTVAL PRIMARY KEY,
  StaffID NUMBER(10),
  Photo BLOB,
  Thumbnail BLOB,
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10)
);

-- 员工异动（入职、岗位、单位、职务、离职）
CREATE TABLE TP_HR_StaffRecord (
  StaffRecordID NUMBER(10) PRIMARY KEY,
  StaffID NUMBER(10),
  StaffCode VARCHAR2(50),
  RecordDate DATE,
  RecordType NUMBER(2),
  ExProbationEndDate DATE,
  OriginalStaffStatus NUMBER(1),
  OriginalJobs NUMBER(10),
  OriginalOrganizationID NUMBER(10),
  OriginalPost NUMBER(10),
  TargetStaffStatus NUMBER(1),
  TargetJobs NUMBER(10),
  TargetOrganizationID NUMBER(10),
  TargetPost NUMBER(10),
  Applicant NUMBER(10),
  Reason VARCHAR2(500),
  Suggestion VARCHAR2(500),
  ApprovalStatus NUMBER(1) DEFAULT 0,
  Approver NUMBER(10),
  ApprovalDate DATE,
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  ValueFlag NUMBER(1) DEFAULT 1,
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10),
  OPTimeStamp TIMESTAMP(6) DEFAULT CURRENT_TIMESTAMP(6) ON UPDATE CURRENT_TIMESTAMP(6)
);
CREATE SEQUENCE SEQ_HR_STAFFRECORD_ID;

-- 试用期
CREATE SEQUENCE SEQ_HR_StaffProbation_ID;
CREATE TABLE TP_HR_StaffProbation (
  ProbationID NUMBER(10) DEFAULT SEQ_HR_StaffProbation_ID.NEXTVAL PRIMARY KEY,
  StaffID NUMBER(10),
  JobsID NUMBER(10),
  BeginDate DATE,
  EndDate DATE,
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10)
);

-- 人事审批
CREATE SEQUENCE SEQ_HR_HRApproval_ID;
CREATE TABLE TP_HR_HRApproval (
  HRApprovalID NUMBER(10) DEFAULT SEQ_HR_HRApproval_ID.NEXTVAL PRIMARY KEY,
  RecordType NUMBER(2),
  StaffRecordID NUMBER(10),
  Suggestion VARCHAR2(500),
  Result NUMBER(1),
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  ValueFlag NUMBER(1) DEFAULT 1,
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10)
);

-- 员工奖惩
CREATE TABLE TP_HR_AdminRAP (
  RAPID NUMBER(10) PRIMARY KEY,
  StaffID NUMBER(10),
  RAPType NUMBER(10,2),
  Reason VARCHAR2(500),
  RAPDate DATE,
  RAPAmount NUMBER(18,2),
  AdministrationType NUMBER(10),
  Remarks VARCHAR2(500),
  AuditStatus NUMBER(1) DEFAULT 0,
  Auditor NUMBER(10),
  AuditDate DATE,
  AccountDate DATE,
  SettlementFlag CHAR(1) DEFAULT '0',
  AccountID NUMBER(10),
  ValueFlag CHAR(1) DEFAULT '1',
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10),
  OPTimeStamp TIMESTAMP(6) DEFAULT CURRENT_TIMESTAMP(6) ON UPDATE CURRENT_TIMESTAMP(6)
);
CREATE SEQUENCE SEQ_HR_AdminRAP_RAPID;

-- 员工报餐
CREATE TABLE TP_HR_StaffDailyMeal (
  StaffID NUMBER(10),
  MealDate DATE,
  OrderBreakfast CHAR(1),
  OrderLunch CHAR(1),
  OrderDinner CHAR(1),
  MealBreakfast CHAR(1),
  MealLunch CHAR(1),
  MealDinner CHAR(1),
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10),
  PRIMARY KEY (StaffID, MealDate)
);

-- 员工考勤
CREATE TABLE TP_HR_StaffAttendance (
  StaffID NUMBER(10),
  AttendanceDate DATE,
  CardNumber VARCHAR2(50),
  AttendanceStatus CHAR(1),
  AbsenceReason CHAR(1),
  TardinessTimes NUMBER(3) DEFAULT 0,
  SettlementFlag CHAR(1) DEFAULT '0',
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10),
  OPTimeStamp TIMESTAMP(6) DEFAULT CURRENT_TIMESTAMP(6) ON UPDATE CURRENT_TIMESTAMP(6),
  PRIMARY KEY (StaffID, AttendanceDate)
);

-- 工资结算
CREATE TABLE TP_SSM_SalarySettlement (
  SalarySettlementID NUMBER(10) PRIMARY KEY,
  AccountMonth DATE,
  AccountDateFrom DATE,
  AccountDateTo DATE,
  SettlementAmount NUMBER(18,2),
  AdjustmentAmount NUMBER(18,2),
  TotalAmount NUMBER(18,2),
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_SalarySettlement_ID;

-- 员工工资
CREATE TABLE TP_SSM_StaffSalary (
  StaffSalaryID NUMBER(10) PRIMARY KEY,
  SalarySettlementID NUMBER(10),
  StaffID NUMBER(10),
  AccountMonth DATE,
  AccountDateFrom DATE,
  AccountDateTo DATE,
  BasicSalary NUMBER(18,2),
  ManagerSalary NUMBER(18,2),
  WagesSalary NUMBER(18,2),
  ScrapFine NUMBER(18,2),
  DefectFine NUMBER(18,2),
  ProgressSalary NUMBER(18,2),
  AdminSalary NUMBER(18,2),
  SettlementAmount NUMBER(18,2),
  AdjustmentAmount NUMBER(18,2),
  TotalAmount NUMBER(18,2),
  AuditStatus NUMBER(1) DEFAULT 0,
  Auditor NUMBER(10),
  AuditlDate DATE,
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  CreateTime DATE DEFAULT SYSDATE,
  CreateUserID NUMBER(10),
  UpdateTime DATE DEFAULT SYSDATE,
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_SSStaffSalaryID;

-- 员工基本工资
CREATE TABLE TP_SSM_BasicSalary (
  BasicSalaryID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  JobsID NUMBER(10),
  SalaryType NUMBER(2),
  BeginDate DATE,
  EndDate DATE,
  BasicSalary NUMBER(18,2),
  Subsidy NUMBER(18,2),
  CheckedDays NUMBER(5,1),
  AttendanceDays NUMBER(5,1),
  AbsenceDays NUMBER(5,1),
  FineAmount NUMBER(18,2),
  TotalAmount NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_BSBasicSalaryID;

-- 员工考勤（工资）
CREATE TABLE TP_SSM_Attendance (
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10)
);

-- 员工计件
CREATE TABLE TP_SSM_Wages (
  WagesID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  WagesJobs NUMBER(10),
  PriceType NUMBER(2),
  SalaryType NUMBER(2),
  AccountDateFrom DATE,
  AccountDateTo DATE,
  BarCode VARCHAR2(50),
  KilnID NUMBER(10),
  KilnCarID NUMBER(10),
  IntoKilnTime DATE,
  OutKilnTime DATE,
  GoodsID NUMBER(10),
  GoodsLevelTypeID NUMBER(10),
  Wages NUMBER(18,2),
  Salary NUMBER(18,2),
  Remarks VARCHAR2(500),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_Wages_WagesID;

-- 员工次品扣款
CREATE TABLE TP_SSM_DefectFine (
  DefectFineID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  StaffStatus NUMBER(1),
  JobsID NUMBER(10),
  SalaryType NUMBER(2),
  BeginDate DATE,
  EndDate DATE,
  BarCode VARCHAR2(50),
  DefectFine NUMBER(18,2),
  FineType NUMBER(2),
  FineAmount NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_DefectFine_DefectID;

-- 员工废品扣款
CREATE TABLE TP_SSM_ScrapFine (
  ScrapFineID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  StaffStatus NUMBER(1),
  JobsID NUMBER(10),
  BeginDate DATE,
  EndDate DATE,
  BarCode VARCHAR2(50),
  GoodsID NUMBER(10),
  ScrapTime DATE,
  ScrapFine NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_ScrapFine_ScrapID;

-- 员工行政酬劳
CREATE TABLE TP_SSM_Admin (
  AdminID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  JobsID NUMBER(10),
  SalaryType NUMBER(2),
  BeginDate DATE,
  EndDate DATE,
  TATAdminID NUMBER(10),
  AdministrationType NUMBER(10),
  BaseAmount NUMBER(18,2),
  IsEnd NUMBER(1),
  RAPAmount NUMBER(18,2),
  TotalAmount NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_Admin_ProgressID;

-- 员工行政酬劳奖惩
CREATE TABLE TP_SSM_AdminDetail (
  AdminRAPID NUMBER(10),
  AdminID NUMBER(10),
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);

-- 员工计件酬劳
CREATE TABLE TP_SSM_Progress (
  ProgressID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  JobsID NUMBER(10),
  SalaryType NUMBER(2),
  BeginDate DATE,
  EndDate DATE,
  TATProgressID NUMBER(10),
  BaseAmount NUMBER(18,2),
  IsEnd NUMBER(1),
  RAPAmount NUMBER(18,2),
  TotalAmount NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_Progress_ProgressID;

-- 员工计件酬劳奖惩
CREATE TABLE TP_SSM_ProgressDetail (
  ProgressRAPID NUMBER(10),
  ProgressID NUMBER(10),
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);

-- 主管职级工资
CREATE TABLE TP_SSM_ManagerSalary (
  ManagerSalaryID NUMBER(10) PRIMARY KEY,
  StaffSalaryID NUMBER(10),
  StaffID NUMBER(10),
  Member NUMBER(10),
  Salary NUMBER(18,2),
  AccountID NUMBER(10),
  CreateUserID NUMBER(10),
  UpdateUserID NUMBER(10)
);
CREATE SEQUENCE SEQ_SSM_M_ManagerSalaryID;

-- 主管工资的主管、成员
CREATE TABLE TP_TAT_Managers (
  ManagerSalaryID NUMBER(10),
  Manager NUMBER(10)
);
CREATE TABLE TP_TAT_Members (
  ManagerSalaryID NUMBER(10),
  Member NUMBER(10)
);

-- 主数据：工种、组织机构、职务、用户
CREATE TABLE TP_MST_Jobs (
  JobsID NUMBER(10) PRIMARY KEY,
  JobsName VARCHAR2(50)
);
CREATE TABLE TP_MST_Organization (
  OrganizationID NUMBER(10) PRIMARY KEY,
  OrganizationCode VARCHAR2(50),
  OrganizationName VARCHAR2(50),
  OrganizationFullName VARCHAR2(200)
);
CREATE TABLE TP_MST_Post (
  PostID NUMBER(10) PRIMARY KEY,
  PostName VARCHAR2(50)
);
CREATE TABLE TP_MST_User (
  UserID NUMBER(10) PRIMARY KEY,
  UserCode VARCHAR2(50),
  UserName VARCHAR2(50)
);
CREATE TABLE TP_MST_UserStaff (
  UserID NUMBER(10),
  StaffID NUMBER(10),
  UJobsID NUMBER(10)
);

-- 员工状态
CREATE TABLE TP_SYS_StaffStatus (
  StaffStatusID NUMBER(1) PRIMARY KEY,
  StaffStatusName VARCHAR2(20)
);
INSERT INTO TP_SYS_StaffStatus (StaffStatusID, StaffStatusName) VALUES (0, '未入职');
INSERT INTO TP_SYS_StaffStatus (StaffStatusID, StaffStatusName) VALUES (1, '试用');
INSERT INTO TP_SYS_StaffStatus (StaffStatusID, StaffStatusName) VALUES (2, '转正');
INSERT INTO TP_SYS_StaffStatus (StaffStatusID, StaffStatusName) VALUES (3, '离职');
