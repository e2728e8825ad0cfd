/*
 * Saves staff transfer requests and their approvals to Oracle, with each call running inside one
 * transaction from ClsDbFactory. SaveTargetOrganizationInfo first checks that the staff row exists
 * for the user's account. It then inserts or updates a TP_HR_StaffRecord row according to the form
 * mode, copies the probation end date onto TP_HR_Staff, and, when the record's ApprovalStatus is
 * 3, moves the staff row to the target organization at once. SaveHRStaffOrganizationApprovalInfo
 * checks both the staff row and the transfer record against their OPTimeStamp values, then hands
 * the approval write to UpdateHRApprovalInfo on the same transaction. When approval is granted, it
 * applies the same staff update. Both methods report through HRResultEntity.OperateStatus, which
 * holds either a status code from a failed check or a sum of affected row counts.
 */
using System;
using System.Collections.Generic;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;
using System.Data;
using Brisalin.LANLEVO.PRD.Service.DataModels;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
   /// <summary>
    /// 人力资源模块
   /// </summary>
   public static partial class HRModuleDAL
    {

        #region 单位调动申请信息管理

        /// <summary>
        /// 保存单位调动申请
        /// </summary>
        /// <param name="staffRecordEntity"></param>
        /// <param name="sUserInfo"></param>
        /// <param name="editStatus">编辑状态(新建/修改/审批)</param>
        /// <returns></returns>
        public static HRResultEntity SaveTargetOrganizationInfo(StaffRecordEntity staffRecordEntity,SUserInfo sUserInfo, WCFConstant.FormMode editStatus)
        {
            #region 验证数据库连接
            // The result entity is returned on every normal path; OperateStatus ends up holding
            // either a status code from a failed check or the affected-row counts of the writes
            // below.
            HRResultEntity hrResultEntity = new HRResultEntity();
            // One transaction covers every read and write in this method, so the record insert or
            // update, the probation date copy and the approved-transfer writes are committed
            // together at the end or rolled back together in the catch or finally block.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();
                string sql = string.Empty;
                #region 检查该调动申请人信息记录是否存在
                // Matching on both AccountID and StaffID means a staff member who exists only
                // under another account is treated as missing.
                string strStaffInfoCommand = "SELECT StaffID FROM TP_HR_Staff WHERE AccountID = :AccountID AND StaffID = :staffID";
                OracleParameter[] getParStaffInfo = {
                                                      new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                                                      new OracleParameter(":staffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input)
                                                    };

                System.Data.DataTable dtStaffInfo = tran.GetSqlResultToDt(strStaffInfoCommand, getParStaffInfo);
                // If no matching row is found, the method returns -3 before anything is written;
                // the commit here only ends the transaction, and the connection is closed before
                // returning.
                if (dtStaffInfo == null || !(dtStaffInfo.Rows.Count > 0))
                {
                    tran.Commit();
                    tran.Disconnect();
                    //核准人信息【{0}】不存在，请确认！
                    hrResultEntity.OperateStatus = -3;
                    return hrResultEntity;
                }
                #endregion

                #region 保存调动申请人信息
                // Add and Edit are handled by two separate checks, so a mode that is neither skips
                // both record writes but still runs the probation-date update and the approval
                // step below.
                if (editStatus == WCFConstant.FormMode.Add)
                {          
                    //检查 该申请人是否存在未审核记录
                    strStaffInfoCommand = @"SELECT Count(*) FROM TP_HR_StaffRecord  WHERE AccountID = :AccountID and ApprovalStatus in(0,1) AND StaffID = :staffID And ValueFlag = 1";
                    getParStaffInfo = new OracleParameter[]{
                                              new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                              new OracleParameter(":staffID",OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input)  
                                                           };
                   
                    // Counts this staff member's active records (ValueFlag 1) whose ApprovalStatus
                    // is still 0 or 1. The count comes back as a string, so any value other than
                    // "0", for example "1", stops the request with -1 and nothing is written.
                    string recordCount = tran.GetSqlResultToStr(strStaffInfoCommand, getParStaffInfo);
                    if (recordCount !="0")
                    {
                        tran.Commit();
                        tran.Disconnect();
                        //已存在未审核记录,不能重复申请！
                        hrResultEntity.OperateStatus = -1;
                        return hrResultEntity;
                    }
                    else
                    {
                        // The ID is drawn from the sequence before the insert so the same value
                        // can be bound into the new row and handed back in HRStaffRecordID.
                        int staffRecordID = Convert.ToInt32(tran.GetSqlResultToStr("Select SEQ_HR_STAFFRECORD_ID.nextval from dual", null));

                        // The new row takes the current user as Approver, UpdateUserID and
                        // CreateUserID, gets its ApprovalDate from FUN_CMN_GetAccountDate for the
                        // account, and uses database sysdate for both CreateTime and UpdateTime.
                        string sqlInsertRecord = @"INSERT INTO TP_HR_StaffRecord (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,ExProbationEndDate,ApprovalStatus,Approver,ApprovalDate,OriginalOrganizationID,OriginalStaffStatus,OriginalJobs,OriginalPost,TargetOrganizationID,TargetStaffStatus,TargetJobs,TargetPost,Applicant,Reason,Suggestion,Remarks,AccountID,CreateTime,UpdateTime,UpdateUserID,CreateUserID) VALUES (:StaffRecordID,:staffID,:staffCode,:recordDate,:recordType,:exProbationEndDate,:approvalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:originalOrganizationID,:originalStaffStatus,:originalJobs,:originalPost,:targetOrganizationID,:targetStaffStatus,:targetJobs,:targetPost,:applicant,:reason,:suggestion,:remarks,:AccountID,sysdate,sysdate,:UpdateUserID,:CreateUserID)";
                        #region 保存数据
                        OracleParameter[] getPar ={
                                            new OracleParameter(":StaffRecordID",OracleDbType.Int32,staffRecordID,ParameterDirection.Input),       
                                            new OracleParameter(":staffID",OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input),
                                            new OracleParameter(":staffCode",OracleDbType.Varchar2,staffRecordEntity.StaffCode,ParameterDirection.Input),
                                            new OracleParameter(":recordDate",OracleDbType.Date,staffRecordEntity.RecordDate,ParameterDirection.Input),
                                            new OracleParameter(":recordType",OracleDbType.Int32,staffRecordEntity.RecordType,ParameterDirection.Input),
                                            new OracleParameter(":exProbationEndDate",OracleDbType.Date,staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                                            new OracleParameter(":approvalStatus",OracleDbType.Int32,staffRecordEntity.ApprovalStatus,ParameterDirection.Input),
                                            new OracleParameter(":Approver",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                            new OracleParameter(":originalOrganizationID",OracleDbType.Int32,staffRecordEntity.OriginalOrganizationID,ParameterDirection.Input),
                                            new OracleParameter(":originalStaffStatus",OracleDbType.Int32,staffRecordEntity.OriginalStaffStatus,ParameterDirection.Input),
                                            new OracleParameter(":originalJobs",OracleDbType.Int32,staffRecordEntity.OriginalJobs,ParameterDirection.Input),
                                            new OracleParameter(":originalPost",OracleDbType.Int32,staffRecordEntity.OriginalPost,ParameterDirection.Input),
                                            new OracleParameter(":targetOrganizationID",OracleDbType.Int32,staffRecordEntity.TargetOrganizationID,ParameterDirection.Input),
                                            new OracleParameter(":targetStaffStatus",OracleDbType.Int32,staffRecordEntity.TargetStaffStatus,ParameterDirection.Input),
                                            new OracleParameter(":targetJobs",OracleDbType.Int32,staffRecordEntity.TargetJobs,ParameterDirection.Input),
                                            new OracleParameter(":targetPost",OracleDbType.Int32,staffRecordEntity.TargetPost,ParameterDirection.Input),
                                            new OracleParameter(":applicant",OracleDbType.Int32,staffRecordEntity.Applicant,ParameterDirection.Input),
                                            new OracleParameter(":reason",OracleDbType.Varchar2,staffRecordEntity.Reason,ParameterDirection.Input),
                                            new OracleParameter(":suggestion",OracleDbType.Varchar2,staffRecordEntity.Suggestion,ParameterDirection.Input),
                                            new OracleParameter(":remarks",OracleDbType.Varchar2,staffRecordEntity.Remarks,ParameterDirection.Input),
                                            new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                            new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                            new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
                                         };
                        #endregion

                        #region 处理参数的特殊值
                        // string.Concat turns a null value into an empty string, so null or empty
                        // inputs, such as a missing Reason or an unset nullable date, are bound as
                        // DBNull and stored as NULL; a numeric 0 becomes "0" and is kept as is.
                        foreach (OracleParameter parameter in getPar)
                        {
                            if (string.Concat(parameter.Value).Equals(""))
                                parameter.Value = DBNull.Value;
                        }
                        #endregion
                        // The affected-row count from ExecuteNonQuery, normally 1 for this insert,
                        // becomes the status, and later steps add their counts to it.
                        hrResultEntity.OperateStatus = tran.ExecuteNonQuery(sqlInsertRecord, getPar);
                        hrResultEntity.HRStaffRecordID = staffRecordID;
                    }
                }
                #endregion

                #region 更新调动申请人信息
                // Edit uses the record's OPTimeStamp as an optimistic lock: the row must still
                // carry the timestamp the caller read when it loaded the record.
                if (editStatus == WCFConstant.FormMode.Edit)
                {
                        #region 修改数据库信息
                        //检查该记录信息是否存在，若存在判断OPTimeStamp是否相符合
                        sql = "SELECT Count(*) FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :OPTimeStamp";
                        OracleParameter[] getPar = new OracleParameter[]
                                        {
                                           new OracleParameter(":staffRecordID", OracleDbType.Int32, staffRecordEntity.StaffRecordID, ParameterDirection.Input),
                                           new OracleParameter(":OPTimeStamp",OracleDbType.TimeStamp,staffRecordEntity.OPTimeStamp,ParameterDirection.Input),
                                        };
                        // A count of "0" means the record is gone or its OPTimeStamp has changed
                        // since the caller loaded it, so the edit is refused with
                        // OPTimeStampNotMatch before any write.
                        string recordCount = tran.GetSqlResultToStr(sql, getPar);
                        //不存在，则报错
                        if ("0".Equals(recordCount))
                        {
                            tran.Commit();
                            tran.Disconnect();
                            //记录【{0}】已被其他人修改,请刷新后，继续操作！
                            hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                            return hrResultEntity;
                        }
                        else
                        {
                            // Only the target fields, the two dates, the applicant and the text
                            // fields are rewritten; StaffID, the original organization, status,
                            // jobs and post, and ApprovalStatus keep their stored values.
                            string sqlUpdateRecord = @"UPDATE TP_HR_StaffRecord SET RecordDate = :recordDate,TargetOrganizationID = :targetOrganizationID,TargetStaffStatus = :targetStaffStatus,TargetJobs = :targetJobs,TargetPost = :targetPost ,ExProbationEndDate = :exProbationEndDate,Applicant = :applicant,Reason = :reason,Suggestion = :suggestion,Remarks = :remarks,UpdateUserID = :UpdateUserID,UpdateTime = sysdate WHERE StaffRecordID = :staffRecordID";
                            //存在，则可以修改
                            getPar = new OracleParameter[]
                                        {  
                                           new OracleParameter(":recordDate",OracleDbType.Date,staffRecordEntity.RecordDate,ParameterDirection.Input),
                                           new OracleParameter(":targetOrganizationID",OracleDbType.Int32,staffRecordEntity.TargetOrganizationID,ParameterDirection.Input),
                                           new OracleParameter(":targetStaffStatus",OracleDbType.Int32,staffRecordEntity.TargetStaffStatus,ParameterDirection.Input),
                                           new OracleParameter(":targetJobs",OracleDbType.Int32,staffRecordEntity.TargetJobs,ParameterDirection.Input),
                                           new OracleParameter(":targetPost",OracleDbType.Int32,staffRecordEntity.TargetPost,ParameterDirection.Input),                                    
                                           new OracleParameter(":exProbationEndDate",OracleDbType.Date,staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                                           new OracleParameter(":applicant",OracleDbType.Int32,staffRecordEntity.Applicant,ParameterDirection.Input),
                                           new OracleParameter(":reason",OracleDbType.Varchar2,staffRecordEntity.Reason,ParameterDirection.Input),
                                           new OracleParameter(":suggestion",OracleDbType.Varchar2,staffRecordEntity.Suggestion,ParameterDirection.Input),
                                           new OracleParameter(":remarks",OracleDbType.Varchar2,staffRecordEntity.Remarks,ParameterDirection.Input),
                                           new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                           new OracleParameter(":staffRecordID",OracleDbType.Int32, staffRecordEntity.StaffRecordID, ParameterDirection.Input)
                              
                                        };
                            #endregion
                            #region 处理参数的特殊值
                            // This applies the same null-to-DBNull rule as the insert, so clearing
                            // a text field in the form stores NULL rather than an empty string.
                            foreach (OracleParameter parameter in getPar)
                            {
                                if (string.Concat(parameter.Value).Equals(""))
                                    parameter.Value = DBNull.Value;
                            }
                            #endregion
                            hrResultEntity.OperateStatus = tran.ExecuteNonQuery(sqlUpdateRecord, getPar);
                            // The caller's record ID is echoed back because no new ID is generated
                            // on edit.
                            hrResultEntity.HRStaffRecordID = staffRecordEntity.StaffRecordID;
                        }                 
                }
                #endregion

                #region 更新人力资源人员基础信息 试用期结束日期
                // This step runs after either branch, and also for any other mode, so the staff
                // row's probation end date always follows the submitted value; a null date clears
                // the column.
                sql = "Update TP_HR_Staff Set ExProbationEndDate = :pExProbationEndDate WHERE StaffID = :pStaffID";
                OracleParameter[] pars ={
                                            new OracleParameter(":pExProbationEndDate",OracleDbType.Date, staffRecordEntity.ExProbationEndDate,ParameterDirection.Input),
                                            new OracleParameter(":pStaffID",OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input)
                                        };
                foreach (OracleParameter parameter in pars)
                {
                    if (String.IsNullOrEmpty(string.Concat(parameter.Value)))
                        parameter.Value = DBNull.Value;
                }
                // The row count of this update is not added to OperateStatus.
                tran.ExecuteNonQuery(sql, pars);
                #endregion

                #region 已批准
                // A record that already has ApprovalStatus 3 is applied to the staff row in this
                // same transaction, without going through the separate approval method below.
                if (staffRecordEntity.ApprovalStatus == 3)
                {
                    #region 修改人力资源人员调动信息
                    // Parameters for the columns that are always set go in first; the jobs and
                    // post parameters are appended only when their SET clauses are added, so the
                    // SQL text and the list grow together.
                    List<OracleParameter> lstParsUpdate = new List<OracleParameter>();
                    lstParsUpdate.Add(new OracleParameter(":organizationID", OracleDbType.Int32, staffRecordEntity.TargetOrganizationID, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":staffStatus", OracleDbType.Int32, staffRecordEntity.TargetStaffStatus, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":exProbationEndDate", OracleDbType.TimeStamp, staffRecordEntity.ExProbationEndDate, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":pStaffID", OracleDbType.Int32, staffRecordEntity.StaffID, ParameterDirection.Input));


                    // The UPDATE is built in pieces so that jobs and post are written only when
                    // they differ from -1000. For example, TargetJobs -1000 and TargetPost 5 set
                    // OrganizationID, StaffStatus, ExProbationEndDate, Post and UpdateUserID, and
                    // leave Jobs as stored.
                    sql = " UPDATE  TP_HR_STAFF SET  OrganizationID = :organizationID ,StaffStatus=:staffStatus ,ExProbationEndDate=:exProbationEndDate";
                    if (staffRecordEntity.TargetJobs != -1000)
                    {
                        sql += " ,Jobs = :jobs";
                        lstParsUpdate.Add(new OracleParameter(":jobs", OracleDbType.Int32, staffRecordEntity.TargetJobs, ParameterDirection.Input));
                    }
                    if (staffRecordEntity.TargetPost != -1000)
                    {
                        sql += " ,Post = :post";
                        lstParsUpdate.Add(new OracleParameter(":post", OracleDbType.Int32, staffRecordEntity.TargetPost, ParameterDirection.Input));
                    }
                    sql += " ,UpdateUserID=:pUpdateUserID Where StaffID=:pStaffID";

                    // The number of rows updated is added to the status, so an insert of one
                    // record plus one staff update gives 2 at this point.
                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sql, lstParsUpdate.ToArray());

                    //如果设置为试用期，则保存试用期记录
                    if (staffRecordEntity.ExProbationEndDate.HasValue)
                    {
                        // JobsID is read from TP_HR_Staff inside the insert, after the update
                        // above and in the same transaction. It therefore picks up the new Jobs
                        // when TargetJobs was applied, and the stored one when TargetJobs was
                        // -1000.
                        string strInsert = @"INSERT INTO TP_HR_StaffProbation(StaffID,JobsID,BeginDate,AccountID,CreateUserID,UpdateUserID) VALUES (:StaffID,(SELECT Jobs FROM TP_HR_Staff WHERE StaffID = :StaffID),sysdate,:AccountID,:CreateUserID,:UpdateUserID)";
                        OracleParameter[] parsUpdate ={
                                                        new OracleParameter(":StaffID",OracleDbType.Int32,staffRecordEntity.StaffID,ParameterDirection.Input),
                                                        new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                                        new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                        new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
                                                       };
                        // With a probation date set, a successful add of an approved record sums
                        // to 3: the record insert, the staff update and this probation row.
                        hrResultEntity.OperateStatus += tran.ExecuteNonQuery(strInsert, parsUpdate);
                    }
                    #endregion
                }
                #endregion

                // Reaching this point means every write succeeded, and they are committed together
                // in one step.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;
            }
            #endregion

            #region 异常处理
            catch (Exception ex)
            {

                //关闭数据库连接
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    // A failure in any step undoes every write made by this call, including the
                    // record insert, before the exception is rethrown.
                    tran.Rollback();
                    tran.Disconnect();
                }
                // The caller sees the exception, and no result entity is returned on this path.
                throw ex;
            }

            #endregion
            finally
            {
                //关闭数据库连接
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    // This acts only when ConnState still reports Open, as a last guard for any
                    // path that left the connection open.
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }
        #endregion

        #region 人员调动审批信息保存
        /// <summary>
        /// //人员调动审批信息保存
        /// </summary>
        /// <param name="pUserId">人员ID</param>
        /// <param name="pOPTimeStamp">时间戳</param>
        /// <param name="pStaffRecord">审批的实体参数</param>
        /// <param name="pState">审核状态</param>
        /// <param name="pMemo">备注</param>
        /// <param name="sUserInfo">操作用户的信息参数</param>
        /// <returns></returns>
        public static HRResultEntity SaveHRStaffOrganizationApprovalInfo(int pUserId, DateTime pOPTimeStamp, StaffRecordEntity pStaffRecord, bool pState, string pMemo, SUserInfo sUserInfo)
        {
            #region 判断连接状态如果为断开就连接数据库
            // As in the save method, OperateStatus ends up as either a check code or a sum of
            // counts from UpdateHRApprovalInfo and the staff writes.
            HRResultEntity hrResultEntity = new HRResultEntity();
            // All approval writes share this transaction, including those made by
            // UpdateHRApprovalInfo through the transaction passed to it.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                tran.Connect();

                #region 检查该人员信息是否存在
                // pUserId is bound as the StaffID, and the staff row must still carry
                // pOPTimeStamp, so a staff member changed since the caller loaded it fails the
                // same way as one that does not exist.
                OracleParameter[] getPar ={
                                           new OracleParameter(":Staffid",OracleDbType.Int32,pUserId,ParameterDirection.Input),            
                                           new OracleParameter(":opTimeStamp",OracleDbType.TimeStamp,pOPTimeStamp,ParameterDirection.Input)
                                       };
                string sql = "SELECT * FROM TP_HR_Staff WHERE Staffid =:Staffid And OPTimeStamp= :opTimeStamp";
                System.Data.DataTable dtResult = tran.GetSqlResultToDt(sql, getPar);
                // A missing or stale staff row returns -3 before any write.
                if (dtResult == null || !(dtResult.Rows.Count > 0))
                {
                    tran.Commit();
                    tran.Disconnect();
                    hrResultEntity.OperateStatus = -3;
                    return hrResultEntity;
                }
                #endregion

                #region 检查调动记录信息是否存在
                // The transfer record gets the same timestamp check, using the OPTimeStamp carried
                // on pStaffRecord.
                OracleParameter[] getParRecord ={
                                                  new OracleParameter(":staffRecordID",OracleDbType.Int32,pStaffRecord.StaffRecordID,ParameterDirection.Input),            
                                                  new OracleParameter(":oPTimeStamp",OracleDbType.TimeStamp,pStaffRecord.OPTimeStamp,ParameterDirection.Input)
                                               };
                sql = "SELECT * FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :staffRecordID And OPTimeStamp = :oPTimeStamp";
                System.Data.DataTable dtResultRecord = tran.GetSqlResultToDt(sql, getParRecord);
                // A missing or changed record returns OPTimeStampNotMatch; nothing has been
                // written yet, so there is nothing to undo.
                if (dtResultRecord == null || !(dtResultRecord.Rows.Count > 0))
                {
                    tran.Commit();
                    tran.Disconnect();
                    //调动记录【{0}】不存在，请确认
                    hrResultEntity.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                    return hrResultEntity;
                }
                #endregion

                // Both fetched tables and the open transaction are handed over, so the approval
                // write works on the checked rows and commits or rolls back with the rest; its
                // result is added to OperateStatus.
                hrResultEntity.OperateStatus += UpdateHRApprovalInfo(dtResult, dtResultRecord, pState, pMemo, sUserInfo,tran);

                //审核已通过-保存人员信息
                if (pState)
               {
                    List<OracleParameter> lstParsUpdate = new List<OracleParameter>();
                    lstParsUpdate.Add(new OracleParameter(":organizationID", OracleDbType.Int32, pStaffRecord.TargetOrganizationID, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":staffStatus", OracleDbType.Int32, pStaffRecord.TargetStaffStatus, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":exProbationEndDate", OracleDbType.TimeStamp, pStaffRecord.ExProbationEndDate, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input));
                    lstParsUpdate.Add(new OracleParameter(":pStaffID", OracleDbType.Int32, pUserId, ParameterDirection.Input));


                    // This is the same partial UPDATE as in the save method: the staff row
                    // identified by pUserId gets the target organization, status and probation
                    // date, and gets jobs or post only when they are not -1000.
                    sql = " UPDATE  TP_HR_STAFF SET  OrganizationID = :organizationID ,StaffStatus=:staffStatus ,ExProbationEndDate=:exProbationEndDate";
                    if (pStaffRecord.TargetJobs != -1000)
                    {
                        sql += " ,Jobs = :jobs";
                        lstParsUpdate.Add(new OracleParameter(":jobs", OracleDbType.Int32, pStaffRecord.TargetJobs, ParameterDirection.Input));
                    }
                    if (pStaffRecord.TargetPost != -1000)
                    {
                        sql += " ,Post = :post";
                        lstParsUpdate.Add(new OracleParameter(":post", OracleDbType.Int32, pStaffRecord.TargetPost, ParameterDirection.Input));
                    }
                    sql += " ,UpdateUserID=:pUpdateUserID Where StaffID=:pStaffID";

                    hrResultEntity.OperateStatus += tran.ExecuteNonQuery(sql, lstParsUpdate.ToArray());

                    //如果设置为试用期，则保存试用期记录
                    if (pStaffRecord.ExProbationEndDate.HasValue)
                    {
                        // JobsID again comes from the staff row just updated, so it reflects the
                        // Jobs value after approval.
                        string strInsert = @"INSERT INTO TP_HR_StaffProbation(StaffID,JobsID,BeginDate,AccountID,CreateUserID,UpdateUserID) VALUES (:StaffID,(SELECT Jobs FROM TP_HR_Staff WHERE StaffID = :StaffID),sysdate,:AccountID,:CreateUserID,:UpdateUserID)";
                        OracleParameter[] parsUpdate ={
                                                        new OracleParameter(":StaffID",OracleDbType.Int32,pUserId,ParameterDirection.Input),
                                                        new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                                        new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                        new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
                                                      };
                        hrResultEntity.OperateStatus += tran.ExecuteNonQuery(strInsert, parsUpdate);
                    }
                }

                // The approval write and any staff and probation writes are committed together.
                tran.Commit();
                tran.Disconnect();
                return hrResultEntity;
            }
            #endregion

            #region 异常处理
            catch (Exception ex)
            {
                //关闭数据库连接
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    // This also rolls back the changes made by UpdateHRApprovalInfo, so they are
                    // not kept when a later staff write fails.
                    tran.Rollback();
                    tran.Disconnect();
                }
                throw ex;
            }

            #endregion

            finally
            {
                //关闭数据库连接
                if (tran.ConnState == System.Data.ConnectionState.Open)
                {
                    // This is the same last guard as in the save method, acting only on a
                    // connection still reported as Open.
                    tran.Rollback();
                    tran.Disconnect();
                }
            }
        }
        #endregion
    }
}
