/*
 * Saves a staff member's job or status change record and applies approval results, running each
 * call in a single Oracle transaction. SaveTargetJobInfo checks that the staff belongs to the
 * caller's account. It then inserts a new TP_HR_StaffRecord row or updates an existing one under a
 * timestamp check, and copies the probation end date onto the staff row. When the record's
 * ApprovalStatus is 3, it also applies the target job and status at once.
 * SaveHRStaffJobsApprovalInfo checks the timestamps of both the staff row and the record row,
 * hands the record update to UpdateHRApprovalInfo on the same transaction, and applies the same
 * staff changes when pState is true. Early exits commit, disconnect and return a negative
 * OperateStatus, while the finally blocks roll back whatever is left open.
 */
using System;
using System.Data;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Oracle.DataAccess.Client;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Brisalin.LANLEVO.PRD.Service.DataModels;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {
         /// <summary>
        /// 保存目标岗位申请
        /// </summary>
        /// <param name="staffRecordEntity"></param>
        /// <param name="sUserInfo"></param>
        /// <param name="editStatus"></param>
        /// <returns></returns> 
        public static HRResultEntity SaveTargetJobInfo(StaffRecordEntity staffRecordEntity, SUserInfo sUserInfo,  WCFConstant.FormMode editStatus)
        {
            // OperateStatus ends up either as a negative code from an early exit or as a sum of
            // affected-row counts from the writes below.
            HRResultEntity hrResultEntity = new HRResultEntity();

            // All statements in this method share this one transaction. Each normal return commits
            // and disconnects first; otherwise the finally block rolls the work back.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();
                // Both AccountID and StaffID must match, so a StaffID that belongs to another
                // account finds no row and is treated as missing.
                string query = "SELECT StaffID FROM TP_HR_Staff WHERE AccountID = :AccountID AND StaffID = :staffID";
                OracleParameter[] parameters = new OracleParameter[] { 
                    new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                    new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input)
                };
                DataTable dtHR = tran.GetSqlResultToDt(query, parameters);
                // Nothing has been written yet, so this commit only closes the transaction
                // cleanly. The -3 tells the caller the staff was not found under this account.
                if (dtHR == null || dtHR.Rows.Count <= 0)
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = -3;
                    return hrResultEntity;
                }
                // Add inserts and Edit updates. Any other FormMode value skips both branches but
                // still runs the staff probation-date update further down.
                if (editStatus == WCFConstant.FormMode.Add)
                {
                    // Counts this staff's records with ValueFlag = 1 and ApprovalStatus 0 or 1. A
                    // new record is only allowed when no such record exists.
                    query = "SELECT Count(*) FROM TP_HR_StaffRecord " +
                            " WHERE AccountID = :AccountID and ApprovalStatus in(0,1) AND StaffID = :staffID And ValueFlag = 1";
                    parameters = new OracleParameter[] { 
                    new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                    new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input)
                };
                    string recordCount = tran.GetSqlResultToStr(query, parameters);
                    // The count is compared as text, so any result other than the string "0" stops
                    // the insert with -1. For example, "2" returns -1 without writing anything.
                    if (recordCount != "0")
                    {
                        tran.Commit();
                        tran.Disconnect();
                        hrResultEntity.OperateStatus = -1;
                        return hrResultEntity;
                    }

                    // The sequence value is read before the insert so the same id can go into
                    // StaffRecordID and also be returned in HRStaffRecordID.
                    string newId = tran.GetSqlResultToStr("Select SEQ_HR_STAFFRECORD_ID.nextval from dual", null);
                    // Approver is taken from the current user rather than the entity. ApprovalDate
                    // comes from FUN_CMN_GetAccountDate for the account, and CreateTime and
                    // UpdateTime come from the database sysdate.
                    query = "INSERT INTO TP_HR_StaffRecord (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,ExProbationEndDate,ApprovalStatus,Approver,ApprovalDate,OriginalOrganizationID,OriginalStaffStatus,OriginalJobs,TargetOrganizationID,TargetStaffStatus,TargetJobs,Applicant,Reason,Suggestion,Remarks,AccountID,CreateTime,UpdateTime,UpdateUserID,CreateUserID) " +
                            "VALUES (:StaffRecordID,:staffID,:staffCode,:recordDate,:recordType,:exProbationEndDate,:approvalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:originalOrganizationID,:originalStaffStatus,:originalJobs,:targetOrganizationID,:targetStaffStatus,:targetJobs,:applicant,:reason,:suggestion,:remarks,:AccountID,sysdate,sysdate,:UpdateUserID,:CreateUserID)";
                    parameters = new OracleParameter[]{
                    new OracleParameter(":StaffRecordID",  OracleDbType.Int32,Convert.ToInt32(newId),ParameterDirection.Input),
                    new OracleParameter(":staffID",  OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter(":staffCode",  OracleDbType.Varchar2,staffRecordEntity.StaffCode,ParameterDirection.Input),
                    new OracleParameter(":recordDate",  OracleDbType.Date,staffRecordEntity.RecordDate,ParameterDirection.Input),
                    new OracleParameter(":recordType",  OracleDbType.Int32,staffRecordEntity.RecordType,ParameterDirection.Input),
                    new OracleParameter(":exProbationEndDate",  OracleDbType.Date,staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                    new OracleParameter(":approvalStatus",  OracleDbType.Int32,staffRecordEntity.ApprovalStatus,ParameterDirection.Input),
                    new OracleParameter(":Approver",  OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter(":originalOrganizationID",  OracleDbType.Int32,staffRecordEntity.OriginalOrganizationID,ParameterDirection.Input),
                    new OracleParameter(":originalStaffStatus",  OracleDbType.Int32,staffRecordEntity.OriginalStaffStatus,ParameterDirection.Input),
                    new OracleParameter(":originalJobs",  OracleDbType.Int32,staffRecordEntity.OriginalJobs,ParameterDirection.Input),
                    new OracleParameter(":targetOrganizationID",  OracleDbType.Int32,staffRecordEntity.TargetOrganizationID,ParameterDirection.Input),
                    new OracleParameter(":targetStaffStatus",  OracleDbType.Int32,staffRecordEntity.TargetStaffStatus,ParameterDirection.Input),
                    new OracleParameter(":targetJobs",  OracleDbType.Int32,staffRecordEntity.TargetJobs,ParameterDirection.Input),
                    new OracleParameter(":applicant",  OracleDbType.Int32,staffRecordEntity.Applicant,ParameterDirection.Input),
                    new OracleParameter(":reason",  OracleDbType.Varchar2,staffRecordEntity.Reason,ParameterDirection.Input),
                    new OracleParameter(":suggestion",  OracleDbType.Varchar2,staffRecordEntity.Suggestion,ParameterDirection.Input),
                    new OracleParameter(":remarks",  OracleDbType.Varchar2,staffRecordEntity.Remarks,ParameterDirection.Input),
                    new OracleParameter(":AccountID",  OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":UpdateUserID",  OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter(":CreateUserID",  OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)};
                    // OperateStatus takes the insert's affected-row count, which is 1 when the row
                    // is written.
                    hrResultEntity.OperateStatus = tran.ExecuteNonQuery(query, parameters);
                    hrResultEntity.HRStaffRecordID = Convert.ToInt32(newId);
                }
                else if (editStatus == WCFConstant.FormMode.Edit)
                {
                    // Optimistic concurrency check: the record must still carry the OPTimeStamp
                    // the client loaded. If another save has changed the row since then, the count
                    // is 0.
                    query = "SELECT Count(*) FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :OPTimeStamp";
                    parameters = new OracleParameter[]{
                    new OracleParameter(":staffRecordID",  OracleDbType.Int32,staffRecordEntity.StaffRecordID,ParameterDirection.Input),
                    new OracleParameter(":OPTimeStamp",  OracleDbType.TimeStamp,staffRecordEntity.OPTimeStamp,ParameterDirection.Input)};
                    string recordCount = tran.GetSqlResultToStr(query, parameters);
                    // A stale timestamp returns OPTimeStampNotMatch before any update, so the
                    // other user's changes are not overwritten.
                    if ("0".Equals(recordCount))
                    {
                        tran.Commit();
                        tran.Disconnect();
                        hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                        return hrResultEntity;
                    }
                    // Only the editable fields are rewritten. The original and target
                    // organization, the original values, ApprovalStatus, Approver and StaffCode
                    // keep their inserted values.
                    query = "UPDATE TP_HR_StaffRecord SET RecordDate = :recordDate,TargetJobs = :targetJobs,TargetStaffStatus = :targetStaffStatus,ExProbationEndDate = :exProbationEndDate,Applicant = :applicant,Reason = :reason,Suggestion = :suggestion,Remarks = :remarks,UpdateUserID = :UpdateUserID,UpdateTime = sysdate WHERE StaffRecordID = :staffRecordID";
                    parameters = new OracleParameter[]{
                    new OracleParameter(":recordDate",  OracleDbType.Date,staffRecordEntity.RecordDate,ParameterDirection.Input),
                    new OracleParameter(":targetJobs",  OracleDbType.Int32,staffRecordEntity.TargetJobs,ParameterDirection.Input),
                    new OracleParameter(":targetStaffStatus",  OracleDbType.Int32,staffRecordEntity.TargetStaffStatus,ParameterDirection.Input),
                    new OracleParameter(":exProbationEndDate",  OracleDbType.Date,staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                    new OracleParameter(":applicant",  OracleDbType.Int32,staffRecordEntity.Applicant,ParameterDirection.Input),
                    new OracleParameter(":reason",  OracleDbType.Varchar2,staffRecordEntity.Reason,ParameterDirection.Input),
                    new OracleParameter(":suggestion",  OracleDbType.Varchar2,staffRecordEntity.Suggestion,ParameterDirection.Input),
                    new OracleParameter(":remarks",  OracleDbType.Varchar2,staffRecordEntity.Remarks,ParameterDirection.Input),
                    new OracleParameter(":UpdateUserID",  OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter(":staffRecordID",  OracleDbType.Int32,staffRecordEntity.StaffRecordID,ParameterDirection.Input)};
                    // OperateStatus becomes the update's affected-row count. HRStaffRecordID
                    // echoes the id the caller passed in.
                    hrResultEntity.OperateStatus = tran.ExecuteNonQuery(query, parameters);
                    hrResultEntity.HRStaffRecordID = staffRecordEntity.StaffRecordID;
                }

                ///更新员工的转正日期候选人添加时 转正日期从无到有
                query = "Update TP_HR_Staff Set ExProbationEndDate = :pExProbationEndDate WHERE StaffID = :pStaffID";
                parameters = new OracleParameter[]
                {
                    new OracleParameter(":pExProbationEndDate",OracleDbType.Date,staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                    new OracleParameter(":pStaffID",OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input)
                };
                // Convert.ToString turns a null value into an empty string, so any parameter with
                // no value is sent as DBNull.Value. The staff column is then set to NULL rather
                // than left unbound.
                foreach(OracleParameter parameter in parameters)
                {
                    if(string.IsNullOrEmpty(Convert.ToString(parameter.Value)) )//处理空值
                    {
                       parameter.Value = DBNull.Value;
                    }
                }
                // The affected-row count of this update is not added to OperateStatus, so it does
                // not change the result the caller sees.
                tran.ExecuteNonQuery(query,parameters);


                // When the saved record already has ApprovalStatus 3, the staff's job, status and
                // probation end date are applied in this same transaction.
                // SaveHRStaffJobsApprovalInfo uses the same statements in its approval path.
                if (staffRecordEntity.ApprovalStatus == 3)
                {
                    string sqlUpdateStaff = " UPDATE  TP_HR_STAFF SET Jobs = :jobs,StaffStatus=:staffStatus,ExProbationEndDate=:exProbationEndDate,UpdateUserID=:pUpdateUserID Where StaffID=:pStaffID";
                    OracleParameter[] pramsUpdateStaff = new OracleParameter[] 
                    {
                        new OracleParameter(":jobs", OracleDbType.Int32, staffRecordEntity.TargetJobs, ParameterDirection.Input),
                        new OracleParameter(":staffStatus", OracleDbType.Int32, staffRecordEntity.TargetStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":exProbationEndDate", OracleDbType.Date, staffRecordEntity.ExProbationEndDate, ParameterDirection.Input),
                        new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                        new OracleParameter(":pStaffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input)
                    };
                    // Row counts accumulate. For example, an Add with status 3 and a probation
                    // date gives 1 for the insert, plus 1 for the staff update, plus 1 for the
                    // probation insert, for 3 in total.
                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sqlUpdateStaff, pramsUpdateStaff);

                    // A probation row is added only when an end date is present. Its BeginDate is
                    // sysdate and its JobsID is the target job.
                    if (staffRecordEntity.ExProbationEndDate != null)
                    {
                        string sql = "INSERT INTO TP_HR_StaffProbation(StaffID,JobsID,BeginDate,AccountID,CreateUserID,UpdateUserID) " +
                                          "VALUES (:StaffID,:JobsID,sysdate,:AccountID,:CreateUserID,:UpdateUserID)";
                        OracleParameter[] parasStaffProb = new OracleParameter[]{
                            new OracleParameter(":StaffID",OracleDbType.Int32, staffRecordEntity.StaffID,ParameterDirection.Input),
                            new OracleParameter(":JobsID",OracleDbType.Int32, staffRecordEntity.TargetJobs, ParameterDirection.Input),
                             new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                            new OracleParameter(":CreateUserID", OracleDbType.Int32,sUserInfo.UserID, ParameterDirection.Input),
                           new OracleParameter(":UpdateUserID", OracleDbType.Int32,sUserInfo.UserID, ParameterDirection.Input)
                        };
                        hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sql, parasStaffProb);
                    }
                 }
                // The commit makes the record and staff changes durable together. Disconnecting
                // after it means the finally block's ConnState check is what decides whether a
                // rollback still happens.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;
            }
            catch (Exception ex)
            {
                // The exception is passed on to the caller. Any rollback is handled in the finally
                // block below.
                throw ex;
            }
            finally
            {
                // Runs on every exit. If an exception left the connection open, the uncommitted
                // inserts and updates are rolled back, so the record and staff rows never end up
                // half-changed.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }

        /// <summary>
        /// 提交审批最后所有过程信息
        /// </summary>
        /// <param name="pUserId"></param>
        /// <param name="pOPTimeStamp"></param>
        /// <param name="pStaffRecord"></param>
        /// <param name="pState"></param>
        /// <param name="pMemo"></param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static HRResultEntity SaveHRStaffJobsApprovalInfo(int pUserId, DateTime pOPTimeStamp, StaffRecordEntity pStaffRecord, bool pState, string pMemo, SUserInfo sUserInfo)
        {
            // OperateStatus starts at 0, so the += calls below add up to the total affected rows
            // across the approval steps.
            HRResultEntity hrResultEntity = new HRResultEntity();

             // As in SaveTargetJobInfo, one transaction covers the staff check, the record check
             // and every write that follows.
             IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();

                //判断该基本信息取出是否时间戳一致
                string query = "SELECT * FROM TP_HR_Staff WHERE Staffid =:Staffid And OPTimeStamp= :opTimeStamp";
                OracleParameter[] parameters = new OracleParameter[] { 
                    new OracleParameter(":Staffid", OracleDbType.Int32, pUserId,ParameterDirection.Input), 
                    new OracleParameter(":opTimeStamp", OracleDbType.TimeStamp, pOPTimeStamp,ParameterDirection.Input) };
                DataTable dtUser = tran.GetSqlResultToDt(query, parameters);
                if (dtUser == null || dtUser.Rows.Count <= 0)
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = -3;
                    return hrResultEntity;
                }

                // Second timestamp check, this time on the application record itself. A record
                // changed since loading returns OPTimeStampNotMatch instead of -3.
                query = "SELECT * FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :oPTimeStamp";
                parameters = new OracleParameter[] { 
                    new OracleParameter(":staffRecordID", OracleDbType.Int32, pStaffRecord.StaffRecordID,ParameterDirection.Input), 
                    new OracleParameter(":oPTimeStamp", OracleDbType.TimeStamp, pStaffRecord.OPTimeStamp,ParameterDirection.Input) };
                // The row found here is passed whole to UpdateHRApprovalInfo together with the
                // staff row, so that method works from the current database values.
                DataTable dtApproval = tran.GetSqlResultToDt(query, parameters);
                if (dtApproval == null || dtApproval.Rows.Count <= 0)
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                    return hrResultEntity;
                }

                #region --更新TP_HR_STAFFRECORD表--
                // UpdateHRApprovalInfo receives the open transaction, so its writes commit or roll
                // back together with the staff changes below. Its return value is added to
                // OperateStatus.
                hrResultEntity.OperateStatus += UpdateHRApprovalInfo(dtUser, dtApproval, pState, pMemo, sUserInfo, tran);
                #endregion

                #region --更改员工表中 转正日期 职务 状态--
                // Only an approval (pState true) changes the staff row. The new job, status and
                // end date come from the pStaffRecord passed in, not from dtApproval.
                if (pState)
                {
                    string sqlUpdateStaff = " UPDATE  TP_HR_STAFF SET Jobs = :jobs,StaffStatus=:staffStatus,ExProbationEndDate=:exProbationEndDate,UpdateUserID=:pUpdateUserID Where StaffID=:pStaffID";
                    OracleParameter[] pramsUpdateStaff = new OracleParameter[] 
                    {
                        new OracleParameter(":jobs", OracleDbType.Int32, pStaffRecord.TargetJobs, ParameterDirection.Input),
                        new OracleParameter(":staffStatus", OracleDbType.Int32, pStaffRecord.TargetStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":exProbationEndDate", OracleDbType.Date, pStaffRecord.ExProbationEndDate, ParameterDirection.Input),
                        new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                        new OracleParameter(":pStaffID", OracleDbType.Int32, pUserId, ParameterDirection.Input)
                    };
                    // Adds the staff update's affected-row count to the status returned by
                    // UpdateHRApprovalInfo.
                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sqlUpdateStaff, pramsUpdateStaff);

                    // A probation entry starting today is added for the target job only when an
                    // end date is supplied.
                    if (pStaffRecord.ExProbationEndDate != null)
                    {
                        string sql = "INSERT INTO TP_HR_StaffProbation(StaffID,JobsID,BeginDate,AccountID,CreateUserID,UpdateUserID) " +
                                          "VALUES (:StaffID,:JobsID,sysdate,:AccountID,:CreateUserID,:UpdateUserID)";
                        OracleParameter[] parasStaffProb = new OracleParameter[]{
                            new OracleParameter(":StaffID",OracleDbType.Int32,pUserId,ParameterDirection.Input),
                            new OracleParameter(":JobsID",OracleDbType.Int32,pStaffRecord.TargetJobs,ParameterDirection.Input),
                            new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                            new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)//修改人=审核人ID
                        };
                        hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sql, parasStaffProb);
                    }
                }
                #endregion

                // The record's approval data and the staff changes are committed together.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;
            }
            catch (Exception ex)
            {
                // The catch block rolls back before rethrowing, so the caller never sees partial
                // approval writes kept in the database.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // Runs on every exit and rolls back anything still open on the connection.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }
    }
}
