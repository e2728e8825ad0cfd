/*
 * Records employee turnover in the Oracle HR tables. Each operation uses one IDBTransaction for
 * all its statements. On success the transaction is committed and disconnected; on an exception
 * while the connection is open it is rolled back and disconnected, and the exception is rethrown.
 * SaveStaffRecordDimission saves a single turnover application after an optimistic timestamp check
 * on the staff row, and when the application is approved it also marks the staff member as left.
 * StaffTurnover takes a comma-separated list of staff IDs plus a table of staff rows, marks the
 * listed staff as left and writes one approved record per table row. ImportStaffTurnover resolves
 * imported staff codes to active staff IDs, writes records for the matches in one INSERT…SELECT,
 * then sets each match's status and turnover date.
 */
using System;
using System.Data;
using System.Text;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
	public static partial class HRModuleDAL
	{

        #region 离职、退休

        /// <summary>
        /// 添加离职记录
        /// </summary>
        /// <param name="pUserId">员工ID</param>
        /// <param name="pOPTimeStamp">员工表版本号</param>
        /// <param name="pStaffRecord">离职记录表信息</param>
        /// <param name="sUserInfo">当前用户信息</param>
        /// <param name="pStatus">操作状态 1：新增 2：修改</param>
        /// <returns>返回信息列表</returns>
        public static HRResultEntity SaveStaffRecordDimission(int pUserId, DateTime pOPTimeStamp, StaffRecordEntity pStaffRecord, SUserInfo sUserInfo, WCFConstant.FormMode pStatus)
        {
            // Result for the caller: OperateStatus holds either a status code for a rejected
            // request or the summed row counts of the writes.
            HRResultEntity hre = new HRResultEntity();
            // A null record is rejected before any connection is opened, so this path needs no
            // transaction cleanup.
            if (pStaffRecord == null)
            {
                hre.OperateStatus = (int)OperateStatus.Fail;
                return hre;
            }

            // Created outside the try so that the catch block can still check ConnState and roll
            // back.
            IDBTransaction iDBTransaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                iDBTransaction.Connect();

                #region 检查时间戳	

                // Optimistic concurrency check: a row comes back only while the staff row still
                // carries the timestamp the caller loaded, so a concurrent edit makes this return
                // nothing. SELECT * is used because the same row later supplies StaffCode,
                // StaffStatus, Jobs, OrganizationID and Post for the insert.
                string sqlstr = "SELECT * FROM TP_HR_Staff WHERE Staffid =:Staffid And OPTimeStamp= :opTimeStamp";
                var oracleParams = new OracleParameter[]
				{
					new OracleParameter(":Staffid",OracleDbType.Int32,pUserId,ParameterDirection.Input),
					new OracleParameter(":opTimeStamp",OracleDbType.TimeStamp,pOPTimeStamp,ParameterDirection.Input)
				};

                DataTable dt = iDBTransaction.GetSqlResultToDt(sqlstr, oracleParams);
                // When the staff row is stale or missing, the transaction is committed and closed
                // with nothing written, and -3 is returned to mark the timestamp mismatch.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    iDBTransaction.Commit();
                    iDBTransaction.Disconnect();
                    hre.OperateStatus = -3;
                    return hre;
                }
                #endregion

                #region 新增
                // Add mode allows only one pending application per staff member: an active
                // (ValueFlag = 1) record with ApprovalStatus 0 blocks a new one and returns -1.
                if (pStatus == WCFConstant.FormMode.Add)
                {
                    //检查是否存在提交申请的离职记录
                    string sql = "SELECT Count(*) FROM TP_HR_STAFFRECORD WHERE Staffid =:Staffid And ApprovalStatus=0 And ValueFlag = 1";
                    OracleParameter[] parasCount = new OracleParameter[]
					{
						new OracleParameter(":Staffid",OracleDbType.Int32,pUserId,ParameterDirection.Input)
					};
                    string count = iDBTransaction.GetSqlResultToStr(sql, parasCount);
                    // The count comes back as text, so it is compared with the string "0"; any
                    // other value means a pending record already exists.
                    if (count != "0")
                    {
                        iDBTransaction.Commit();
                        iDBTransaction.Disconnect();
                        hre.OperateStatus = -1;
                        return hre;

                    }

                    #region 新增离职记录sql
                    //序列
                    String newStaffRecordID = iDBTransaction.GetSqlResultToStr(@"Select SEQ_HR_STAFFRECORD_ID.nextval from dual", null);
                    // The record ID is fetched from SEQ_HR_STAFFRECORD_ID before the insert so it
                    // can be bound here and returned in HRStaffRecordID. ApprovalDate is computed
                    // in the database by FUN_CMN_GetAccountDate for the user's account instead of
                    // being bound from the client.
                    string sqlInsertRecord = " INSERT INTO TP_HR_STAFFRECORD (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,OriginalStaffStatus,OriginalJobs,OriginalOrganizationID,OriginalPost,TargetStaffStatus,TargetJobs,TargetOrganizationID,TargetPost,Applicant,Reason,Suggestion,ApprovalStatus,Approver,ApprovalDate,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID) VALUES  (:StaffRecordID,:StaffID,:StaffCode,:RecordDate,:RecordType,:OriginalStaffStatus,:OriginalJobs,:OriginalOrganizationID,:OriginalPost,:TargetStaffStatus,:TargetJobs,:TargetOrganizationID,:TargetPost,:Applicant,:Reason,:Suggestion,:ApprovalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:Remarks,:AccountID,:ValueFlag,:CreateUserID,:UpdateUserID )";

                    // Original and target columns are both filled from the current staff row, so
                    // this record stores the present status, job, organization and post unchanged;
                    // the status change itself happens only in the approval step below. StaffID
                    // comes from pStaffRecord, while the timestamp check and the status update use
                    // pUserId. The two must name the same employee for the record and the staff
                    // row to match.
                    OracleParameter[] parasInsertRecord = new OracleParameter[]
					{
						new OracleParameter(":StaffRecordID",OracleDbType.Int32,Convert.ToInt32(newStaffRecordID),ParameterDirection.Input),
						new OracleParameter(":StaffID",OracleDbType.Int32,pStaffRecord.StaffID,ParameterDirection.Input),
						new OracleParameter(":StaffCode",OracleDbType.Varchar2,dt.Rows[0]["StaffCode"].ToString(),ParameterDirection.Input),
						new OracleParameter(":RecordDate",OracleDbType.Date,pStaffRecord.RecordDate,ParameterDirection.Input),
						new OracleParameter(":RecordType",OracleDbType.Int32,6,ParameterDirection.Input),	
						new OracleParameter(":OriginalStaffStatus",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["StaffStatus"].ToString()),ParameterDirection.Input),
						new OracleParameter(":OriginalJobs",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["Jobs"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":OriginalOrganizationID",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["OrganizationID"].ToString()),ParameterDirection.Input),
						new OracleParameter(":OriginalPost",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["Post"].ToString()),ParameterDirection.Input),
						new OracleParameter(":TargetStaffStatus",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["StaffStatus"].ToString()),ParameterDirection.Input),
						new OracleParameter(":TargetJobs",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["Jobs"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":TargetOrganizationID",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["OrganizationID"].ToString()),ParameterDirection.Input),
						new OracleParameter(":TargetPost",OracleDbType.Int32,Convert.ToInt32(dt.Rows[0]["Post"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":Applicant",OracleDbType.Int32,pStaffRecord.Applicant,ParameterDirection.Input),	
						new OracleParameter(":Reason",OracleDbType.Varchar2,pStaffRecord.Reason,ParameterDirection.Input),
						new OracleParameter(":Suggestion",OracleDbType.Varchar2,pStaffRecord.Suggestion,ParameterDirection.Input),
						new OracleParameter(":ApprovalStatus",OracleDbType.Int32,pStaffRecord.ApprovalStatus,ParameterDirection.Input),
						new OracleParameter(":Approver",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
						new OracleParameter(":Remarks",OracleDbType.Varchar2,pStaffRecord.Remarks,ParameterDirection.Input),	
						new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
						new OracleParameter(":ValueFlag",OracleDbType.Int32,1,ParameterDirection.Input),
						new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
						new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
					};
                    #endregion

                    // OperateStatus becomes the inserted row count, normally 1.
                    hre.OperateStatus = iDBTransaction.ExecuteNonQuery(sqlInsertRecord, parasInsertRecord);
                    // Returns the sequence value used as the new record's key, so the caller can
                    // refer to the saved record.
                    hre.HRStaffRecordID = Convert.ToInt32(newStaffRecordID);
                }
                #endregion

                #region 修改
                else if (pStatus == WCFConstant.FormMode.Edit)
                {
                    //检查时间戳	
                    string sql = "SELECT Count(*) FROM TP_HR_STAFFRECORD WHERE StaffRecordID = :StaffRecordID And OPTimeStamp = :OPTimeStamp";
                    // Edit mode runs a second optimistic check on the record itself, using the
                    // OPTimeStamp the client read along with it.
                    OracleParameter[] parasCount = new OracleParameter[]
					{
						 new OracleParameter(":StaffRecordID",OracleDbType.Int32,pStaffRecord.StaffRecordID,ParameterDirection.Input),
						 new OracleParameter(":OPTimeStamp",OracleDbType.TimeStamp,pStaffRecord.OPTimeStamp,ParameterDirection.Input)
					};
                    string count = iDBTransaction.GetSqlResultToStr(sql, parasCount);
                    // Zero matching rows means the record was changed or removed since it was
                    // loaded; the transaction is committed and closed without writing.
                    if ("0".Equals(count))
                    {
                        iDBTransaction.Commit();
                        iDBTransaction.Disconnect();
                        hre.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                        return hre;
                    }

                    #region 修改离职记录sql
                    // Only the user-editable fields and UpdateUserID are rewritten.
                    // ApprovalStatus, StaffID and the original/target snapshot keep their stored
                    // values.
                    string sqlUPRecord = " UPDATE  TP_HR_STAFFRECORD SET RecordDate=:RecordDate,Applicant=:Applicant,Reason=:Reason,Suggestion=:Suggestion,Remarks = :Remarks,UpdateUserID=:UpdateUserID  Where StaffRecordID=:StaffRecordID";

                    OracleParameter[] parasUPRecord = new OracleParameter[]
					{										
						new OracleParameter(":RecordDate",OracleDbType.Date,pStaffRecord.RecordDate,ParameterDirection.Input),
						new OracleParameter(":Applicant",OracleDbType.Int32,pStaffRecord.Applicant,ParameterDirection.Input),	
						new OracleParameter(":Reason",OracleDbType.Varchar2,pStaffRecord.Reason,ParameterDirection.Input),
						new OracleParameter(":Suggestion",OracleDbType.Varchar2,pStaffRecord.Suggestion,ParameterDirection.Input),
						new OracleParameter(":Remarks",OracleDbType.Varchar2,pStaffRecord.Remarks,ParameterDirection.Input),	
						new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                        new OracleParameter(":StaffRecordID",OracleDbType.Int32,pStaffRecord.StaffRecordID,ParameterDirection.Input)
					};
                    #endregion

                    // OperateStatus becomes the updated row count. If pStatus is neither Add nor
                    // Edit, neither branch runs and OperateStatus is left untouched.
                    hre.OperateStatus = iDBTransaction.ExecuteNonQuery(sqlUPRecord, parasUPRecord);
                    hre.HRStaffRecordID = pStaffRecord.StaffRecordID;
                }
                #endregion


                #region 确认离职状态
                // Status 3 marks an approved application. The check reads the incoming entity, so
                // it runs after either an insert or an edit, even though the edit above leaves the
                // stored ApprovalStatus as it was.
                if (pStaffRecord.ApprovalStatus == 3)
                {
                    // Sets StaffStatus to 3 for the staff row keyed by pUserId and takes
                    // TurnoverDate from the account-date function.
                    string sqlUPStaff = " UPDATE  TP_HR_STAFF SET StaffStatus=3,TurnoverDate=FUN_CMN_GetAccountDate(:pACCOUNTID),UpdateUserID=:pUpdateUserID  Where StaffID=:pStaffID";
                    OracleParameter[] parasUPStaff = new OracleParameter[]
					{
						new OracleParameter(":pACCOUNTID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
						new OracleParameter(":pUpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
						new OracleParameter(":pStaffID",OracleDbType.Int32,pUserId,ParameterDirection.Input)
					};

                    // The staff update count is added onto the record count, so an approved insert
                    // that succeeds yields 1 + 1 = 2.
                    hre.OperateStatus += iDBTransaction.ExecuteNonQuery(sqlUPStaff, parasUPStaff);
                }
                #endregion

                // The record write and the staff update commit together; an exception before this
                // point rolls both back in the catch.
                iDBTransaction.Commit();
                iDBTransaction.Disconnect();
                return hre;
            }
            catch (Exception ex)
            {
                // Rollback is attempted only while the connection is reported open.
                if (iDBTransaction.ConnState == System.Data.ConnectionState.Open)
                {
                    iDBTransaction.Rollback();
                    iDBTransaction.Disconnect();
                }
                throw ex;
            }
        }
        #endregion

        #region 一键离职功能
        /// <summary>
        /// Bulk turnover has two inputs. The ID list in Properties["staffIDs"] drives the status
        /// update, and the rows of cre.Data.Tables[0] drive the record inserts. The two are not
        /// matched against each other, so each staff member to be processed must appear in both.
        /// </summary>
        public static ServiceResultEntity StaffTurnover(ClientRequestEntity cre, SUserInfo sUserInfo)
        {
            IDBTransaction iDBTransaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                ServiceResultEntity sre = new ServiceResultEntity();
                // string.Concat turns a missing (null) property into an empty string, so the
                // emptiness test covers both cases; this return happens before Connect.
                string ids = string.Concat(cre.Properties["staffIDs"]);
                if (ids == null || ids.Length == 0)
                {
                    sre.Status = ServiceResultStatus.参数信息不完整;
                    return sre;
                }
                // A missing or empty table ends the call with a null result, before any connection
                // is made.
                if (cre.Data == null || cre.Data.Tables.Count == 0 || cre.Data.Tables[0].Rows.Count == 0)
                {
                    sre.Message = "无员工信息";
                    return null;
                }
                DataTable dtMain = cre.Data.Tables[0];
                string sqlUpdate = string.Empty;
                iDBTransaction.Connect();
                //更新员工状态sql
                string[] idList = ids.Split(',');
                // One bind variable per ID keeps the IN list parameterised: for "12, 15" the loop
                // builds ":StaffID0,:StaffID1", bound to 12 and 15. Each part is trimmed and
                // converted to Int32, so a non-numeric entry throws and the catch rolls back.
                OracleParameter[] idParams = new OracleParameter[idList.Length];
                StringBuilder idNames = new StringBuilder();
                for (int idx = 0; idx < idList.Length; idx++)
                {
                    idParams[idx] = new OracleParameter(":StaffID" + idx, OracleDbType.Int32, Convert.ToInt32(idList[idx].Trim()), ParameterDirection.Input);
                    idNames.Append(idx == 0 ? "" : ",").Append(":StaffID" + idx);
                }
                // TurnoverDate here comes from the database clock (SYSDATE), while the record's
                // RecordDate below uses the application server's DateTime.Now.
                sqlUpdate = @" UPDATE TP_HR_Staff 
								SET StaffStatus = 3,
								TurnoverDate = SYSDATE
								WHERE StaffID IN (" + idNames + ")";
                // count is the number of staff rows switched to status 3; an ID that matches no
                // row adds nothing.
                int count = iDBTransaction.ExecuteNonQuery(sqlUpdate, idParams);

                // These values are shared by every inserted record: the applicant is the current
                // user, reason and suggestion are "-", and ApprovalStatus 3 marks the record as
                // approved.
                StaffRecordEntity turnoverRecord = new StaffRecordEntity();
                turnoverRecord.RecordDate = DateTime.Now;
                turnoverRecord.Applicant = sUserInfo.UserID;
                turnoverRecord.Reason = "-";
                turnoverRecord.Suggestion = "-";
                turnoverRecord.ApprovalStatus = 3;//已批准
                turnoverRecord.Remarks = "一键离职";

                int recordCount = 0;
                #region 写入离职记录
                //写入离职记录
                sqlUpdate = " INSERT INTO TP_HR_STAFFRECORD (StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,OriginalStaffStatus,OriginalJobs,OriginalOrganizationID,OriginalPost,TargetStaffStatus,TargetJobs,TargetOrganizationID,TargetPost,Applicant,Reason,Suggestion,ApprovalStatus,Approver,ApprovalDate,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID) VALUES  (:StaffRecordID,:StaffID,:StaffCode,:RecordDate,:RecordType,:OriginalStaffStatus,:OriginalJobs,:OriginalOrganizationID,:OriginalPost,:TargetStaffStatus,:TargetJobs,:TargetOrganizationID,:TargetPost,:Applicant,:Reason,:Suggestion,:ApprovalStatus,:Approver,FUN_CMN_GetAccountDate(:ACCOUNTID),:Remarks,:AccountID,:ValueFlag,:CreateUserID,:UpdateUserID )";
                string newStaffRecordID = string.Empty;
                // Each table row gets one sequence fetch and one INSERT. Every row must carry
                // staffID, StaffCode, StaffStatus, Jobs, OrganizationID and Post. A missing or
                // non-numeric value throws and rolls back the whole batch, including the status
                // update above.
                foreach (DataRow dr in dtMain.Rows)
                {
                    //询编码
                    newStaffRecordID = iDBTransaction.GetSqlResultToStr(@"Select SEQ_HR_STAFFRECORD_ID.nextval from dual", null);
                    // Original values come from the client row as sent. Target status is fixed at
                    // 3, and job, organization and post are carried over unchanged.
                    OracleParameter[] parasInsertRecord = new OracleParameter[]
					{
						new OracleParameter(":StaffRecordID",OracleDbType.Int32,Convert.ToInt32(newStaffRecordID),ParameterDirection.Input),
						new OracleParameter(":StaffID",OracleDbType.Int32,Convert.ToInt32(dr["staffID"]),ParameterDirection.Input),
						new OracleParameter(":StaffCode",OracleDbType.Varchar2,dr["StaffCode"].ToString(),ParameterDirection.Input),
						new OracleParameter(":RecordDate",OracleDbType.Date,turnoverRecord.RecordDate,ParameterDirection.Input),
						new OracleParameter(":RecordType",OracleDbType.Int32,6,ParameterDirection.Input),	
						new OracleParameter(":OriginalStaffStatus",OracleDbType.Int32,Convert.ToInt32(dr["StaffStatus"].ToString()),ParameterDirection.Input),
						new OracleParameter(":OriginalJobs",OracleDbType.Int32,Convert.ToInt32(dr["Jobs"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":OriginalOrganizationID",OracleDbType.Int32,Convert.ToInt32(dr["OrganizationID"].ToString()),ParameterDirection.Input),
						new OracleParameter(":OriginalPost",OracleDbType.Int32,Convert.ToInt32(dr["Post"].ToString()),ParameterDirection.Input),
						new OracleParameter(":TargetStaffStatus",OracleDbType.Int32,3,ParameterDirection.Input),
						new OracleParameter(":TargetJobs",OracleDbType.Int32,Convert.ToInt32(dr["Jobs"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":TargetOrganizationID",OracleDbType.Int32,Convert.ToInt32(dr["OrganizationID"].ToString()),ParameterDirection.Input),
						new OracleParameter(":TargetPost",OracleDbType.Int32,Convert.ToInt32(dr["Post"].ToString()),ParameterDirection.Input),						
						new OracleParameter(":Applicant",OracleDbType.Int32,turnoverRecord.Applicant,ParameterDirection.Input),	
						new OracleParameter(":Reason",OracleDbType.Varchar2,turnoverRecord.Reason,ParameterDirection.Input),
						new OracleParameter(":Suggestion",OracleDbType.Varchar2,turnoverRecord.Suggestion,ParameterDirection.Input),
						new OracleParameter(":ApprovalStatus",OracleDbType.Int32,turnoverRecord.ApprovalStatus,ParameterDirection.Input),
						new OracleParameter(":Approver",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
						new OracleParameter(":Remarks",OracleDbType.Varchar2,turnoverRecord.Remarks,ParameterDirection.Input),	
						new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
						new OracleParameter(":ValueFlag",OracleDbType.Int32,1,ParameterDirection.Input),
						new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
						new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
					};
                    // recordCount is overwritten on each pass, so after the loop it holds only the
                    // last row's insert count.
                    recordCount = iDBTransaction.ExecuteNonQuery(sqlUpdate, parasInsertRecord);
                }

                #endregion

                // The status update and all records commit as one unit.
                iDBTransaction.Commit();
                iDBTransaction.Disconnect();
                // Success needs at least one staff row updated and a row written by the last
                // insert; otherwise sre keeps whatever Status it was created with.
                if (count > 0 && recordCount > 0)
                {
                    sre.Status = ServiceResultStatus.Succees;
                }
                return sre;
            }
            catch (Exception ex)
            {
                if (iDBTransaction.ConnState == System.Data.ConnectionState.Open)
                {
                    iDBTransaction.Rollback();
                    iDBTransaction.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // Runs on every exit from the try and rolls back and disconnects any connection
                // still reported open.
                if (iDBTransaction.ConnState == System.Data.ConnectionState.Open)
                {
                    iDBTransaction.Rollback();
                    iDBTransaction.Disconnect();
                }
            }
        }

        #endregion

        #region 一键导入离职功能
        /// <summary>
        /// The import runs in four steps: staff codes from the imported table are resolved to
        /// active staff IDs, one INSERT…SELECT writes records for all matches, each match then gets
        /// its own status and turnover-date update, and unmatched codes are reported after the
        /// commit.
        /// </summary>
        public static ServiceResultEntity ImportStaffTurnover(ClientRequestEntity cre, SUserInfo sUserInfo)
        {
            IDBTransaction iDBTransaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                ServiceResultEntity sre = new ServiceResultEntity();
                // Missing or empty data returns null before any connection is opened.
                if (cre.Data == null || cre.Data.Tables.Count == 0 || cre.Data.Tables[0].Rows.Count == 0)
                {
                    sre.Message = "无员工信息";
                    return null;
                }
                DataTable dtMain = cre.Data.Tables[0];
                // Adds the column that carries each row's resolved StaffID.
                // DataColumnCollection.Add throws if the imported table already has a column of
                // that name, and that happens before Connect.
                dtMain.Columns.Add("StaffID", typeof(int));
                string sqlUpdate = string.Empty;
                iDBTransaction.Connect();

                StringBuilder sb = new StringBuilder();
                string sqlSelect = string.Empty;
                foreach (DataRow dr in dtMain.Rows)
                {
                    // Only active staff match: rows with StaffStatus 3 or a ValueFlag other than 1
                    // are excluded. Re-importing the same file therefore finds nothing for codes
                    // already processed, and those codes are reported as unmatched.
                    sqlSelect = @"SELECT StaffID FROM TP_HR_Staff 
									WHERE StaffStatus <> 3 AND ValueFlag = 1 
									AND StaffCode = :StaffCode";
                    OracleParameter[] pCode = new OracleParameter[]
					{
						new OracleParameter(":StaffCode",OracleDbType.Varchar2,dr["员工编码"] + "",ParameterDirection.Input)
					};
                    DataTable dt = iDBTransaction.GetSqlResultToDt(sqlSelect, pCode);
                    // The first match wins. Its ID is stored on the row and appended to sre.Result
                    // with a trailing comma; for example, 101 then 102 give "101,102,".
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        dr["StaffID"] = dt.Rows[0][0];
                        sre.Result += dr["StaffID"] + ",";
                    }
                    else
                    {
                        // DBNull marks the row to be skipped by the update loop, and the code is
                        // collected for the message built after the commit.
                        dr["StaffID"] = DBNull.Value;
                        sb.Append(dr["员工编码"] + ",");
                    }
                }

                // Removes the trailing comma ("101,102," becomes "101,102"); string.Concat turns a
                // Result that was never set into an empty string when nothing matched.
                sre.Result = string.Concat(sre.Result).TrimEnd(',');

                StaffRecordEntity turnoverRecord = new StaffRecordEntity();
                turnoverRecord.RecordDate = DateTime.Now;
                turnoverRecord.Applicant = sUserInfo.UserID;
                turnoverRecord.Reason = "-";
                turnoverRecord.Suggestion = "-";
                turnoverRecord.ApprovalStatus = 3;//已批准
                turnoverRecord.Remarks = "一键导入离职";

                int recordCount = 0;
                // The IN list is the comma-joined ID string, and every original-snapshot column is
                // read from TP_HR_STAFF inside the same statement. This must run before the update
                // loop, so that OriginalStaffStatus captures the status before turnover rather
                // than 3. A code listed twice puts the same ID in the list twice, but IN matches
                // each staff row once, so one record is written per staff member. RecordDate and
                // ApprovalDate are SYSDATE here.
                sqlUpdate = "INSERT INTO TP_HR_STAFFRECORD(StaffRecordID,StaffID,StaffCode,RecordDate,RecordType,OriginalStaffStatus,OriginalJobs,OriginalOrganizationID,OriginalPost,TargetStaffStatus,TargetJobs,TargetOrganizationID,TargetPost,Applicant,Reason,Suggestion,ApprovalStatus,Approver,ApprovalDate,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID) SELECT SEQ_HR_STAFFRECORD_ID.nextval,StaffID,StaffCode,SYSDATE,:RecordType,StaffStatus,Jobs,OrganizationID,POST,:TargetStaffStatus,Jobs,OrganizationID,POST,:Applicant,:Reason,:Suggestion,:ApprovalStatus,:Approver,SYSDATE,:Remarks,:AccountID,:ValueFlag,:CreateUserID,:UpdateUserID FROM TP_HR_STAFF WHERE StaffID IN (" + sre.Result + ")";
                OracleParameter[] parasInsertRecord = new OracleParameter[]
				{
					new OracleParameter(":RecordType",OracleDbType.Int32,6,ParameterDirection.Input),
					new OracleParameter(":TargetStaffStatus",OracleDbType.Int32,3,ParameterDirection.Input),
					new OracleParameter(":Applicant",OracleDbType.Int32,turnoverRecord.Applicant,ParameterDirection.Input),	
					new OracleParameter(":Reason",OracleDbType.Varchar2,turnoverRecord.Reason,ParameterDirection.Input),
					new OracleParameter(":Suggestion",OracleDbType.Varchar2,turnoverRecord.Suggestion,ParameterDirection.Input),
					new OracleParameter(":ApprovalStatus",OracleDbType.Int32,turnoverRecord.ApprovalStatus,ParameterDirection.Input),
					new OracleParameter(":Approver",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
					new OracleParameter(":Remarks",OracleDbType.Varchar2,turnoverRecord.Remarks,ParameterDirection.Input),	
					new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
					new OracleParameter(":ValueFlag",OracleDbType.Int32,1,ParameterDirection.Input),
					new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
					new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)
				};

                // Skipped when nothing matched, since an empty IN () list is not valid SQL;
                // recordCount then stays 0.
                if (sre.Result.Length > 0)
                    recordCount = iDBTransaction.ExecuteNonQuery(sqlUpdate, parasInsertRecord);

                int count = 0;
                sqlUpdate = string.Empty;
                IDataParameter[] ip = null;
                // The second pass sends one UPDATE per matched row. A code repeated in the file
                // updates that staff member once per occurrence, and the date from the last
                // occurrence wins.
                foreach (DataRow dr in dtMain.Rows)
                {
                    if (dr["StaffID"] == DBNull.Value)
                    {
                        continue;
                    }
                    // The turnover date comes from the row's leave-date column; an empty or
                    // unparseable value falls back to the server's current time.
                    DateTime date;
                    //离职日期
                    if (!DateTime.TryParse(dr["离职日期"] + "", out date))
                    {
                        date = DateTime.Now;
                    }
                    //更新员工状态sql
                    sqlUpdate = @" UPDATE TP_HR_Staff 
									SET StaffStatus = 3,
									TurnoverDate = :TurnoverDate
									WHERE StaffID = :StaffID";
                    // StaffID is bound from the value copied from the lookup result onto the row.
                    ip = new OracleParameter[]
				{
					new OracleParameter(":TurnoverDate",OracleDbType.Date,date,ParameterDirection.Input),
					new OracleParameter(":StaffID",OracleDbType.Int32,dr["StaffID"],ParameterDirection.Input)
				};
                    // count totals the staff rows updated across all matched rows.
                    count += iDBTransaction.ExecuteNonQuery(sqlUpdate, ip);
                }


                // Matched rows are committed even when some codes did not match; the partial
                // outcome is reported below instead of being rolled back.
                iDBTransaction.Commit();
                iDBTransaction.Disconnect();

                if (sb != null && sb.Length > 0)
                {
                    sre.Status = ServiceResultStatus.参数信息不完整;
                    // The message lists the unmatched codes, with the last trailing comma cut off
                    // by ToString(0, Length - 1). The status reports incomplete input even though
                    // the matched staff are already saved.
                    sre.Message = "以下员工编码在系统中不存在或已离职或停用（其他已导入）:" + System.Environment.NewLine + sb.ToString(0, sb.Length - 1);
                    return sre;
                }
                // Full success needs every code to have matched, at least one staff row to have
                // been updated, and the INSERT…SELECT to have written at least one record.
                if (count > 0 && recordCount > 0)
                {
                    sre.Status = ServiceResultStatus.Succees;
                }
                return sre;
            }
            catch (Exception ex)
            {
                if (iDBTransaction.ConnState == System.Data.ConnectionState.Open)
                {
                    iDBTransaction.Rollback();
                    iDBTransaction.Disconnect();
                }
                throw ex;
            }
            finally
            {
                // Runs on every exit from the try and rolls back and disconnects any connection
                // still reported open.
                if (iDBTransaction.ConnState == System.Data.ConnectionState.Open)
                {
                    iDBTransaction.Rollback();
                    iDBTransaction.Disconnect();
                }
            }
        }

        #endregion
    }
}
