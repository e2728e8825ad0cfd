/*
 * Saves edits to a salary settlement and records audits of staff salary rows in an Oracle
 * database. Each method runs its updates on one transaction object: it connects, issues
 * parameterised UPDATE statements, commits and disconnects, then returns the total rows affected.
 * On any exception it rolls back if the connection is still open and rethrows. Only DataTable rows
 * whose RowState is Modified are written, so the caller must pass a table whose changes have not
 * yet been accepted.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Oracle.DataAccess.Client;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    /// <summary>
    /// 资源人事数据访问接口
    /// </summary>
    public static partial class HRModuleDAL
    {
        #region 工资结算
        /// <summary>
        /// 保存工资结算数据
        /// </summary>
        public static int EditSalarySettlement(GetSalaryEntity salaryEntity, DataTable dtStaffSalary)
        {
            // Accumulates affected-row counts across every statement; e.g. the header update
            // hitting 1 row plus 3 modified staff rows hitting 1 each returns 4.
            int resultCount = 0;
            // Created before the try so the catch block can still reach it to roll back.
            IDBTransaction idbTransaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // Connecting inside the try means a failed connect also reaches the catch, where
                // the ConnState check skips the rollback.
                idbTransaction.Connect();
                StringBuilder strSql = new StringBuilder();
                strSql.Append(@"Update TP_SSM_SalarySettlement Set Remarks = :Remarks,AdjustmentAmount = :AdjustmentAmount,TotalAmount = :TotalAmount
                                Where SalarySettlementID = :SalarySettlementID");
                // Parameter names match the colon placeholders in the SQL above and are bound from
                // the settlement entity.
                OracleParameter[] oracleParams = new OracleParameter[] { new OracleParameter(":Remarks", OracleDbType.NVarchar2, salaryEntity.Remarks, ParameterDirection.Input),
                                                                         new OracleParameter(":AdjustmentAmount", OracleDbType.Decimal, salaryEntity.AdjustmentAmount, ParameterDirection.Input),
                                                                         new OracleParameter(":TotalAmount", OracleDbType.Decimal, salaryEntity.TotalAmount, ParameterDirection.Input),
                                                                         new OracleParameter(":SalarySettlementID", OracleDbType.Int32, salaryEntity.SalarySettlementID, ParameterDirection.Input)
                                                                        };
                // The header is updated first; a SalarySettlementID matching no row adds 0 and
                // does not stop the staff updates.
                resultCount += idbTransaction.ExecuteNonQuery(strSql.ToString(), oracleParams);
                // Clearing lets the same builder hold the staff statement instead of appending it
                // to the header text.
                strSql.Clear();
                strSql.Append(@"Update TP_SSM_StaffSalary Set AdjustmentAmount = :AdjustmentAmount,
                                TotalAmount = :TotalAmount,Remarks = :Remarks
                                Where StaffSalaryID = :StaffSalaryID");
                // An empty table, or one with no Modified rows, leaves only the header update in
                // the result.
                foreach (DataRow dataRow in dtStaffSalary.Rows)
                {
                    if (dataRow.RowState == DataRowState.Modified)
                    {
                        // A fresh parameter array is built per row because each row supplies its
                        // own values and key.
                        oracleParams = new OracleParameter[] { new OracleParameter(":AdjustmentAmount", OracleDbType.Decimal, dataRow["AdjustmentAmount"], ParameterDirection.Input),
                                                               new OracleParameter(":TotalAmount", OracleDbType.Decimal, dataRow["TotalAmount"], ParameterDirection.Input),
                                                               new OracleParameter(":Remarks", OracleDbType.NVarchar2, dataRow["Remarks"], ParameterDirection.Input),
                                                               new OracleParameter(":StaffSalaryID", OracleDbType.Int32, dataRow["StaffSalaryID"], ParameterDirection.Input)
                                                             };
                        resultCount += idbTransaction.ExecuteNonQuery(strSql.ToString(), oracleParams);
                    }
                }
                // Commit comes before Disconnect so all updates become visible together; an
                // exception before this point leaves none applied.
                idbTransaction.Commit();
                idbTransaction.Disconnect();
                return resultCount;
            }
            catch (Exception exception)
            {
                // If the connection never opened, nothing is rolled back and the exception is
                // simply rethrown.
                if (idbTransaction.ConnState == ConnectionState.Open)
                {
                    idbTransaction.Rollback();
                    idbTransaction.Disconnect();
                }
                throw exception;
            }
        }

        /// <summary>
        /// 审核工资结算数据
        /// </summary>
        public static int AuditSalarySettlement(DataTable dtStaffSalary, SUserInfo userInfo)
        {
            int resultCount = 0;
            IDBTransaction idbTransaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                idbTransaction.Connect();
                StringBuilder strSql = new StringBuilder();
                // AuditlDate is spelled as written because it must match the column name used by
                // the table.
                strSql.Append(@"Update TP_SSM_StaffSalary Set AuditStatus = :AuditStatus,
                                Auditor = :Auditor,AuditlDate = :AuditlDate
                                Where StaffSalaryID = :StaffSalaryID");
                foreach (DataRow dataRow in dtStaffSalary.Rows)
                {
                    // Rows that are Added, Deleted or Unchanged are not audited, even if their
                    // AuditStatus differs from the database.
                    if (dataRow.RowState == DataRowState.Modified)
                    {
                        // Only AuditStatus comes from the row. Auditor is always the calling user,
                        // and the date is the local time read separately for each row, so rows in
                        // one call can differ slightly.
                        OracleParameter[] oracleParams = new OracleParameter[] { new OracleParameter(":AuditStatus", OracleDbType.Int32, dataRow["AuditStatus"], ParameterDirection.Input),
                                                                                 new OracleParameter(":Auditor", OracleDbType.Int32, userInfo.UserID, ParameterDirection.Input),
                                                                                 new OracleParameter(":AuditlDate", OracleDbType.Date, DateTime.Now, ParameterDirection.Input),
                                                                                 new OracleParameter(":StaffSalaryID", OracleDbType.Int32, dataRow["StaffSalaryID"], ParameterDirection.Input)
                                                                                };
                        resultCount += idbTransaction.ExecuteNonQuery(strSql.ToString(), oracleParams);
                    }
                }
                // All audit updates commit as one unit, so a failure on any row undoes the earlier
                // rows too.
                idbTransaction.Commit();
                idbTransaction.Disconnect();
                return resultCount;
            }
            catch (Exception exception)
            {
                if (idbTransaction.ConnState == ConnectionState.Open)
                {
                    idbTransaction.Rollback();
                    idbTransaction.Disconnect();
                }
                throw exception;
            }
        }
        #endregion
    }
}
