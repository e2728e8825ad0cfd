/*
 * Saves staff post-change records and their approvals to Oracle, each inside one transaction that
 * commits all writes together or none. SaveTargetPostInfo first checks the staff row against the
 * caller's OPTimeStamp, then inserts or updates a TP_HR_StaffRecord row and, when the record
 * already carries approval status 3, copies its target post onto the staff row.
 * SaveHRStaffPostApprovalInfo checks both the staff row and the record row against their
 * timestamps, passes the same transaction to UpdateHRApprovalInfo, and on approval copies the
 * target post onto the staff row. Both return negative codes for rejected input and otherwise sum
 * the rows affected by each write.
 */
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;
using System;
using System.Data;
using System.Linq;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.CommonModuleLogic;


namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {

        #region 保存人事记录
        //保存人事记录
        public static HRResultEntity SaveTargetPostInfo(StaffRecordEntity staffRecordEntity, SUserInfo sUserInfo, WCFConstant.FormMode editStatus)
        {
            // The result's OperateStatus carries either a negative rejection code or a running
            // count of affected rows.
            HRResultEntity hrResultEntity = new HRResultEntity();
            // Every statement below runs on this one transaction, so the record write and the
            // later staff post update commit or roll back as a unit.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();
                // The staff row is matched on account, staff ID and OPTimeStamp together, so a
                // timestamp that differs from the stored one matches no row.
                string strSql = @"SELECT Count(*) FROM TP_HR_Staff WHERE AccountID = :AccountID AND StaffID = :staffID AND OPTimeStamp =  :oPTimeStamp ";
                OracleParameter[] parameters ={ new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID ,ParameterDirection.Input),
                                                       new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID ,ParameterDirection.Input),  
                                                       new OracleParameter(":oPTimeStamp", OracleDbType.TimeStamp, staffRecordEntity.OPTimeStamp ,ParameterDirection.Input),};
                DataTable dt = tran.GetSqlResultToDt(strSql, parameters);
                // A null table or a table with no rows ends the save before any write, with code
                // -3.
                if (dt == null || !(dt.Rows.Count > 0))
                {
                    // Only reads have run at this point, so this commit writes nothing; it ends
                    // the transaction before the early return.
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = -3;//以后不会执行到这里，SUserInfo对象是新取的
                    return hrResultEntity;
                }
                // Add and Edit are the only modes handled; any other mode skips both branches and
                // writes no record, though the approval-status step below still runs.
                if (editStatus == WCFConstant.FormMode.Add)//新增
                {
                    // Counts live records (ValueFlag 1) for this staff member whose ApprovalStatus
                    // is 0 or 1, so a second request cannot be added while one is still open.
                    strSql = @"SELECT Count(*) FROM TP_HR_StaffRecord  WHERE AccountID = :AccountID and ApprovalStatus in(0,1) AND StaffID = :staffID And ValueFlag = 1";
                    parameters = new OracleParameter[] {new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID ,ParameterDirection.Input),
                                                       new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID ,ParameterDirection.Input)};
                    // The count comes back as text, so it is compared with the string "0".
                    string recordCount = tran.GetSqlResultToStr(strSql, parameters);
                    if (recordCount != "0")
                    {
                        tran.Commit();
                        tran.Disconnect();
                        hrResultEntity.OperateStatus = -1;//存在未审核的记录
                        return hrResultEntity;
                    }
                    // The new key is taken from the sequence before the insert, so the same value
                    // can be both bound into the row and returned to the caller.
                    string newStaffRecordID = tran.GetSqlResultToStr("Select SEQ_HR_STAFFRECORD_ID.nextval from dual");
                    // Approver and ApprovalDate are filled at insert time: Approver with the
                    // current user and ApprovalDate from FUN_CMN_GetAccountDate for the account,
                    // while CreateTime and UpdateTime use the database clock.
                    strSql = @"INSERT INTO TP_HR_StaffRecord (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,ExProbationEndDate,ApprovalStatus,Approver,ApprovalDate,OriginalOrganizationID,OriginalStaffStatus,OriginalPost,TargetOrganizationID,TargetStaffStatus,TargetPost,Applicant,Reason,Suggestion,Remarks,AccountID,CreateTime,UpdateTime,UpdateUserID,CreateUserID) VALUES (:StaffRecordID,:staffID,:staffCode,:recordDate,:recordType,:exProbationEndDate,:approvalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:originalOrganizationID,:originalStaffStatus,:originalPost,:targetOrganizationID,:targetStaffStatus,:targetPost,:applicant,:reason,:suggestion,:remarks,:AccountID,sysdate,sysdate,:UpdateUserID,:CreateUserID)";
                    parameters = new OracleParameter[] {new OracleParameter(":StaffRecordID", OracleDbType.Int32, Convert.ToInt32(newStaffRecordID) ,ParameterDirection.Input),
                                                               new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID ,ParameterDirection.Input),
                                                               new OracleParameter(":staffCode", OracleDbType.Varchar2, staffRecordEntity.StaffCode ,ParameterDirection.Input), 
                                                               new OracleParameter(":recordDate", OracleDbType.Date, staffRecordEntity.RecordDate ,ParameterDirection.Input),
                                                               new OracleParameter(":recordType", OracleDbType.Int32, staffRecordEntity.RecordType ,ParameterDirection.Input), 
                                                               new OracleParameter(":exProbationEndDate", OracleDbType.Date, staffRecordEntity.ExProbationEndDate,ParameterDirection.Input), 
                                                               new OracleParameter(":approvalStatus", OracleDbType.Int32, staffRecordEntity.ApprovalStatus ,ParameterDirection.Input), 
                                                               new OracleParameter(":Approver", OracleDbType.Int32, sUserInfo.UserID ,ParameterDirection.Input),  
                                                               new OracleParameter(":originalOrganizationID", OracleDbType.Int32, staffRecordEntity.OriginalOrganizationID ,ParameterDirection.Input),
                                                               new OracleParameter(":originalStaffStatus", OracleDbType.Int32, staffRecordEntity.OriginalStaffStatus ,ParameterDirection.Input),
                                                               new OracleParameter(":originalPost", OracleDbType.Int32, staffRecordEntity.OriginalPost ,ParameterDirection.Input),
                                                               new OracleParameter(":targetOrganizationID", OracleDbType.Int32, staffRecordEntity.TargetOrganizationID ,ParameterDirection.Input), 
                                                               new OracleParameter(":targetStaffStatus", OracleDbType.Int32, staffRecordEntity.TargetStaffStatus ,ParameterDirection.Input),
                                                               new OracleParameter(":targetPost", OracleDbType.Int32, staffRecordEntity.TargetPost ,ParameterDirection.Input),
                                                               new OracleParameter(":applicant", OracleDbType.Int32, staffRecordEntity.Applicant ,ParameterDirection.Input), 
                                                               new OracleParameter(":reason", OracleDbType.Varchar2, staffRecordEntity.Reason ,ParameterDirection.Input),  
                                                               new OracleParameter(":suggestion", OracleDbType.Varchar2, staffRecordEntity.Suggestion ,ParameterDirection.Input),
                                                               new OracleParameter(":remarks", OracleDbType.Varchar2, staffRecordEntity.Remarks ,ParameterDirection.Input),
                                                               new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID ,ParameterDirection.Input), 
                                                               new OracleParameter(":UpdateUserID", OracleDbType.Int32, sUserInfo.UserID ,ParameterDirection.Input), 
                                                               new OracleParameter(":CreateUserID", OracleDbType.Int32, sUserInfo.UserID ,ParameterDirection.Input)};

                    // OperateStatus now holds the number of inserted rows, 1 on success, and the
                    // generated key is returned so the caller can refer to the new record.
                    hrResultEntity.OperateStatus = tran.ExecuteNonQuery(strSql, parameters);
                    hrResultEntity.HRStaffRecordID = Convert.ToInt32(newStaffRecordID);
                }
                else if (editStatus == WCFConstant.FormMode.Edit)//编辑
                {
                    // Checks that the record still has the OPTimeStamp the caller loaded, so an
                    // edit based on a stale copy is refused.
                    strSql = @"SELECT Count(*) FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :OPTimeStamp";
                    parameters = new OracleParameter[] { new OracleParameter(":staffRecordID", OracleDbType.Int32, staffRecordEntity.StaffRecordID,ParameterDirection.Input),
                                                               new OracleParameter(":OPTimeStamp", OracleDbType.TimeStamp, staffRecordEntity.OPTimeStamp,ParameterDirection.Input)};
                    string recordCount = tran.GetSqlResultToStr(strSql, parameters);
                    // A zero count means the record is gone or its timestamp has changed; the
                    // method returns OPTimeStampNotMatch without writing.
                    if (recordCount == "0")//防止并发操作
                    {
                        tran.Commit();
                        tran.Disconnect();
                        hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                        return hrResultEntity;
                    }
                    // Only the date, target post, applicant, reason, suggestion, remarks and
                    // update fields are rewritten; organization, staff status, record type and
                    // approval status keep the values set at insert.
                    string updateInfoSql = @"UPDATE TP_HR_StaffRecord SET RecordDate = :recordDate,TargetPost = :targetPost,Applicant = :applicant,Reason = :reason,Suggestion = :suggestion,Remarks = :remarks,UpdateUserID = :UpdateUserID,UpdateTime = sysdate WHERE StaffRecordID = :staffRecordID";
                    parameters = new OracleParameter[] { new OracleParameter(":recordDate", OracleDbType.Date, staffRecordEntity.RecordDate ,ParameterDirection.Input), 
                                                               new OracleParameter(":targetPost", OracleDbType.Int32, staffRecordEntity.TargetPost , ParameterDirection.Input),
                                                               new OracleParameter(":applicant", OracleDbType.Int32, staffRecordEntity.Applicant , ParameterDirection.Input), 
                                                               new OracleParameter(":reason", OracleDbType.Varchar2, staffRecordEntity.Reason , ParameterDirection.Input), 
                                                               new OracleParameter(":suggestion", OracleDbType.Varchar2, staffRecordEntity.Suggestion , ParameterDirection.Input), 
                                                               new OracleParameter(":remarks", OracleDbType.Varchar2, staffRecordEntity.Remarks , ParameterDirection.Input),
                                                               new OracleParameter(":UpdateUserID", OracleDbType.Int32, sUserInfo.UserID , ParameterDirection.Input),
                                                               new OracleParameter(":staffRecordID", OracleDbType.Int32, staffRecordEntity.StaffRecordID , ParameterDirection.Input)};
                    // On success this sets OperateStatus to 1 and returns the caller's own record
                    // ID, because no new key is created on edit.
                    hrResultEntity.OperateStatus = tran.ExecuteNonQuery(updateInfoSql, parameters);
                    hrResultEntity.HRStaffRecordID = staffRecordEntity.StaffRecordID;
                }
                // A record saved with ApprovalStatus 3 applies its target post to the staff row at
                // once, within the same transaction as the record write.
                if (staffRecordEntity.ApprovalStatus == 3)
                {
                    string sqlUpdatePost = @" UPDATE  TP_HR_STAFF SET Post = :post,UpdateUserID=:pUpdateUserID  Where StaffID=:pStaffID";
                    OracleParameter[] oracleParameters = 
                    { 
                         new OracleParameter(":post", OracleDbType.Int32, staffRecordEntity.TargetPost, ParameterDirection.Input), 
                         new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input), 
                         new OracleParameter(":pStaffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input),
                    };
                    // Adds the staff rows updated to the count, so a successful insert or edit
                    // followed by this update gives OperateStatus 2.
                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sqlUpdatePost, oracleParameters);
                }
                // Commit comes before Disconnect so all writes above become visible together.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;
            }
            catch (Exception ex)
            {
                // Rolls back only when the connection is still open, so a failure raised by
                // Connect itself does not attempt a rollback, and the exception is then passed on
                // to the caller.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // Runs on every exit; on the normal path the connection has already been closed,
                // so this only acts when a path left without reaching Disconnect.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }
        #endregion

        #region 保存
        //保存
        public static HRResultEntity SaveHRStaffPostApprovalInfo(int pUserId, DateTime pOPTimeStamp, StaffRecordEntity pStaffRecord, bool pState,string pMemo, SUserInfo sUserInfo)
        {
            HRResultEntity hrResultEntity = new HRResultEntity();
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();
                // Selects the staff row only when both its ID and OPTimeStamp match; the fetched
                // row is kept because it is passed on to UpdateHRApprovalInfo.
                string strSql = @"SELECT * FROM TP_HR_Staff WHERE Staffid =:Staffid And OPTimeStamp= :opTimeStamp";
                OracleParameter[] parameters ={ new OracleParameter(":Staffid", OracleDbType.Int32, pUserId ,ParameterDirection.Input),
                                                       new OracleParameter(":opTimeStamp", OracleDbType.TimeStamp, pOPTimeStamp ,ParameterDirection.Input),};
                DataTable dtHRStaff = tran.GetSqlResultToDt(strSql, parameters);
                // With no matching staff row the approval stops with code -3 before any write.
                if (dtHRStaff == null || !(dtHRStaff.Rows.Count > 0))
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = -3;
                    return hrResultEntity;
                }
                // The record is likewise matched on ID and timestamp, and its full row is kept for
                // UpdateHRApprovalInfo.
                string staffRecordStrSql = @"SELECT * FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :oPTimeStamp";
                OracleParameter[] staffRecordIpara ={ new OracleParameter(":staffRecordID", OracleDbType.Int32, pStaffRecord.StaffRecordID ,ParameterDirection.Input),
                                                       new OracleParameter(":oPTimeStamp", OracleDbType.TimeStamp, pStaffRecord.OPTimeStamp ,ParameterDirection.Input),};
                DataTable dtStaffRecord = tran.GetSqlResultToDt(staffRecordStrSql, staffRecordIpara);
                // A record that no longer matches the caller's timestamp returns
                // OPTimeStampNotMatch, so two approvers cannot both act on the same loaded copy.
                if (dtStaffRecord == null || !(dtStaffRecord.Rows.Count > 0))
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                    return hrResultEntity;
                }
                // Gets the two fetched rows and the open transaction, so its writes commit or roll
                // back together with the post update below; its return value is added to
                // OperateStatus.
                hrResultEntity.OperateStatus += UpdateHRApprovalInfo(dtHRStaff, dtStaffRecord, pState,pMemo, sUserInfo, tran);//更新记录审批信息
                // Only an approved request changes the staff post; a rejection records the
                // approval information and leaves the post unchanged.
                if (pState)//通过同意
                {
                    // The new post is taken from the caller's pStaffRecord.TargetPost, not from
                    // the row read back into dtStaffRecord.
                    string sqlUpdatePost = @" UPDATE  TP_HR_STAFF SET Post = :post,UpdateUserID=:pUpdateUserID  Where StaffID=:pStaffID";
                    OracleParameter[] oracleParameters = 
                    { 
                         new OracleParameter(":post", OracleDbType.Int32, pStaffRecord.TargetPost, ParameterDirection.Input), 
                         new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input), 
                         new OracleParameter(":pStaffID", OracleDbType.Int32, pUserId, ParameterDirection.Input),
                    };
                    // OperateStatus ends as the value from UpdateHRApprovalInfo plus the staff
                    // rows updated here.
                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sqlUpdatePost, oracleParameters);
                }
                // Committing here makes the approval information and the post change visible
                // together.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;

            }
            catch (Exception ex)
            {
                // On failure an open transaction is rolled back, so neither the approval
                // information nor the post change is kept, and the exception is passed on.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // Catches any exit that did not close the connection and rolls back whatever work
                // is still pending.
                if (tran.ConnState == ConnectionState.Open)
                {
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }
        #endregion

    }
}
