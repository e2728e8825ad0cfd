/*
 * Writes one salary settlement to Oracle as a tree of rows inside a single transaction. It inserts
 * a header row in TP_SSM_SalarySettlement and one TP_SSM_StaffSalary row per staff summary row.
 * Under each staff row it adds the matching basic salary, piece wage, defect fine, scrap fine,
 * administrative, progress and manager salary rows, plus detail rows below the administrative and
 * progress rows. Each parent key is drawn from an Oracle sequence before its insert so the same
 * number can be bound into its child rows, and child rows are picked from the other tables of
 * dsStaffSalary by filtering on the current StaffID. Any exception rolls back the whole
 * transaction and is rethrown; otherwise the method returns the sum of the counts reported by
 * every insert.
 */
using System;
using System.Data;
using System.Text;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using System.Linq;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {
        #region 工资管理
        /// <summary>
        /// 增加员工结算信息
        /// </summary>
        /// <param name="salaryEntity">结算信息</param>
        /// <param name="dsStaffSalary">社保保险信息</param>
        /// <param name="dsBase">员工基本信息</param>
        /// <param name="userInfo">用户信息</param>
        /// <returns></returns>
        public static int AddSalarySettlement(GetSalaryEntity salaryEntity, DataSet dsStaffSalary, DataSet dsBase, SUserInfo userInfo)
        {
            // Running total of what each ExecuteNonQuery call returns. For one header and two
            // staff rows with one basic salary row each, and every insert reporting 1, it ends at
            // 1 + 2 × (1 + 1) = 5.
            int result = 0;

            // Every sequence query and insert goes through this one transaction object, so the
            // header, staff and child rows are committed or rolled back together. It is created
            // outside the try so the catch and finally blocks can inspect its connection state.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // The connection must be open before the sequence queries and inserts below. If
                // Connect throws, the catch block checks the state before attempting a rollback.
                tran.Connect();

                //插入员工工资结算表信息
                StringBuilder strSql = new StringBuilder();

                //获取当前结算ID
                strSql.Clear();
                // The key is fetched first, rather than generated inside the insert, because the
                // same number must be written as SalarySettlementID in every TP_SSM_StaffSalary
                // row inserted later.
                strSql.Append(@"select SEQ_SSM_SalarySettlement_ID.nextval from dual");

                // GetSqlResultToStr returns the scalar as text, which Convert.ToInt32 parses. A
                // sequence value outside the Int32 range would throw here and abort the whole
                // settlement.
                int salarySettlementID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));

                strSql.Clear();
                // In the header row the month and date range come from salaryEntity, with
                // SalaryDateS and SalaryDateE mapped to AccountDateFrom and AccountDateTo. The
                // account and both user columns come from userInfo.
                strSql.Append(@"Insert into TP_SSM_SalarySettlement");
                strSql.Append(" (SalarySettlementID,AccountMonth,AccountDateFrom,AccountDateTo,SettlementAmount,AdjustmentAmount,");
                strSql.Append(" TotalAmount,Remarks,AccountID,CreateUserID,UpdateUserID)");
                strSql.Append(" values (:SalarySettlementID,:AccountMonth,:AccountDateFrom,:AccountDateTo,:SettlementAmount,:AdjustmentAmount,");
                strSql.Append(" :TotalAmount,:Remarks,:AccountID,:CreateUserID,:UpdateUserID)");

                // The array lists parameters in the same order as the placeholders in the SQL
                // text. Keep the two in step when adding or removing a column.
                IDataParameter[] parameters = {
                            new OracleParameter(":SalarySettlementID", OracleDbType.Int32,salarySettlementID,ParameterDirection.Input),
                            new OracleParameter(":AccountMonth", OracleDbType.Date,salaryEntity.AccountMonth,ParameterDirection.Input),
                            new OracleParameter(":AccountDateFrom", OracleDbType.Date,salaryEntity.SalaryDateS,ParameterDirection.Input),
                            new OracleParameter(":AccountDateTo", OracleDbType.Date,salaryEntity.SalaryDateE,ParameterDirection.Input),
                            new OracleParameter(":SettlementAmount", OracleDbType.Decimal,salaryEntity.SettlementAmount,ParameterDirection.Input),
                            new OracleParameter(":AdjustmentAmount", OracleDbType.Decimal,salaryEntity.AdjustmentAmount,ParameterDirection.Input),
                            new OracleParameter(":TotalAmount", OracleDbType.Decimal,salaryEntity.TotalAmount,ParameterDirection.Input),
                            new OracleParameter(":Remarks", OracleDbType.NVarchar2,salaryEntity.Remarks,ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                // The header is inserted before any staff row, so the SalarySettlementID those
                // rows reference already exists within this transaction.
                result += tran.ExecuteNonQuery(strSql.ToString(), parameters);

                // Tables[0] holds one summary row per staff member. Every other table index read
                // below, 1 through 9, must exist in dsStaffSalary, and its rows are tied to this
                // staff row by StaffID. If Tables[0] is empty, only the header row is inserted.
                foreach (DataRow row in dsStaffSalary.Tables[0].Rows)
                {

                    //员工工资明细表信息
                    strSql.Clear();
                    // A new staff salary key is drawn for each staff row and bound as
                    // StaffSalaryID into every child row of this staff member that follows.
                    strSql.Append(@"select SEQ_SSM_SSStaffSalaryID.nextval from dual");

                    // Each staff row and each child row costs one sequence round trip plus one
                    // insert. A staff member with three rows in each of the seven sequence-keyed
                    // child tables therefore costs 2 + 21 × 2 = 44 calls, before any detail rows.
                    int staffSalaryID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                    strSql.Clear();
                    // Unlike the header, each staff row takes its own month, dates and amounts
                    // from the summary row. Only AccountID and the two user IDs come from
                    // userInfo.
                    strSql.Append(@"Insert into TP_SSM_StaffSalary");
                    strSql.Append(" (StaffSalaryID,SalarySettlementID,StaffID,AccountMonth,AccountDateFrom,AccountDateTo,");
                    strSql.Append(" BasicSalary,ManagerSalary,WagesSalary,ScrapFine,DefectFine,ProgressSalary,");
                    strSql.Append(" AdminSalary,SettlementAmount,AdjustmentAmount,TotalAmount,AuditStatus,AccountID,CreateUserID,UpdateUserID)");
                    strSql.Append(" values (:StaffSalaryID,:SalarySettlementID,:StaffID,:AccountMonth,:AccountDateFrom,:AccountDateTo,");
                    strSql.Append(" :BasicSalary,:ManagerSalary,:WagesSalary,:ScrapFine,:DefectFine,:ProgressSalary,");
                    strSql.Append(" :AdminSalary,:SettlementAmount,:AdjustmentAmount,:TotalAmount,:AuditStatus,:AccountID,:CreateUserID,:UpdateUserID)");

                    // Values are passed from the DataRow without conversion, so a DBNull is handed
                    // to the provider unchanged. A missing column name makes the indexer throw,
                    // which rolls back the whole settlement.
                    parameters = new OracleParameter[] {
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":SalarySettlementID", OracleDbType.Int32,salarySettlementID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,row["StaffID"],ParameterDirection.Input),
							new OracleParameter(":AccountMonth", OracleDbType.Date,row["AccountMonth"],ParameterDirection.Input),
                            new OracleParameter(":AccountDateFrom", OracleDbType.Date,row["AccountDateFrom"],ParameterDirection.Input),
                            new OracleParameter(":AccountDateTo", OracleDbType.Date,row["AccountDateTo"],ParameterDirection.Input),
                            new OracleParameter(":BasicSalary", OracleDbType.Decimal,row["BasicSalary"],ParameterDirection.Input),
                            new OracleParameter(":ManagerSalary", OracleDbType.Decimal,row["ManagerSalary"],ParameterDirection.Input),
                            new OracleParameter(":WagesSalary", OracleDbType.Decimal,row["WagesSalary"],ParameterDirection.Input),
                            new OracleParameter(":ScrapFine", OracleDbType.Decimal,row["ScrapFine"],ParameterDirection.Input),
                            new OracleParameter(":DefectFine", OracleDbType.Decimal,row["DefectFine"],ParameterDirection.Input),
                            new OracleParameter(":ProgressSalary", OracleDbType.Decimal,row["ProgressSalary"],ParameterDirection.Input),
                            new OracleParameter(":AdminSalary", OracleDbType.Decimal,row["AdminSalary"],ParameterDirection.Input),
                            new OracleParameter(":SettlementAmount", OracleDbType.Decimal,row["SettlementAmount"],ParameterDirection.Input),
                            new OracleParameter(":AdjustmentAmount", OracleDbType.Decimal,row["AdjustmentAmount"],ParameterDirection.Input),
                            new OracleParameter(":TotalAmount", OracleDbType.Decimal,row["TotalAmount"],ParameterDirection.Input),
                            new OracleParameter(":AuditStatus", OracleDbType.Int32,row["AuditStatus"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };
                    // The staff salary row is written before its child rows because they all carry
                    // its StaffSalaryID.
                    result += tran.ExecuteNonQuery(strSql.ToString(), parameters);

                    #region 员工基本工资
                    // Tables[1] holds basic salary rows for all staff members. Setting RowFilter
                    // on its DefaultView narrows the view to the current staff member.
                    DataTable tableBasic = dsStaffSalary.Tables[1];
                    // For a staff row with StaffID 15 the filter reads " StaffId=15", so only rows
                    // with that StaffId are kept. A DBNull StaffID would leave the expression
                    // incomplete and make this assignment throw.
                    tableBasic.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    // ToTable copies the filtered rows into a new table, so the loop runs over a
                    // snapshot for this staff member. The filter stays set on the caller's
                    // DataView until the next staff row replaces it, and it is still set after the
                    // method returns.
                    DataTable tBasic = tableBasic.DefaultView.ToTable();
                    foreach (DataRow rowBasic in tBasic.Rows)
                    {
                        //员工基本工资表信息
                        strSql.Clear();
                        // Each basic salary row gets its own sequence key; no later insert refers
                        // to it.
                        strSql.Append(@"select SEQ_SSM_BSBasicSalaryID.nextval from dual");

                        // Convert.ToInt32 parses the returned text, and the key is bound as Int32,
                        // so the sequence must stay within that range.
                        int basicID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_BasicSalary");
                        strSql.Append(" (BasicSalaryID,StaffSalaryID,StaffID,JobsID,SalaryType,BeginDate,EndDate,BasicSalary,Subsidy,");
                        strSql.Append(" CheckedDays,AttendanceDays,AbsenceDays,FineAmount,TotalAmount,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:BasicSalaryID,:StaffSalaryID,:StaffID,:JobsID,:SalaryType,:BeginDate,:EndDate,:BasicSalary,:Subsidy,");
                        strSql.Append(" :CheckedDays,:AttendanceDays,:AbsenceDays,:FineAmount,:TotalAmount,:AccountID,:CreateUserID,:UpdateUserID)");

                        // SalaryType is stored one lower than the value in the input row, so 2
                        // becomes 1. Convert.ToInt32 throws if that column is DBNull; this is the
                        // only column here converted explicitly before binding.
                        parameters = new OracleParameter[] {
                            new OracleParameter(":BasicSalaryID", OracleDbType.Int32,basicID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowBasic["StaffID"],ParameterDirection.Input),
							new OracleParameter(":JobsID", OracleDbType.Int32,rowBasic["JobsID"],ParameterDirection.Input),
                            new OracleParameter(":SalaryType", OracleDbType.Int32,Convert.ToInt32(rowBasic["SalaryType"])-1,ParameterDirection.Input),
                            new OracleParameter(":BeginDate", OracleDbType.Date,rowBasic["BeginDate"],ParameterDirection.Input),
                            new OracleParameter(":EndDate", OracleDbType.Date,rowBasic["EndDate"],ParameterDirection.Input),
                            new OracleParameter(":BasicSalary", OracleDbType.Decimal,rowBasic["BasicSalary"],ParameterDirection.Input),
                            new OracleParameter(":Subsidy", OracleDbType.Decimal,rowBasic["Subsidy"],ParameterDirection.Input),
                            new OracleParameter(":CheckedDays", OracleDbType.Decimal,rowBasic["CheckedDays"],ParameterDirection.Input),
                            new OracleParameter(":AttendanceDays", OracleDbType.Decimal,rowBasic["AttendanceDays"],ParameterDirection.Input),
                            new OracleParameter(":AbsenceDays", OracleDbType.Decimal,rowBasic["AbsenceDays"],ParameterDirection.Input),
                            new OracleParameter(":FineAmount", OracleDbType.Decimal,rowBasic["FineAmount"],ParameterDirection.Input),
                            new OracleParameter(":TotalAmount", OracleDbType.Decimal,rowBasic["TotalAmount"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        // Basic salary rows reference only the staff salary row above, so their
                        // order among themselves does not matter.
                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                    }
                    #endregion

                    #region 员工计件信息
                    // Piece wage rows come from Tables[2] and are narrowed to the current StaffID
                    // in the same way as the basic salary rows.
                    DataTable tableWages = dsStaffSalary.Tables[2];
                    tableWages.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tWages = tableWages.DefaultView.ToTable();
                    // Each piece wage row carries kiln, kiln car and goods references and its own
                    // kiln times, all copied unchanged from the input row.
                    foreach (DataRow rowWages in tWages.Rows)
                    {
                        //计件表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_Wages_WagesID.nextval from dual");

                        // The sequence value becomes WagesID; no other insert uses it.
                        int wagesID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_Wages");
                        strSql.Append(" (WagesID,StaffSalaryID,StaffID,WagesJobs,PriceType,SalaryType,AccountDateFrom,AccountDateTo,BarCode,KilnID,");
                        strSql.Append(" KilnCarID,IntoKilnTime,OutKilnTime,GoodsId,GoodsLevelTypeID,Wages,Salary,Remarks,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:WagesID,:StaffSalaryID,:StaffID,:WagesJobs,:PriceType,:SalaryType,:AccountDateFrom,:AccountDateTo,:BarCode,:KilnID,");
                        strSql.Append(" :KilnCarID,:IntoKilnTime,:OutKilnTime,:GoodsId,:GoodsLevelTypeID,:Wages,:Salary,:Remarks,:AccountID,:CreateUserID,:UpdateUserID)");

                        // BarCode and Remarks are bound as NVarchar2 and the times as Date; the
                        // remaining columns are Int32 or Decimal as in the other sections.
                        parameters = new OracleParameter[] {
                            new OracleParameter(":WagesID", OracleDbType.Int32,wagesID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowWages["StaffID"],ParameterDirection.Input),
							new OracleParameter(":WagesJobs", OracleDbType.Int32,rowWages["WagesJobs"],ParameterDirection.Input),
                            new OracleParameter(":PriceType", OracleDbType.Int32,rowWages["PriceType"],ParameterDirection.Input),
                            new OracleParameter(":SalaryType", OracleDbType.Int32,rowWages["SalaryType"],ParameterDirection.Input),
                            new OracleParameter(":AccountDateFrom", OracleDbType.Date,rowWages["AccountDateFrom"],ParameterDirection.Input),
                            new OracleParameter(":AccountDateTo", OracleDbType.Date,rowWages["AccountDateTo"],ParameterDirection.Input),
                            new OracleParameter(":BarCode", OracleDbType.NVarchar2,rowWages["BarCode"],ParameterDirection.Input),
                            new OracleParameter(":KilnID", OracleDbType.Int32,rowWages["KilnID"],ParameterDirection.Input),
                            new OracleParameter(":KilnCarID", OracleDbType.Int32,rowWages["KilnCarID"],ParameterDirection.Input),
                            new OracleParameter(":IntoKilnTime", OracleDbType.Date,rowWages["IntoKilnTime"],ParameterDirection.Input),
                            new OracleParameter(":OutKilnTime", OracleDbType.Date,rowWages["OutKilnTime"],ParameterDirection.Input),
                            new OracleParameter(":GoodsId", OracleDbType.Int32,rowWages["GoodsId"],ParameterDirection.Input),
                            new OracleParameter(":GoodsLevelTypeID", OracleDbType.Int32,rowWages["GoodsLevelTypeID"],ParameterDirection.Input),
                            new OracleParameter(":Wages", OracleDbType.Decimal,rowWages["Wages"],ParameterDirection.Input),
                            new OracleParameter(":Salary", OracleDbType.Decimal,rowWages["Salary"],ParameterDirection.Input),
                            new OracleParameter(":Remarks", OracleDbType.NVarchar2,rowWages["Remarks"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                    }
                    #endregion

                    #region 员工次品信息
                    // Defect fine rows come from Tables[3] and are filtered to the current StaffID
                    // before being copied.
                    DataTable tableDefect = dsStaffSalary.Tables[3];
                    tableDefect.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tDefect = tableDefect.DefaultView.ToTable();
                    foreach (DataRow rowDefect in tDefect.Rows)
                    {
                        //次品表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_DefectFine_DefectID.nextval from dual");

                        // The fetched key is written to the DefectFineID column of
                        // TP_SSM_DefectFine.
                        int defectID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_DefectFine");
                        strSql.Append(" (DefectFineID,StaffSalaryID,StaffID,StaffStatus,JobsID,SalaryType,BeginDate,EndDate,BarCode,");
                        strSql.Append(" DefectFine,FineType,FineAmount,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:DefectFineID,:StaffSalaryID,:StaffID,:StaffStatus,:JobsID,:SalaryType,:BeginDate,:EndDate,:BarCode,");
                        strSql.Append(" :DefectFine,:FineType,:FineAmount,:AccountID,:CreateUserID,:UpdateUserID)");

                        // StaffStatus, JobsID, SalaryType and FineType are copied as integers from
                        // the input row. The dates, bar code and both amounts are copied
                        // unchanged.
                        parameters = new OracleParameter[] {
                            new OracleParameter(":DefectFineID", OracleDbType.Int32,defectID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowDefect["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":StaffStatus", OracleDbType.Int32,rowDefect["StaffStatus"],ParameterDirection.Input),
                            new OracleParameter(":JobsID", OracleDbType.Int32,rowDefect["JobsID"],ParameterDirection.Input),
                            new OracleParameter(":SalaryType", OracleDbType.Int32,rowDefect["SalaryType"],ParameterDirection.Input),
                            new OracleParameter(":BeginDate", OracleDbType.Date,rowDefect["BeginDate"],ParameterDirection.Input),
                            new OracleParameter(":EndDate", OracleDbType.Date,rowDefect["EndDate"],ParameterDirection.Input),
                            new OracleParameter(":BarCode", OracleDbType.NVarchar2,rowDefect["BarCode"],ParameterDirection.Input),
                            new OracleParameter(":DefectFine", OracleDbType.Decimal,rowDefect["DefectFine"],ParameterDirection.Input),
                            new OracleParameter(":FineType", OracleDbType.Int32,rowDefect["FineType"],ParameterDirection.Input),
                            new OracleParameter(":FineAmount", OracleDbType.Decimal,rowDefect["FineAmount"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                    }
                    #endregion

                    #region 员工核价信息
                    // Tables[4] rows are written to TP_SSM_ScrapFine. The filter and snapshot
                    // steps match the earlier sections.
                    DataTable tableScrap = dsStaffSalary.Tables[4];
                    tableScrap.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tScrap = tableScrap.DefaultView.ToTable();
                    foreach (DataRow rowScrap in tScrap.Rows)
                    {
                        //核价表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_ScrapFine_ScrapID.nextval from dual");

                        // The sequence value becomes ScrapFineID for this row only.
                        int scrapID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_ScrapFine");
                        strSql.Append(" (ScrapFineID,StaffSalaryID,StaffID,StaffStatus,JobsID,BeginDate,EndDate,BarCode,");
                        strSql.Append(" GoodsID,ScrapTime,ScrapFine,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:ScrapFineID,:StaffSalaryID,:StaffID,:StaffStatus,:JobsID,:BeginDate,:EndDate,:BarCode,");
                        strSql.Append(" :GoodsID,:ScrapTime,:ScrapFine,:AccountID,:CreateUserID,:UpdateUserID)");

                        // ScrapTime is bound as a Date and ScrapFine as a Decimal; both come from
                        // the input row.
                        parameters = new OracleParameter[] {
                            new OracleParameter(":ScrapFineID", OracleDbType.Int32,scrapID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowScrap["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":StaffStatus", OracleDbType.Int32,rowScrap["StaffStatus"],ParameterDirection.Input),
                            new OracleParameter(":JobsID", OracleDbType.Int32,rowScrap["JobsID"],ParameterDirection.Input),
                            new OracleParameter(":BeginDate", OracleDbType.Date,rowScrap["BeginDate"],ParameterDirection.Input),
                            new OracleParameter(":EndDate", OracleDbType.Date,rowScrap["EndDate"],ParameterDirection.Input),
                            new OracleParameter(":BarCode", OracleDbType.NVarchar2,rowScrap["BarCode"],ParameterDirection.Input),
                            new OracleParameter(":GoodsID", OracleDbType.Int32,rowScrap["GoodsID"],ParameterDirection.Input),
                            new OracleParameter(":ScrapTime", OracleDbType.Date,rowScrap["ScrapTime"],ParameterDirection.Input),
                            new OracleParameter(":ScrapFine", OracleDbType.Decimal,rowScrap["ScrapFine"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                    }
                    #endregion

                    #region 员工行政酧劳信息
                    // Administrative rows come from Tables[5]. Each one inserted here may own
                    // detail rows from Tables[6], which are inserted right after it so they can
                    // reference its new key.
                    DataTable tableAdmin = dsStaffSalary.Tables[5];
                    tableAdmin.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tAdmin = tableAdmin.DefaultView.ToTable();
                    foreach (DataRow rowAdmin in tAdmin.Rows)
                    {
                        //行政酧劳表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_Admin_ProgressID.nextval from dual");

                        // AdminID keeps this sequence value for the detail inserts below, which
                        // bind it instead of any AdminID value present in the input.
                        int AdminID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_Admin");
                        strSql.Append(" (AdminID,StaffSalaryID,StaffID,JobsID,SalaryType,BeginDate,EndDate,TATAdminID,");
                        strSql.Append(" AdministrationType,BaseAmount,IsEnd,RAPAmount,TotalAmount,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:AdminID,:StaffSalaryID,:StaffID,:JobsID,:SalaryType,:BeginDate,:EndDate,:TATAdminID,");
                        strSql.Append(" :AdministrationType,:BaseAmount,:IsEnd,:RAPAmount,:TotalAmount,:AccountID,:CreateUserID,:UpdateUserID)");

                        // TATAdminID is copied from the input row as is. The same row value is
                        // used again below to select this row's detail rows.
                        parameters = new OracleParameter[] {
                            new OracleParameter(":AdminID", OracleDbType.Int32,AdminID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowAdmin["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":JobsID", OracleDbType.Int32,rowAdmin["JobsID"],ParameterDirection.Input),
                            new OracleParameter(":SalaryType", OracleDbType.Int32,rowAdmin["SalaryType"],ParameterDirection.Input),
                            new OracleParameter(":BeginDate", OracleDbType.Date,rowAdmin["BeginDate"],ParameterDirection.Input),
                            new OracleParameter(":EndDate", OracleDbType.Date,rowAdmin["EndDate"],ParameterDirection.Input),
                            new OracleParameter(":TATAdminID", OracleDbType.Int32,rowAdmin["TATAdminID"],ParameterDirection.Input),
                            new OracleParameter(":AdministrationType", OracleDbType.Int32,rowAdmin["AdministrationType"],ParameterDirection.Input),
                            new OracleParameter(":BaseAmount", OracleDbType.Decimal,rowAdmin["BaseAmount"],ParameterDirection.Input),
                            new OracleParameter(":IsEnd", OracleDbType.Int32,rowAdmin["IsEnd"],ParameterDirection.Input),
                            new OracleParameter(":RAPAmount", OracleDbType.Decimal,rowAdmin["RAPAmount"],ParameterDirection.Input),
                            new OracleParameter(":TotalAmount", OracleDbType.Decimal,rowAdmin["TotalAmount"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        // The administrative row is written before its detail rows because they
                        // reference the new AdminID.
                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);

                        //行政酧劳奖惩表信息
                        DataTable tableAdminDetail = dsStaffSalary.Tables[6];
                        // Detail rows must match the current StaffId, and their AdminID, AccountID
                        // and StaffSalaryID must equal this admin row's TATAdminID, SalaryType and
                        // JobsId. For StaffID 15, TATAdminID 3, SalaryType 1 and JobsId 8 the
                        // filter reads StaffId=15 And AdminID=3 And AccountID=1 And
                        // StaffSalaryID=8, and a DBNull in any of those values breaks the
                        // expression.
                        tableAdminDetail.DefaultView.RowFilter = " StaffId=" + row["StaffID"] + " And AdminID=" + rowAdmin["TATAdminID"] + " And AccountID=" + rowAdmin["SalaryType"] + " And StaffSalaryID=" + rowAdmin["JobsId"];
                        DataTable tAdminDetail = tableAdminDetail.DefaultView.ToTable();
                        // Detail rows have no sequence call. Their AdminRAPID key is copied from
                        // the input, so any duplicate there reaches the table unchanged.
                        foreach (DataRow rowAdminDetail in tAdminDetail.Rows)
                        {
                            //相应计件的次数表信息
                            strSql.Clear();
                            strSql.Append(@"Insert into TP_SSM_AdminDetail");
                            strSql.Append(" (AdminRAPID,AdminID,StaffSalaryID,StaffID,AccountID,CreateUserID,UpdateUserID)");
                            strSql.Append(" values (:AdminRAPID,:AdminID,:StaffSalaryID,:StaffID,:AccountID,:CreateUserID,:UpdateUserID)");

                            // Only AdminRAPID and StaffID come from the detail row. AdminID and
                            // StaffSalaryID are the keys generated above, and the last three
                            // columns come from userInfo.
                            parameters = new OracleParameter[] {
                            new OracleParameter(":AdminRAPID", OracleDbType.Int32,rowAdminDetail["AdminRAPID"],ParameterDirection.Input),
                            new OracleParameter(":AdminID", OracleDbType.Int32,AdminID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowAdminDetail["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                            result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                        }
                    }
                    #endregion

                    #region 员工计件酧劳信息
                    // Progress rows from Tables[7] follow the same parent-then-detail pattern as
                    // the administrative section.
                    DataTable tableProgress = dsStaffSalary.Tables[7];
                    tableProgress.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tProgress = tableProgress.DefaultView.ToTable();
                    foreach (DataRow rowProgress in tProgress.Rows)
                    {
                        //计件酧劳表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_Progress_ProgressID.nextval from dual");

                        // ProgressID keeps the new key so the detail rows below can bind it.
                        int ProgressID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_Progress");
                        strSql.Append(" (ProgressID,StaffSalaryID,StaffID,JobsID,SalaryType,BeginDate,EndDate,TATProgressID,");
                        strSql.Append(" BaseAmount,IsEnd,RAPAmount,TotalAmount,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:ProgressID,:StaffSalaryID,:StaffID,:JobsID,:SalaryType,:BeginDate,:EndDate,:TATProgressID,");
                        strSql.Append(" :BaseAmount,:IsEnd,:RAPAmount,:TotalAmount,:AccountID,:CreateUserID,:UpdateUserID)");

                        parameters = new OracleParameter[] {
                            new OracleParameter(":ProgressID", OracleDbType.Int32,ProgressID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowProgress["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":JobsID", OracleDbType.Int32,rowProgress["JobsID"],ParameterDirection.Input),
                            new OracleParameter(":SalaryType", OracleDbType.Int32,rowProgress["SalaryType"],ParameterDirection.Input),
                            new OracleParameter(":BeginDate", OracleDbType.Date,rowProgress["BeginDate"],ParameterDirection.Input),
                            new OracleParameter(":EndDate", OracleDbType.Date,rowProgress["EndDate"],ParameterDirection.Input),
                            new OracleParameter(":TATProgressID", OracleDbType.Int32,rowProgress["TATProgressID"],ParameterDirection.Input),
                            new OracleParameter(":BaseAmount", OracleDbType.Decimal,rowProgress["BaseAmount"],ParameterDirection.Input),
                            new OracleParameter(":IsEnd", OracleDbType.Int32,rowProgress["IsEnd"],ParameterDirection.Input),
                            new OracleParameter(":RAPAmount", OracleDbType.Decimal,rowProgress["RAPAmount"],ParameterDirection.Input),
                            new OracleParameter(":TotalAmount", OracleDbType.Decimal,rowProgress["TotalAmount"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        // The progress row must exist before its detail rows, which reference
                        // ProgressID.
                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);

                        //计件酧劳奖惩表信息
                        DataTable tableProgressDetail = dsStaffSalary.Tables[8];
                        // Detail rows from Tables[8] must match the current StaffId, and their
                        // ProgressID and AccountID must equal this progress row's JobsID and
                        // SalaryType. For JobsID 8 and SalaryType 1 the filter reads StaffId=15
                        // And ProgressID=8 And AccountID=1; this filter has three conditions, one
                        // fewer than the administrative one.
                        tableProgressDetail.DefaultView.RowFilter = " StaffId=" + row["StaffID"] + " And ProgressID=" + rowProgress["JobsID"] + " And AccountID=" + rowProgress["SalaryType"];
                        DataTable tProgressDetail = tableProgressDetail.DefaultView.ToTable();
                        // ProgressRAPID is copied from the input row rather than drawn from a
                        // sequence. ProgressID and StaffSalaryID are the generated keys.
                        foreach (DataRow rowProgressDetail in tProgressDetail.Rows)
                        {                           

                            //相应计件的次数表信息
                            strSql.Clear();
                            strSql.Append(@"Insert into TP_SSM_ProgressDetail");
                            strSql.Append(" (ProgressRAPID,ProgressID,StaffSalaryID,StaffID,AccountID,CreateUserID,UpdateUserID)");
                            strSql.Append(" values (:ProgressRAPID,:ProgressID,:StaffSalaryID,:StaffID,:AccountID,:CreateUserID,:UpdateUserID)");

                            parameters = new OracleParameter[] {
                            new OracleParameter(":ProgressRAPID", OracleDbType.Int32,rowProgressDetail["ProgressRAPID"],ParameterDirection.Input),
                            new OracleParameter(":ProgressID", OracleDbType.Int32,ProgressID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowProgressDetail["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                            result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                        }
                    }
                    #endregion

                    #region 主管职级工资信息
                    // Manager salary rows come from Tables[9]. This is the last section, so all of
                    // a staff member's rows are written before the loop moves to the next staff
                    // row.
                    DataTable tableManager = dsStaffSalary.Tables[9];
                    tableManager.DefaultView.RowFilter = " StaffId=" + row["StaffID"];
                    DataTable tManager = tableManager.DefaultView.ToTable();
                    foreach (DataRow rowManager in tManager.Rows)
                    {
                        //主管职级工资表信息
                        strSql.Clear();
                        strSql.Append(@"select SEQ_SSM_M_ManagerSalaryID.nextval from dual");

                        // The key becomes ManagerSalaryID. Member and Salary are the only values
                        // taken from the row besides StaffID.
                        int ManagerSalaryID = Convert.ToInt32(tran.GetSqlResultToStr(strSql.ToString(), null));
                        strSql.Clear();
                        strSql.Append(@"Insert into TP_SSM_ManagerSalary");
                        strSql.Append(" (ManagerSalaryID,StaffSalaryID,StaffID,Member,Salary,AccountID,CreateUserID,UpdateUserID)");
                        strSql.Append(" values (:ManagerSalaryID,:StaffSalaryID,:StaffID,:Member,:Salary,:AccountID,:CreateUserID,:UpdateUserID)");

                        parameters = new OracleParameter[] {
                            new OracleParameter(":ManagerSalaryID", OracleDbType.Int32,ManagerSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffSalaryID", OracleDbType.Int32,staffSalaryID,ParameterDirection.Input),
                            new OracleParameter(":StaffID", OracleDbType.Int32,rowManager["StaffID"],ParameterDirection.Input),
                            new OracleParameter(":Member", OracleDbType.Int32,rowManager["Member"],ParameterDirection.Input),
                            new OracleParameter(":Salary", OracleDbType.Decimal,rowManager["Salary"],ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32,userInfo.UserID,ParameterDirection.Input),
                        };

                        result += tran.ExecuteNonQuery(strSql.ToString(), parameters);
                    }
                    #endregion
                }

                //提交
                tran.Commit();
                // Commit runs before Disconnect, so every insert above becomes permanent while the
                // connection is still open.
                tran.Disconnect();
            }
            catch (Exception ex)
            {
                // Rollback is attempted only while the connection is open. If Connect itself
                // failed, nothing is undone, but the exception is still rethrown.
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }

                // The caller receives the exception after the rollback, so no partial settlement
                // is kept and no count is returned.
                throw ex;
            }
            finally
            {
                // The finally block repeats the open-connection check, so on any exit that leaves
                // the connection open, uncommitted work is rolled back and the connection is
                // released.
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
            }

            // Reached only on success. The value is the total built up in result, not the number
            // of staff rows written.
            return result;
        }
        #endregion
    }
}
