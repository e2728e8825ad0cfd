/*
 * Saves staff change records in Oracle and keeps the matching staff row in step. Both methods
 * reject a null record. Both also reject an expected probation end date that is not later than the
 * system's current day, before any connection is opened. All SQL then runs on one transaction that
 * commits at the end. AddStaffRecord refuses a record when the staff already has a matching
 * pending one, takes its key from a sequence, inserts it and copies the probation date to the
 * staff row; an approved record also rewrites the staff's status, organisation, post and job.
 * EditStaffRecord checks OPTimeStamp before updating the record and the staff probation date.
 */
using System;
using System.Data;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.CommonModuleLogic;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using System.Data.Common;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {
        /// <summary>
        /// 增加员工异动信息
        /// </summary>
        /// <param name="staffrecord">异动信息实体</param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static HRResultEntity AddStaffRecord(StaffRecordEntity staffrecord, SUserInfo sUserInfo)
        {
            // Status codes returned: OperateStatus.Fail for null input, -4 for a bad probation
            // date, -1 when a pending record blocks the insert, otherwise the sum of affected row
            // counts from the statements that add to it.
            HRResultEntity backinfo = new HRResultEntity(); 
            if (staffrecord == null)
            {
                backinfo.OperateStatus = (int)OperateStatus.Fail;
                return backinfo;
            }
            // A null ExProbationEndDate skips the date rule. A date equal to the current day value
            // fails with -4 just as an earlier one does, because the test is <=.
            if (staffrecord.ExProbationEndDate != null)
            {
                DateTime currDate = CommonModuleLogic.CommonModuleLogic.GetSystemDate(SystemDateType.CurrentDay,sUserInfo);
                if (staffrecord.ExProbationEndDate.Value <= currDate)
                {
                    backinfo.OperateStatus = -4;
                    return backinfo; //试用期结束日必须大于当前日
                }
            }
            // The transaction object is created here but not connected. Connect must run before
            // any query, and every exit path below commits or rolls back and then disconnects.
            IDBTransaction db = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try 
            {
                
                db.Connect();
                // One row is enough to block. The filter matches the same staff with RecordType 1,
                // ValueFlag 1 and ApprovalStatus 0, whatever type the new record has.
                var sqlStr = "SELECT 1 FROM TP_HR_STAFFRECORD WHERE Staffid =:Staffid and RecordType = 1 And ValueFlag = 1 and ApprovalStatus=0";
                OracleParameter[] paras = new OracleParameter[] {
                    new OracleParameter(":Staffid", OracleDbType.Int32, staffrecord.StaffID, ParameterDirection.Input)
                };
                DataSet ds = db.GetSqlResultToDs(sqlStr, paras);
                // Tables[0] is read only after ds is checked for null. Commit ends a transaction
                // that has written nothing yet. Disconnect runs before returning so the finally
                // block finds the connection closed and does nothing.
                if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
                {
                    db.Commit();
                    db.Disconnect();
                    backinfo.OperateStatus = -1;
                    return backinfo; //存在不定期异动
                }

                // The key is drawn from the sequence before the insert so the same value can be
                // written and handed back in HRStaffRecordID. A value that Convert.ToInt32 cannot
                // parse throws and rolls everything back.
                var id = db.GetSqlResultToStr("Select SEQ_HR_STAFFRECORD_ID.nextval from dual",null);
                // RecordDate comes from the database clock (sysdate), and ApprovalDate comes from
                // FUN_CMN_GetAccountDate for the caller's account. Neither is taken from the
                // entity.
                sqlStr = " INSERT INTO TP_HR_STAFFRECORD (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,ExProbationEndDate,OriginalStaffStatus,OriginalJobs,OriginalOrganizationID,OriginalPost,TargetStaffStatus,TargetJobs,TargetOrganizationID,TargetPost,Applicant,Reason,Suggestion,ApprovalStatus,Approver,ApprovalDate,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID) VALUES  (:StaffRecordID,:StaffID,:StaffCode,sysdate,:RecordType,:ExProbationEndDate,:OriginalStaffStatus,:OriginalJobs,:OriginalOrganizationID,:OriginalPost,:TargetStaffStatus,:TargetJobs,:TargetOrganizationID,:TargetPost,:Applicant,:Reason,:Suggestion,:ApprovalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:Remarks,:AccountID,:ValueFlag,:CreateUserID,:UpdateUserID )";

                // Approver, CreateUserID and UpdateUserID are all bound to the calling user, and
                // AccountID comes from the session rather than the record. Each parameter name
                // must match a placeholder in the INSERT above.
                paras = new OracleParameter[] {
                        new OracleParameter(":StaffRecordID", OracleDbType.Int32,Convert.ToInt32(id), ParameterDirection.Input),
                        new OracleParameter(":StaffID", OracleDbType.Int32, staffrecord.StaffID, ParameterDirection.Input),
                        new OracleParameter(":StaffCode", OracleDbType.Varchar2, staffrecord.StaffCode, ParameterDirection.Input),
                        new OracleParameter(":RecordType",OracleDbType.Int32, staffrecord.RecordType, ParameterDirection.Input), 
                        new OracleParameter(":ExProbationEndDate", OracleDbType.Date, staffrecord.ExProbationEndDate, ParameterDirection.Input),
                        new OracleParameter(":OriginalStaffStatus", OracleDbType.Int32, staffrecord.OriginalStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":OriginalJobs", OracleDbType.Int32, staffrecord.OriginalJobs, ParameterDirection.Input),
                        new OracleParameter(":OriginalOrganizationID", OracleDbType.Int32, staffrecord.OriginalOrganizationID, ParameterDirection.Input),
                        new OracleParameter(":OriginalPost", OracleDbType.Int32, staffrecord.OriginalPost, ParameterDirection.Input),
                        new OracleParameter(":TargetStaffStatus", OracleDbType.Int32, staffrecord.TargetStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":TargetJobs", OracleDbType.Int32, staffrecord.TargetJobs, ParameterDirection.Input),
                        new OracleParameter(":TargetOrganizationID", OracleDbType.Int32, staffrecord.TargetOrganizationID, ParameterDirection.Input),
                        new OracleParameter(":TargetPost", OracleDbType.Int32, staffrecord.TargetPost, ParameterDirection.Input),
                        new OracleParameter(":Applicant", OracleDbType.Int32, staffrecord.Applicant, ParameterDirection.Input),
                        new OracleParameter(":Reason", OracleDbType.Varchar2, staffrecord.Reason, ParameterDirection.Input),
                        new OracleParameter(":Suggestion", OracleDbType.Varchar2, staffrecord.Suggestion, ParameterDirection.Input),
                        new OracleParameter(":ApprovalStatus", OracleDbType.Int32, staffrecord.ApprovalStatus, ParameterDirection.Input),
                        new OracleParameter(":Approver", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                        new OracleParameter(":Remarks", OracleDbType.Varchar2, staffrecord.Remarks, ParameterDirection.Input),
                        new OracleParameter(":AccountID",OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                        new OracleParameter(":ValueFlag",OracleDbType.Int32,staffrecord.ValueFlag, ParameterDirection.Input),
                        new OracleParameter(":CreateUserID",OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                        new OracleParameter(":UpdateUserID",OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input)};

                // The insert's row count, normally 1, seeds OperateStatus. Later statements add to
                // it.
                backinfo.OperateStatus = db.ExecuteNonQuery(sqlStr, paras);
                backinfo.HRStaffRecordID = Convert.ToInt32(id);

                // The staff row's probation end date is overwritten even when the record's date is
                // null, which clears the staff value.
                var sqlExProbationEndDate = "Update TP_HR_Staff Set ExProbationEndDate = :pExProbationEndDate WHERE StaffID = :pStaffID";
                OracleParameter[] parasExProbationEndDate = new OracleParameter[] 
                {
                    new OracleParameter(":pExProbationEndDate", OracleDbType.Date, staffrecord.ExProbationEndDate, ParameterDirection.Input),
                    new OracleParameter(":pStaffID", OracleDbType.Int32,staffrecord.StaffID, ParameterDirection.Input),
                };
                // Appending "" turns a null value into an empty string, and such parameters are
                // set to DBNull.Value so SQL NULL is written. For example, a null
                // ExProbationEndDate becomes "" and then DBNull. A set StaffID is never empty and
                // stays unchanged.
                foreach (OracleParameter p in parasExProbationEndDate)
                {
                    if (string.IsNullOrEmpty(p.Value + ""))
                    {
                        p.Value = DBNull.Value;
                    }
                }
                // This update's row count is not added to OperateStatus.
                db.ExecuteNonQuery(sqlExProbationEndDate, parasExProbationEndDate);
                //审批通过直接修改员工基本信息
                if (staffrecord.ApprovalStatus == 3)//审批通过
                {
                    // Runs only when ApprovalStatus is 3. The staff row takes the target status,
                    // organisation, post and job, EntryDate is reset to the account date, and
                    // TurnoverDate is cleared.
                    string sqlUpdateStaff = " UPDATE  TP_HR_STAFF SET StaffStatus=:pStaffStatus,EntryDate=FUN_CMN_GetAccountDate(:pACCOUNTID),UpdateUserID=:pUpdateUserID,OrganizationID=:OrganizationID,Post=:Post,Jobs=:Jobs,TurnoverDate=NULL  Where StaffID=:pStaffID";
                    paras = new OracleParameter[] 
                    { 		
                        new OracleParameter(":pStaffStatus", OracleDbType.Int32, staffrecord.TargetStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":pACCOUNTID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                        new OracleParameter(":pUpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input), 
                        new OracleParameter(":pStaffID", OracleDbType.Int32, staffrecord.StaffID, ParameterDirection.Input),
                        new OracleParameter(":OrganizationID", OracleDbType.Int32, staffrecord.TargetOrganizationID, ParameterDirection.Input),
                        new OracleParameter(":Post", OracleDbType.Int32, staffrecord.TargetPost, ParameterDirection.Input),
                        new OracleParameter(":Jobs", OracleDbType.Int32, staffrecord.TargetJobs, ParameterDirection.Input)
                     };
                    // Adds the rows updated. For example, 1 inserted record plus 1 staff row gives
                    // 2.
                    backinfo.OperateStatus += db.ExecuteNonQuery(sqlUpdateStaff, paras);
                    //records to TP_HR_StaffProbation when staff is turn to  probationary
                    if (staffrecord.TargetStaffStatus == 1)
                    {
                        // Runs only for TargetStaffStatus 1. It opens a probation row that starts
                        // at sysdate for the target job, so an approved record of this kind
                        // returns 3 when every statement touches one row.
                        string sqlStaffProb = "INSERT INTO TP_HR_StaffProbation(StaffID,JobsID,BeginDate,AccountID,CreateUserID,UpdateUserID) VALUES (:StaffID,:JobsID,sysdate,:AccountID,:CreateUserID,:UpdateUserID)";
                        OracleParameter[] parasStaffProb = new OracleParameter[] 
                        {
                            new OracleParameter(":StaffID", OracleDbType.Int32, staffrecord.StaffID, ParameterDirection.Input),
                            new OracleParameter(":JobsID", OracleDbType.Int32,staffrecord.TargetJobs, ParameterDirection.Input),
                            new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input),
                            new OracleParameter(":CreateUserID",OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                            new OracleParameter(":UpdateUserID", OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input)
                        };
                        // Adds the probation insert's row count to the running total.
                        backinfo.OperateStatus += db.ExecuteNonQuery(sqlStaffProb, parasStaffProb);
                    }			
                }
                // Every write above commits together. If an earlier statement throws, none of them
                // is kept.
                db.Commit();
                db.Disconnect();
                return backinfo;
            }
            catch (Exception ex)
            {
                // Rolls back and disconnects only if the connection is still open, then rethrows
                // to the caller with nothing written.
                if (db.ConnState == ConnectionState.Open)
                {
                    db.Rollback();
                    db.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // The finally block runs after every return as well. The normal paths have already
                // disconnected, so this acts only if the connection was left open.
                if (db.ConnState == ConnectionState.Open)
                {
                    db.Rollback();
                    db.Disconnect();
                }
            }
        }
        /// <summary>
        /// 修改员工异动信息
        /// </summary>
        /// <param name="staffrecord">异动信息实体</param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static HRResultEntity EditStaffRecord(StaffRecordEntity staffrecord, SUserInfo sUserInfo)
        {
            // Status codes returned: OperateStatus.Fail for null input, -4 for a bad probation
            // date, OperateStatus.OPTimeStampNotMatch when the stamp check finds no row, otherwise
            // the record update's row count.
            HRResultEntity backinfo = new HRResultEntity(); 
            if (staffrecord == null)
            {
                backinfo.OperateStatus = (int)OperateStatus.Fail;
                return backinfo;
            }
            // Same date rule as AddStaffRecord. A date not after the current day returns -4 before
            // any database work.
            if (staffrecord.ExProbationEndDate != null)
            {
                DateTime currDate = CommonModuleLogic.CommonModuleLogic.GetSystemDate(SystemDateType.CurrentDay, sUserInfo);
                if (staffrecord.ExProbationEndDate.Value <= currDate)
                {
                    backinfo.OperateStatus = -4;
                    return backinfo; //试用期结束日必须大于当前日
                }
            }
            // Same connect, commit or roll back, and disconnect lifecycle as AddStaffRecord.
            IDBTransaction db = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                
                db.Connect();
                // The row must match both its key and the OPTimeStamp the caller read. No row
                // means the record is gone or its stamp differs from the caller's copy.
                var sqlStr = "SELECT OPTimeStamp FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :StaffRecordID and OPTimeStamp = :OPTimeStamp";
                OracleParameter[] paras = new OracleParameter[] {
                    new OracleParameter(":StaffRecordID", OracleDbType.Int32, staffrecord.StaffRecordID, ParameterDirection.Input),
                    new OracleParameter(":OPTimeStamp", OracleDbType.TimeStamp,staffrecord.OPTimeStamp, ParameterDirection.Input)
                };
                DataSet ds = db.GetSqlResultToDs(sqlStr, paras);
                // A null ds skips this check and the update goes ahead. Commit and Disconnect here
                // close a transaction that has written nothing.
                if ((ds != null) && (ds.Tables[0].Rows.Count == 0))
                {
                    db.Commit();
                    db.Disconnect();
                    backinfo.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                    return backinfo; //数据已被其他用户修改
                }
                // Only the listed columns change. RecordType, ApprovalStatus, Approver, ValueFlag,
                // RecordDate and OPTimeStamp are not set, and unlike AddStaffRecord no staff
                // status, post or job is rewritten whatever the approval state.
                sqlStr = " UPDATE  TP_HR_STAFFRECORD SET StaffID=:StaffID,StaffCode=:StaffCode,ExProbationEndDate=:ExProbationEndDate,OriginalStaffStatus=:OriginalStaffStatus,OriginalJobs=:OriginalJobs,OriginalOrganizationID=:OriginalOrganizationID,OriginalPost=:OriginalPost,TargetStaffStatus=:TargetStaffStatus,TargetJobs=:TargetJobs,TargetOrganizationID=:TargetOrganizationID,TargetPost=:TargetPost,Reason=:Reason,Suggestion=:Suggestion,UpdateUserID=:UpdateUserID,Applicant=:Applicant,Remarks=:Remarks  Where StaffRecordID=:StaffRecordID";
            
                paras = new OracleParameter[] { 
                        new OracleParameter(":StaffID", OracleDbType.Int32, staffrecord.StaffID, ParameterDirection.Input),
                        new OracleParameter(":StaffCode", OracleDbType.Varchar2, staffrecord.StaffCode, ParameterDirection.Input),
                        new OracleParameter(":ExProbationEndDate", OracleDbType.Date, staffrecord.ExProbationEndDate, ParameterDirection.Input),
                        new OracleParameter(":OriginalStaffStatus", OracleDbType.Int32, staffrecord.OriginalStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":OriginalJobs", OracleDbType.Int32, staffrecord.OriginalJobs, ParameterDirection.Input),
                        new OracleParameter(":OriginalOrganizationID", OracleDbType.Int32, staffrecord.OriginalOrganizationID, ParameterDirection.Input),
                        new OracleParameter(":OriginalPost", OracleDbType.Int32, staffrecord.OriginalPost, ParameterDirection.Input),
                        new OracleParameter(":TargetStaffStatus", OracleDbType.Int32, staffrecord.TargetStaffStatus, ParameterDirection.Input),
                        new OracleParameter(":TargetJobs", OracleDbType.Int32, staffrecord.TargetJobs, ParameterDirection.Input),
                        new OracleParameter(":TargetOrganizationID", OracleDbType.Int32, staffrecord.TargetOrganizationID, ParameterDirection.Input),
                        new OracleParameter(":TargetPost", OracleDbType.Int32, staffrecord.TargetPost, ParameterDirection.Input),
                        new OracleParameter(":Reason", OracleDbType.Varchar2, staffrecord.Reason, ParameterDirection.Input),
                        new OracleParameter(":Suggestion", OracleDbType.Varchar2, staffrecord.Suggestion, ParameterDirection.Input),
                        new OracleParameter(":UpdateUserID",OracleDbType.Int32, sUserInfo.UserID, ParameterDirection.Input),
                        new OracleParameter(":StaffRecordID", OracleDbType.Int32,staffrecord.StaffRecordID, ParameterDirection.Input),
                        new OracleParameter(":Applicant", OracleDbType.Int32, staffrecord.Applicant, ParameterDirection.Input),
                        new OracleParameter(":Remarks", OracleDbType.Varchar2, staffrecord.Remarks, ParameterDirection.Input)	
                };
                // The count is 0 if the record was removed between the stamp check and this
                // update.
                backinfo.OperateStatus = db.ExecuteNonQuery(sqlStr, paras);
                // The ID returned is the caller's own StaffRecordID, not a new one.
                backinfo.HRStaffRecordID = staffrecord.StaffRecordID;

                // As in AddStaffRecord, the record's probation date, or NULL, replaces the staff
                // row's value.
                var sqlExProbationEndDate = "Update TP_HR_Staff Set ExProbationEndDate = :pExProbationEndDate WHERE StaffID = :pStaffID";
                OracleParameter[] parasExProbationEndDate = new OracleParameter[] 
                {
                    new OracleParameter(":pExProbationEndDate", OracleDbType.Date, staffrecord.ExProbationEndDate, ParameterDirection.Input),
                    new OracleParameter(":pStaffID", OracleDbType.Int32,staffrecord.StaffID, ParameterDirection.Input),
                };
                // Empty values become DBNull so a null date is written as SQL NULL.
                foreach (OracleParameter p in parasExProbationEndDate)
                {
                    if (string.IsNullOrEmpty(p.Value + ""))
                    {
                        p.Value = DBNull.Value;
                    }
                }
                // This row count is not added to OperateStatus.
                db.ExecuteNonQuery(sqlExProbationEndDate, parasExProbationEndDate);
                // The record update and the staff date update commit together.
                db.Commit();
                db.Disconnect();
                return backinfo;
            }
            catch (Exception ex)
            {
                // Rolls back and disconnects only if the connection is open, then rethrows so the
                // caller sees the failure.
                if (db.ConnState == ConnectionState.Open)
                {
                    db.Rollback();
                    db.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // The finally block acts only if a path left the connection open. Successful and
                // early-return paths disconnect first.
                if (db.ConnState == ConnectionState.Open)
                {
                    db.Rollback();
                    db.Disconnect();
                }
            }
        }
    }
}
