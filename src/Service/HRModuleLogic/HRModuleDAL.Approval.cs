/*
 * Records an HR approval decision and closes out a probation period, writing only through the
 * transaction the caller passes in. UpdateHRApprovalInfo first inserts a history row into
 * TP_HR_HRAPPROVAL and then stamps the matching TP_HR_STAFFRECORD row with status, approver and
 * approval date. UpdateHRStaffProbation looks up the newest probation row for a staff member and
 * job and sets its end date. Every date here comes from the database function
 * FUN_CMN_GetAccountDate for the user's account, not from the local clock.
 */
using System;
using System.Data;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Oracle.DataAccess.Client;


namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    /// <summary>
    /// 人力资源模块-DAL
    /// </summary>
    public static partial class HRModuleDAL
    {
        #region PublicMethod

        /// <summary>
        /// Takes the record type and ID from the first row of pStaffRecord only, so that table must
        /// have at least one row or Rows[0] throws; pStaff is not read. Returns the sum of rows
        /// affected by the insert and the update, e.g. 2 when both touch one row.
        /// </summary>
        private static int UpdateHRApprovalInfo(DataTable pStaff, DataTable pStaffRecord, bool pState, string pMemo, SUserInfo sUserInfo, IDBTransaction pTrConn)
        {
            int nAffectedRows = 0;//受影响的行数
            // Convert.ToInt32 throws if RecordType or StaffRecordID is DBNull.
            int nType = Convert.ToInt32(pStaffRecord.Rows[0]["RecordType"]);
            int nStaffRecordID = Convert.ToInt32(pStaffRecord.Rows[0]["StaffRecordID"]);
            // The two tables encode the decision differently: approval writes RESULT 1 to the
            // history row and ApprovalStatus 3 to the staff record, while rejection writes 0 and
            // 2. Change these as a pair.
            int nHRApprovalState = pState ? 1 : 0;//审核状态
            int nHRApprovalResult = pState ? 3 : 2;//审核结果

            const string strInsert = "INSERT INTO TP_HR_HRAPPROVAL "
                                    + " ( RECORDTYPE "
                                    + " ,STAFFRECORDID "
                                    + " ,SUGGESTION "
                                    + " ,RESULT "
                                    + " ,REMARKS "
                                    + " ,ACCOUNTID "
                                    + " ,VALUEFLAG "
                                    + " ,CREATEUSERID "
                                    + " ,UPDATEUSERID)"
                                    + " VALUES "
                                    + " (:pRECORDTYPE,:pSTAFFRECORDID,:pSUGGESTION,:pRESULT,:pREMARKS,:pACCOUNTID,:pVALUEFLAG,:pCREATEUSERID,:pUPDATEUSERID )";
            OracleParameter[] cmdParm1 ={
                                       new OracleParameter(":pRECORDTYPE",OracleDbType.Int32,nType,ParameterDirection.Input),
                                       new OracleParameter(":pSTAFFRECORDID",OracleDbType.Int32,nStaffRecordID,ParameterDirection.Input),
                                       new OracleParameter(":pSUGGESTION",OracleDbType.Varchar2,pMemo,ParameterDirection.Input),
                                       new OracleParameter(":pRESULT",OracleDbType.Int32,nHRApprovalState,ParameterDirection.Input),
                                       new OracleParameter(":pREMARKS",OracleDbType.Varchar2,"",ParameterDirection.Input),
                                       new OracleParameter(":pACCOUNTID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                       new OracleParameter(":pVALUEFLAG",OracleDbType.Int32,1,ParameterDirection.Input),
                                       new OracleParameter(":pCREATEUSERID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                       new OracleParameter(":pUPDATEUSERID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                              };

            // The insert and the update both run on pTrConn, so whether they commit or roll back
            // together depends on the caller's transaction.
            nAffectedRows += pTrConn.ExecuteNonQuery(strInsert, cmdParm1);


            // Approver and UpdateUserID are both set to the acting user.
            const string strSql = " UPDATE  TP_HR_STAFFRECORD"
                                + " SET ApprovalStatus=:pApprovalStatus"
                                + ",Approver=:pApprover"
                                + ",ApprovalDate=FUN_CMN_GetAccountDate(:ACCOUNTID)"
                                + ",UpdateUserID=:pUpdateUserID "
                                + " Where StaffRecordID=:pStaffRecordID";

            OracleParameter[] cmdParm2 = {
                                                 new OracleParameter(":pApprovalStatus",OracleDbType.Int32,nHRApprovalResult,ParameterDirection.Input),
                                                 new OracleParameter(":pApprover",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                 new OracleParameter(":ACCOUNTID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                                 new OracleParameter(":pUpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                 new OracleParameter(":pStaffRecordID",OracleDbType.Int32,nStaffRecordID,ParameterDirection.Input)
                                                          };


            // If no staff record has this ID, the update affects 0 rows without error and the
            // method returns 1.
            nAffectedRows += pTrConn.ExecuteNonQuery(strSql, cmdParm2);

            return nAffectedRows;
        }

        #endregion

        /// <summary>
        /// Ends only the probation with the highest ProbationID for the staff member and job; any
        /// earlier rows keep their end dates.
        /// </summary>
        private static void UpdateHRStaffProbation(int pStaffID, int pJobsID, SUserInfo sUserInfo, IDBTransaction pTrConn)
        {
            string selProbationIDSql = "SELECT MAX(ProbationID) FROM TP_HR_StaffProbation "
                        + " WHERE StaffID = :pStaffID AND JobsID = :pJobsID";

            OracleParameter[] cmdParam = {
                                                 new OracleParameter(":pStaffID",OracleDbType.Int32,pStaffID,ParameterDirection.Input),
                                                 new OracleParameter(":pJobsID",OracleDbType.Int32,pJobsID,ParameterDirection.Input)
                                                          };
            // MAX yields NULL when no probation row matches, and the update below runs only if the
            // returned string is non-empty.
            string val = pTrConn.GetSqlResultToStr(selProbationIDSql, cmdParam);
            if (!string.IsNullOrEmpty(val))
            {
                // The MAX result is read back as a string, so it must parse as an integer here or
                // Convert.ToInt32 throws.
                int nProbationID = Convert.ToInt32(val);
                string updSql = "UPDATE TP_HR_StaffProbation SET EndDate = FUN_CMN_GetAccountDate(:pAccountID),"
                            + " UpdateUserID = :pUpdateUserID "
                            + " WHERE ProbationID = :pProbationID";
                OracleParameter[] cmdParm = {
                                                new OracleParameter(":pAccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                                new OracleParameter(":pUpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                                                new OracleParameter(":pProbationID",OracleDbType.Int32,nProbationID,ParameterDirection.Input)
                                            };
                // The affected row count is discarded.
                pTrConn.ExecuteNonQuery(updSql, cmdParm);
            }
        }


    }
}
