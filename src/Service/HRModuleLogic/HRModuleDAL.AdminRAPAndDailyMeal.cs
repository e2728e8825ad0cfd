using System;
using System.Data;
using Oracle.DataAccess.Client;

using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {

        /// <summary>
        /// 保存员工奖惩信息
        /// </summary>
        /// <param name="pAdminRAPEntity">员工奖惩信息</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <param name="pStatus">新增、编辑</param>
        /// <returns>结果信息</returns>
        public static HRResultEntity SaveStaffAdminRAPInfo(HRAdminRAPEntity pAdminRAPEntity, SUserInfo sUserInfo, WCFConstant.FormMode pStatus)
        {
            // Add inserts a new reward/punishment record; every other mode, Dock included, takes
            // the edit path. The result holds the affected row count, 0 for a null entity, or a
            // negative code: -2 when the timestamp is stale, -1 when the record has already been
            // audited.
            HRResultEntity EResult = new HRResultEntity();
            // The transaction is created before the try so that catch and finally can reach it.
            // The connection is opened only after the null check.
            IDBTransaction DataTrans = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);

            try
            {
                if (pAdminRAPEntity == null)
                {
                    EResult.OperateStatus = (int)OperateStatus.Fail;

                    return EResult;
                }

                DataTrans.Connect();

                if (pStatus == WCFConstant.FormMode.Add) //新增员工奖惩信息
                {
                    #region
                    // The key is drawn from the sequence first so it can be returned to the
                    // caller. An Oracle sequence value is not given back on rollback, so a failed
                    // insert leaves a gap in RAPID.
                    var vSqlStr = "Select SEQ_HR_AdminRAP_RAPID.nextval from dual";
                    var vStaffRAPID = DataTrans.GetSqlResultToStr(vSqlStr, null);
                    vSqlStr = "Insert Into TP_HR_ADMINRAP " +
                              "(RAPID" +
                              ",STAFFID" +
                              ",RAPTYPE" +
                              ",REASON" +
                              ",RAPDATE" +
                              ",RAPAMOUNT" +
                              ",ADMINISTRATIONTYPE" +
                              ",REMARKS" +
                              ",AUDITSTATUS" +
                              ",ACCOUNTID" +
                              ",CREATEUSERID" +
                              ",UPDATEUSERID" +
                              ") Values " +
                              "(:RAPID" +
                              ",:pSTAFFID" +
                              ",:pRAPTYPE" +
                              ",:pREASON" +
                              ",:pRAPDATE" +
                              ",:pRAPAMOUNT" +
                              ",:pADMINISTRATIONTYPE" +
                              ",:pREMARKS" +
                              ",:pAUDITSTATUS" +
                              ",:pACCOUNTID" +
                              ",:pCREATEUSERID" +
                              ",:pUPDATEUSERID)";

                    // The parameters are listed in placeholder order, which matters if the command
                    // binds by position.
                    var parameters = new OracleParameter[]
						                        {
						                            new OracleParameter(":RAPID", OracleDbType.Int32, Convert.ToInt32(vStaffRAPID), ParameterDirection.Input),
						                            new OracleParameter(":pSTAFFID", OracleDbType.Int32, pAdminRAPEntity.StaffID, ParameterDirection.Input),
						                            new OracleParameter(":pRAPTYPE", OracleDbType.Double, pAdminRAPEntity.RAPType, ParameterDirection.Input),
						                            new OracleParameter(":pREASON", OracleDbType.Varchar2, pAdminRAPEntity.Reason, ParameterDirection.Input),
						                            new OracleParameter(":pRAPDATE", OracleDbType.Date, pAdminRAPEntity.RAPDate, ParameterDirection.Input),
						                            new OracleParameter(":pRAPAMOUNT", OracleDbType.Double, pAdminRAPEntity.RAPAmount, ParameterDirection.Input),
						                            new OracleParameter(":pADMINISTRATIONTYPE", OracleDbType.Int32, pAdminRAPEntity.AdministrationType, ParameterDirection.Input),
						                            new OracleParameter(":pREMARKS", OracleDbType.Varchar2, pAdminRAPEntity.Remarks, ParameterDirection.Input),
						                            new OracleParameter(":pAUDITSTATUS", OracleDbType.Int32, 0, ParameterDirection.Input),
						                            new OracleParameter(":pACCOUNTID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
						                            new OracleParameter(":pCREATEUSERID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
						                            new OracleParameter(":pUPDATEUSERID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input)
						                        };

                    // A single-row insert gives 1 here, which keeps success apart from the
                    // negative codes.
                    EResult.OperateStatus = DataTrans.ExecuteNonQuery(vSqlStr, parameters);

                    // HRStaffID carries the new RAPID here, not a staff ID.
                    EResult.HRStaffID = Convert.ToInt32(vStaffRAPID);
                    #endregion
                }
                else //编辑员工奖惩信息
                {
                    #region
                    // Optimistic concurrency check. max() always returns one row, and its value is
                    // NULL unless a row has both this RAPID and the OPTimeStamp the caller read.
                    // An empty result therefore means the record changed or disappeared since it
                    // was loaded.
                    var vSqlStr = "Select max(AuditStatus) From TP_HR_AdminRAP Where RAPID = :pRAPID And OPTimeStamp = :pOPTimeStamp";

                    var parameter =
                        new IDataParameter[]{
                                          new OracleParameter(":pRAPID",  OracleDbType.Int32, pAdminRAPEntity.RAPID, ParameterDirection.Input),
                                          new OracleParameter(":pOPTimeStamp",  OracleDbType.TimeStamp, pAdminRAPEntity.OPTimeStamp, ParameterDirection.Input)
                                      };
                    var vIsUpdate = DataTrans.GetSqlResultToStr(vSqlStr, parameter);

                    if (string.IsNullOrEmpty(vIsUpdate))
                    {
                        // Nothing has been written yet. The rollback only ends the transaction
                        // before -2 is returned.
                        DataTrans.Rollback();
                        DataTrans.Disconnect();
                        EResult.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;

                        return EResult;
                    }

                    // Only AuditStatus 0, the value the insert sets, may be edited. An approved
                    // (1) or rejected (2) record returns -1.
                    if (!"0".Equals(vIsUpdate))
                    {
                        DataTrans.Rollback();
                        DataTrans.Disconnect();
                        EResult.OperateStatus = -1;

                        return EResult;
                    }

                    // The update also matches STAFFID and the caller's AccountID. If either
                    // differs, no row changes, OperateStatus comes back 0, and the commit still
                    // runs.
                    vSqlStr = "Update TP_HR_AdminRAP Set " +
                              "RAPTYPE = :pRAPTYPE" +
                              ",REASON = :pREASON" +
                              ",RAPDATE = :pRAPDATE" +
                              ",RAPAMOUNT = :pRAPAMOUNT" +
                              ",ADMINISTRATIONTYPE = :pADMINISTRATIONTYPE" +
                              ",REMARKS = :pREMARKS" +
                              ",UPDATEUSERID = :pUPDATEUSERID" +
                              " Where RAPID = :pRAPID And STAFFID = :pSTAFFID And AccountID = :pAccountID";

                    parameter =
                        new IDataParameter[]{
                                          new OracleParameter(":pRAPTYPE",  OracleDbType.Double, pAdminRAPEntity.RAPType, ParameterDirection.Input),
                                          new OracleParameter(":pREASON", OracleDbType.Varchar2, pAdminRAPEntity.Reason, ParameterDirection.Input),
                                          new OracleParameter(":pRAPDATE",  OracleDbType.Date, pAdminRAPEntity.RAPDate, ParameterDirection.Input),
                                          new OracleParameter(":pRAPAMOUNT",  OracleDbType.Double, pAdminRAPEntity.RAPAmount, ParameterDirection.Input),
                                          new OracleParameter(":pADMINISTRATIONTYPE",  OracleDbType.Int32, pAdminRAPEntity.AdministrationType, ParameterDirection.Input),
                                          new OracleParameter(":pREMARKS",  OracleDbType.Varchar2, pAdminRAPEntity.Remarks, ParameterDirection.Input),
                                          new OracleParameter(":pUPDATEUSERID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                          new OracleParameter(":pRAPID",  OracleDbType.Int32, pAdminRAPEntity.RAPID, ParameterDirection.Input),
                                          new OracleParameter(":pSTAFFID",  OracleDbType.Int32, pAdminRAPEntity.StaffID, ParameterDirection.Input),
                                          new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input)
                                      };

                    EResult.OperateStatus = DataTrans.ExecuteNonQuery(vSqlStr, parameter);

                    EResult.HRStaffID = pAdminRAPEntity.RAPID;
                    #endregion
                }


                // Commit only after the checks and the write have succeeded. The finally block
                // then finds the connection already handled.
                DataTrans.Commit();
                DataTrans.Disconnect();

                return EResult;
            }
            catch (Exception e)
            {
                // Rollback is attempted only while the connection is open; an exception before
                // Connect leaves nothing to undo.
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }

                throw e;
            }
            finally
            {
                // This runs after every return. Paths that have already called Disconnect are
                // skipped by the state check, so a committed transaction is not rolled back here,
                // provided Disconnect closes the connection.
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }
            }
        }

        /// <summary>
        /// 保存员工奖惩审核信息
        /// </summary>
        /// <param name="pAdminRAPEntity">奖惩管理信息</param>
        /// <param name="pState">批准、反批准</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>结果信息</returns>
        public static HRResultEntity SaveStaffAdminRAPApprovalInfo(HRAdminRAPEntity pAdminRAPEntity, Boolean pState, SUserInfo sUserInfo)
        {
            // Approval (pState true) sets AuditStatus 1 and rejection sets 2. The same
            // stale-timestamp (-2) and already-audited (-1) checks as editing apply, so a record
            // can be audited only once.
            HRResultEntity EResult = new HRResultEntity();
            IDBTransaction DataTrans = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);

            try
            {
                if (pAdminRAPEntity == null)
                {
                    EResult.OperateStatus = (int)OperateStatus.Fail;

                    return EResult;
                }

                DataTrans.Connect();

                #region


                // The same concurrency check as the edit path: an empty max() means the timestamp
                // no longer matches.
                var vSqlStr = "Select max(AuditStatus) From TP_HR_AdminRAP Where RAPID = :pRAPID And OPTimeStamp = :pOPTimeStamp";

                var parameter =
                    new IDataParameter[]{
                                          new OracleParameter(":pRAPID",  OracleDbType.Int32, pAdminRAPEntity.RAPID, ParameterDirection.Input),
                                          new OracleParameter(":pOPTimeStamp",  OracleDbType.TimeStamp, pAdminRAPEntity.OPTimeStamp, ParameterDirection.Input)
                                      };
                var vIsUpdate = DataTrans.GetSqlResultToStr(vSqlStr, parameter);

                if (string.IsNullOrEmpty(vIsUpdate))
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                    EResult.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;

                    return EResult;
                }

                if (!"0".Equals(vIsUpdate))
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                    EResult.OperateStatus = -1;

                    return EResult;
                }

                #endregion

                // Either 1 or 2 blocks any later edit or audit, since both require 0.
                var vAuditStatus = 2;

                if (pState)
                {
                    vAuditStatus = 1;
                }

                // AUDITDATE comes from the database clock, while ACCOUNTDATE comes from
                // FUN_CMN_GetAccountDate for the caller's account. The account ID is bound twice,
                // as :pAccountID1 and :pAccountID, so that each placeholder has its own entry.
                vSqlStr = "Update TP_HR_AdminRAP Set " +
                          "AUDITSTATUS = :pAUDITSTATUS" +
                          ",AUDITOR = :pAUDITOR" +
                          ",AUDITDATE = sysdate" +
                          ",ACCOUNTDATE = FUN_CMN_GetAccountDate(:pAccountID1)" +
                          ",UPDATEUSERID = :pUPDATEUSERID" +
                          " Where RAPID = :pRAPID And AccountID = :pAccountID";

                parameter =
                    new IDataParameter[]{
                                          new OracleParameter(":pAUDITSTATUS",  OracleDbType.Int32, vAuditStatus, ParameterDirection.Input),
                                          new OracleParameter(":pAUDITOR",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                          new OracleParameter(":pAccountID1",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                                          new OracleParameter(":pUPDATEUSERID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                          new OracleParameter(":pRAPID",  OracleDbType.Int32, pAdminRAPEntity.RAPID, ParameterDirection.Input),
                                          new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input)
                                      };

                // The Where clause limits the update to the caller's AccountID, so a record of
                // another account updates 0 rows and still commits.
                EResult.OperateStatus = DataTrans.ExecuteNonQuery(vSqlStr, parameter);

                EResult.HRStaffID = pAdminRAPEntity.RAPID;

                DataTrans.Commit();
                DataTrans.Disconnect();

                return EResult;
            }
            catch (Exception e)
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }

                throw e;
            }
            finally
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }
            }
        }

        /// <summary>
        /// 设置员工奖惩单据标记
        /// </summary>
        /// <param name="pRAPID">作废奖惩ID</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>结果信息</returns>
        public static HRResultEntity SetStaffAdminRAPValueFlag(Int32 pRAPID, SUserInfo sUserInfo)
        {
            // Voids a record by setting ValueFlag to 0. Returns -5 when the check finds nothing,
            // -6 when the record is settled, and otherwise the affected row count.
            HRResultEntity EResult = new HRResultEntity();
            IDBTransaction DataTrans = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);

            try
            {
                DataTrans.Connect();

                #region
                // max() comes back empty if the record is missing, has been audited (AuditStatus
                // not 0) or is already void (ValueFlag not 1). It is also empty when the matching
                // row's SettlementFlag is NULL, which likewise returns -5.
                var vSqlStr = "Select max(SettlementFlag) From TP_HR_AdminRAP Where RAPID = :pRAPID And AuditStatus = 0 And ValueFlag = 1";
                var parameterFlag =
                    new IDataParameter[]{
                                          new OracleParameter(":pRAPID",  OracleDbType.Int32, pRAPID, ParameterDirection.Input)
                                      };
                String settlementFlag = DataTrans.GetSqlResultToStr(vSqlStr, parameterFlag);


                if (!string.IsNullOrEmpty(settlementFlag))
                {
                    // The query result is a string, so Settled is compared through its integer
                    // text.
                    if (((int)SettlementFlag.Settled).ToString().Equals(settlementFlag))
                    {
                        DataTrans.Rollback();
                        DataTrans.Disconnect();
                        EResult.OperateStatus = -6;

                        return EResult;
                    }


                    // The check above does not filter on AccountID but this update does. A RAPID
                    // from another account passes the check, then updates 0 rows and commits.
                    vSqlStr = "Update TP_HR_AdminRAP Set " +
                              "ValueFlag = 0" +
                              ",UpdateUserID = :pUpdateUserID" +
                              " Where RAPID = :pRAPID And AccountID = :pAccountID";

                    var parameter =
                        new IDataParameter[]{
                                              new OracleParameter(":pUpdateUserID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                              new OracleParameter(":pRAPID",  OracleDbType.Int32, pRAPID, ParameterDirection.Input),
                                              new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input)
                                          };

                    EResult.OperateStatus = DataTrans.ExecuteNonQuery(vSqlStr, parameter);

                    DataTrans.Commit();
                    DataTrans.Disconnect();
                }
                else
                {
                    // -5 covers every empty result from the check above.
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                    EResult.OperateStatus = -5;

                    return EResult;
                }

                #endregion

                return EResult;
            }

            catch (Exception e)
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }

                throw e;
            }
            finally
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }
            }
        }

        /// <summary>
        /// 保存员工伙食
        /// </summary>
        /// <param name="pStaff">员工伙食信息</param>
        /// <param name="pStatus">新增、编辑、逐餐扣除</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>结果信息</returns>
        public static HRResultEntity SaveStaffDailyMealInfo(DataTable pStaff, WCFConstant.FormMode pStatus, SUserInfo sUserInfo)
        {
            // All rows are saved in one transaction, so any exception undoes the whole batch. Rows
            // without a StaffID are skipped and listed in OperateLogInfo instead of failing the
            // call.
            HRResultEntity EResult = new HRResultEntity();
            IDBTransaction DataTrans = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);

            try
            {
                // A null or empty table returns Fail (0) before any connection is opened.
                if (pStaff == null || pStaff.Rows.Count <= 0)
                {
                    EResult.OperateStatus = (int)OperateStatus.Fail;

                    return EResult;
                }

                DataTrans.Connect();
                foreach (DataRow dr in pStaff.Rows)
                {
                    #region
                    // A DBNull StaffID turns into an empty string, so unresolved staff codes are
                    // reported and skipped while the rest of the batch is still saved.
                    if (string.IsNullOrEmpty(dr["StaffID"].ToString()))
                    {
                        EResult.OperateLogInfo += "员工编号：" + dr["StaffCode"] + " 不存在，不能被添加！" + Environment.NewLine;
                    }
                    else
                    {
                        // A missing or invalid MealDate makes Convert throw, which rolls back
                        // every row already written in this call.
                        var vStaffID = System.Convert.ToInt32(dr["StaffID"]);
                        var vMealDate = System.Convert.ToDateTime(dr["MealDate"]);
                        // Blank flags are stored as "0", because Oracle would store an empty
                        // string as NULL.
                        var orderBreakfast = string.IsNullOrEmpty(dr["OrderBreakfast"].ToString()) ? "0" : dr["OrderBreakfast"].ToString();
                        var orderLunch = string.IsNullOrEmpty(dr["OrderLunch"].ToString()) ? "0" : dr["OrderLunch"].ToString();
                        var orderDinner = string.IsNullOrEmpty(dr["OrderDinner"].ToString()) ? "0" : dr["OrderDinner"].ToString();
                        var mealBreakfast = string.IsNullOrEmpty(dr["MealBreakfast"].ToString()) ? "0" : dr["MealBreakfast"].ToString();
                        var mealLunch = string.IsNullOrEmpty(dr["MealLunch"].ToString()) ? "0" : dr["MealLunch"].ToString();
                        var mealDinner = string.IsNullOrEmpty(dr["MealDinner"].ToString()) ? "0" : dr["MealDinner"].ToString();
                        var remarks = dr["Remarks"].ToString();

                        // Dock clears the order flags and remarks. These values reach the table
                        // only when a new row is inserted, because the update used for Dock on an
                        // existing row writes the meal columns only.
                        if (pStatus == WCFConstant.FormMode.Dock)
                        {
                            orderBreakfast = "0";
                            orderLunch = "0";
                            orderDinner = "0";
                            remarks = string.Empty;
                        }


                        // One row per staff and date. max() returns one row whose value is empty
                        // when none exists. The check ignores AccountID, so a row under another
                        // account counts as existing, and the later update, which does filter on
                        // AccountID, then changes nothing.
                        var vSqlStr = "Select max(StaffID) From TP_HR_StaffDailyMeal  Where StaffID = :pStaffID And MealDate = :pMealDate";

                        var parameterMeal =
                            new IDataParameter[]{
                                              new OracleParameter(":pStaffID",  OracleDbType.Int32, vStaffID, ParameterDirection.Input),
                                              new OracleParameter(":pMealDate",  OracleDbType.Date, vMealDate, ParameterDirection.Input)
                                          };

                        var vStaffMeal = DataTrans.GetSqlResultToStr(vSqlStr, parameterMeal);

                        if (string.IsNullOrEmpty(vStaffMeal))
                        {
                            vSqlStr = "Insert into TP_HR_StaffDailyMeal Value (StaffID,MealDate,OrderBreakfast,OrderLunch,OrderDinner,MealBreakfast,MealLunch,MealDinner,Remarks,AccountID,CreateUserID,UpdateUserID) " +
                                      "VALUES ( " +
                                      " :pStaffID " +
                                      ",:pMealDate " +
                                      ",:pOrderBreakfast " +
                                      ",:pOrderLunch " +
                                      ",:pOrderDinner " +
                                      ",:pMealBreakfast " +
                                      ",:pMealLunch " +
                                      ",:pMealDinner " +
                                      ",:pRemarks " +
                                      ",:pAccountID " +
                                      ",:pCreateUserID " +
                                      ",:pUpdateUserID )";

                            var parameter =
                                new IDataParameter[]{
                                                  new OracleParameter(":pStaffID",  OracleDbType.Int32, vStaffID, ParameterDirection.Input),
                                                  new OracleParameter(":pMealDate",  OracleDbType.Date, vMealDate, ParameterDirection.Input),
                                                  new OracleParameter(":pOrderBreakfast",  OracleDbType.Varchar2, orderBreakfast, ParameterDirection.Input),
                                                  new OracleParameter(":pOrderLunch",  OracleDbType.Varchar2, orderLunch, ParameterDirection.Input),
                                                  new OracleParameter(":pOrderDinner",  OracleDbType.Varchar2, orderDinner, ParameterDirection.Input),
                                                  new OracleParameter(":pMealBreakfast",  OracleDbType.Varchar2, mealBreakfast, ParameterDirection.Input),
                                                  new OracleParameter(":pMealLunch",  OracleDbType.Varchar2, mealLunch, ParameterDirection.Input),
                                                  new OracleParameter(":pMealDinner",  OracleDbType.Varchar2, mealDinner, ParameterDirection.Input),
                                                  new OracleParameter(":pRemarks",  OracleDbType.Varchar2, remarks, ParameterDirection.Input),
                                                  new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                                                  new OracleParameter(":pCreateUserID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                                  new OracleParameter(":pUpdateUserID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input)

                                              };

                            // OperateStatus accumulates the row count across the batch. For
                            // example, 3 input rows with one skipped gives 2.
                            EResult.OperateStatus = EResult.OperateStatus + DataTrans.ExecuteNonQuery(vSqlStr, parameter);

                        }
                        else
                        {
                            // Only Edit overwrites orders, meals and remarks. Any other mode (Add
                            // or Dock) on an existing row updates the meal columns only.
                            if (pStatus == WCFConstant.FormMode.Edit)
                            {
                                vSqlStr = "Update TP_HR_StaffDailyMeal Set " +
                                          "OrderBreakfast = :pOrderBreakfast" +
                                          ",OrderLunch = :pOrderLunch" +
                                          ",OrderDinner = :pOrderDinner" +
                                          ",MealBreakfast = :pMealBreakfast" +
                                          ",MealLunch = :pMealLunch" +
                                          ",MealDinner = :pMealDinner" +
                                          ",Remarks = :pRemarks" +
                                          ",UpdateUserID = :pUpdateUserID" +
                                          " Where StaffID = :pStaffID And MealDate = :pMealDate And AccountID = :pAccountID";

                                var parameter =
                                    new IDataParameter[]{
                                                      new OracleParameter(":pOrderBreakfast",  OracleDbType.Varchar2, orderBreakfast, ParameterDirection.Input),
                                                      new OracleParameter(":pOrderLunch",  OracleDbType.Varchar2, orderLunch, ParameterDirection.Input),
                                                      new OracleParameter(":pOrderDinner",  OracleDbType.Varchar2, orderDinner, ParameterDirection.Input),
                                                      new OracleParameter(":pMealBreakfast",  OracleDbType.Varchar2, mealBreakfast, ParameterDirection.Input),
                                                      new OracleParameter(":pMealLunch",  OracleDbType.Varchar2, mealLunch, ParameterDirection.Input),
                                                      new OracleParameter(":pMealDinner",  OracleDbType.Varchar2, mealDinner, ParameterDirection.Input),
                                                      new OracleParameter(":pRemarks",  OracleDbType.Varchar2, remarks, ParameterDirection.Input),
                                                      new OracleParameter(":pUpdateUserID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                                      new OracleParameter(":pStaffID",  OracleDbType.Int32, vStaffID, ParameterDirection.Input),
                                                      new OracleParameter(":pMealDate",  OracleDbType.Date, vMealDate, ParameterDirection.Input),
                                                      new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input)

                                                  };

                                EResult.OperateStatus = EResult.OperateStatus + DataTrans.ExecuteNonQuery(vSqlStr, parameter);
                            }
                            else
                            {
                                vSqlStr = "Update TP_HR_StaffDailyMeal Set " +
                                          "MealBreakfast = :pMealBreakfast" +
                                          ",MealLunch = :pMealLunch" +
                                          ",MealDinner = :pMealDinner" +
                                          ",UpdateUserID = :pUpdateUserID" +
                                          " Where StaffID = :pStaffID And MealDate = :pMealDate And AccountID = :pAccountID";

                                var parameter =
                                    new IDataParameter[]{
                                                      new OracleParameter(":pMealBreakfast",  OracleDbType.Varchar2, mealBreakfast, ParameterDirection.Input),
                                                      new OracleParameter(":pMealLunch",  OracleDbType.Varchar2, mealLunch, ParameterDirection.Input),
                                                      new OracleParameter(":pMealDinner",  OracleDbType.Varchar2, mealDinner, ParameterDirection.Input),
                                                      new OracleParameter(":pUpdateUserID",  OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                                                      new OracleParameter(":pStaffID",  OracleDbType.Int32, vStaffID, ParameterDirection.Input),
                                                      new OracleParameter(":pMealDate",  OracleDbType.Date, vMealDate, ParameterDirection.Input),
                                                      new OracleParameter(":pAccountID",  OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input)

                                                  };

                                EResult.OperateStatus = EResult.OperateStatus + DataTrans.ExecuteNonQuery(vSqlStr, parameter);
                            }
                        }
                    }
                    #endregion
                }


                // The single commit after the loop makes the batch all-or-nothing for exceptions.
                DataTrans.Commit();
                DataTrans.Disconnect();

                return EResult;
            }
            catch (Exception e)
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }

                throw e;
            }
            finally
            {
                if (DataTrans.ConnState == ConnectionState.Open)
                {
                    DataTrans.Rollback();
                    DataTrans.Disconnect();
                }
            }
        }
    }
}
