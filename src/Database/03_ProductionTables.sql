-- The production module's data that PRO_HR_GetSalaryData reads: one minimal table per kind,
-- with staff, account, time and the columns its TP_SSM_ table of the settlement takes.

-- 计件产量、分摊产量（TP_SSM_Wages）
CREATE TABLE TP_PM_ProductionData (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  ProductionTime DATE,
  WagesJobs NUMBER(10),
  PriceType NUMBER(2),
  SalaryType NUMBER(2),
  BarCode VARCHAR2(50),
  GoodsID NUMBER(10),
  GoodsLevelTypeID NUMBER(10),
  Wages NUMBER(18,2),
  Salary NUMBER(18,2)
);
CREATE TABLE TP_PM_DisProductionData (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  ProductionTime DATE,
  WagesJobs NUMBER(10),
  PriceType NUMBER(2),
  SalaryType NUMBER(2),
  BarCode VARCHAR2(50),
  GoodsID NUMBER(10),
  GoodsLevelTypeID NUMBER(10),
  Wages NUMBER(18,2),
  Salary NUMBER(18,2)
);

-- 窑车计件（TP_SSM_Wages）
CREATE TABLE TP_PM_KilnCar (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  KilnID NUMBER(10),
  KilnCarID NUMBER(10),
  IntoKilnTime DATE,
  OutKilnTime DATE,
  WagesJobs NUMBER(10),
  Wages NUMBER(18,2),
  Salary NUMBER(18,2)
);

-- 称重计件（TP_SSM_Wages）
CREATE TABLE TP_PM_Weight (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  WeighTime DATE,
  WagesJobs NUMBER(10),
  GoodsID NUMBER(10),
  Wages NUMBER(18,2),
  Salary NUMBER(18,2)
);

-- 次品（TP_SSM_DefectFine）
CREATE TABLE TP_PM_Defect (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  DefectTime DATE,
  StaffStatus NUMBER(1),
  JobsID NUMBER(10),
  SalaryType NUMBER(2),
  BarCode VARCHAR2(50),
  DefectFine NUMBER(18,2),
  FineType NUMBER(2),
  FineAmount NUMBER(18,2)
);

-- 废品（TP_SSM_ScrapFine）
CREATE TABLE TP_PM_ScrapProduct (
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  ScrapTime DATE,
  StaffStatus NUMBER(1),
  JobsID NUMBER(10),
  BarCode VARCHAR2(50),
  GoodsID NUMBER(10),
  ScrapFine NUMBER(18,2)
);

-- 计件酬劳奖惩（TP_SSM_ProgressDetail）
CREATE TABLE TP_PM_ProgressRAP (
  ProgressRAPID NUMBER(10),
  StaffID NUMBER(10),
  AccountID NUMBER(10),
  RAPTime DATE
);
