/*
 * Serves the HR module's data reads and two import paths as ADO.NET DataSets: staff searches and
 * lookups, staff-change records, photos, attendance, administrative deductions, meal orders, and
 * salary settlement. Every public method opens its own Oracle connection. It then either calls a
 * stored procedure whose results come back through output ref cursors, or runs inline SQL with
 * bound or appended values. A finally block closes the connection whenever it is still open. Most
 * queries are limited to the AccountID carried in SUserInfo. The attendance edit method and the
 * two spreadsheet-import methods go further and build rows in memory, merging generated or
 * imported values with database lookups. The attendance paths share one private helper that drops
 * days already settled, and it runs on the caller's open connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule;
using Oracle.DataAccess.Client;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Basics.Library;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using static Brisalin.LANLEVO.PRD.WCF.DataModels.WCFConstant;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    /// <summary>
    /// The class holds no fields, so no state carries from one call to the next. Only the private
    /// settlement check uses a connection opened by someone else, the public method that calls it.
    /// Each catch block rethrows the exception, so the finally block still closes the connection
    /// before the exception reaches the caller.
    /// </summary>
    public static class HRModuleLogic
    {
        /// <summary>
        /// 查询员工信息
        /// </summary>
        /// <param name="pSearchStaff"></param>
        /// <returns></returns>
        public static DataSet SearchHrStaff(SearchStaffEntity pSearchStaff, SUserInfo sUserInfo)
        {
            // The connection is created before the try so that the finally block can reach it. It
            // is opened only after every parameter is built, so a failure while building them
            // leaves nothing open, and the finally block's state check then skips Close.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // Turns the nullable ValueFlag into the text the procedure takes: true gives "1"
                // and false gives "0". A null ValueFlag leaves the initial empty string in place,
                // and that empty string is what gets sent.
                string valueFlagStr = "";
                if (pSearchStaff.ValueFlag!=null)
                {
                    if (pSearchStaff.ValueFlag.Value)
                    {
                        valueFlagStr = "1";
                    }
                    else
                    {
                        valueFlagStr = "0";
                    }
                }
                // The record-ID array is flattened into a single string by
                // DataConvert.ConvertListToSqlInWhere and sent as one VARCHAR2 argument. When the
                // array is null or has no elements, the conversion is skipped and the empty string
                // is sent instead.
                string sIDList = string.Empty;
                if (pSearchStaff.RStaffRecordIDList != null && pSearchStaff.RStaffRecordIDList.Length > 0)
                {
                    sIDList = DataConvert.ConvertListToSqlInWhere(pSearchStaff.RStaffRecordIDList);
                }

                // These parameters must agree with PRO_HR_SearchHrStaff's argument list in name,
                // type and order. Every search field of the entity is passed through unchanged,
                // nulls included. The last entry is the RefCursor output that carries the matching
                // staff rows back.
                OracleParameter[] parms = new OracleParameter[]
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter("in_sStaffID",OracleDbType.Int32,pSearchStaff.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sStaffCode",OracleDbType.Varchar2,pSearchStaff.StaffCode,ParameterDirection.Input),
                    new OracleParameter("in_sStaffName",OracleDbType.Varchar2,pSearchStaff.StaffName,ParameterDirection.Input),
                    new OracleParameter("in_sIDCardNo",OracleDbType.Varchar2,pSearchStaff.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sStartBirthday",OracleDbType.Date,pSearchStaff.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sEndBirthday",OracleDbType.Date,pSearchStaff.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sGender",OracleDbType.Varchar2,pSearchStaff.Gender,ParameterDirection.Input),
                    new OracleParameter("in_sMaritalStatus",OracleDbType.Int32,pSearchStaff.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sHomeTown",OracleDbType.Varchar2,pSearchStaff.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_sPolicitalStatus",OracleDbType.Varchar2,pSearchStaff.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sNational",OracleDbType.Int32,pSearchStaff.National,ParameterDirection.Input),
                    new OracleParameter("in_sEducational",OracleDbType.Int32,pSearchStaff.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sGraduated",OracleDbType.Varchar2,pSearchStaff.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sSpecialField",OracleDbType.Varchar2,pSearchStaff.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_sTelephone",OracleDbType.Varchar2,pSearchStaff.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_sValueFlag",OracleDbType.Varchar2,valueFlagStr,ParameterDirection.Input),
                    new OracleParameter("in_sIDList",OracleDbType.Varchar2,sIDList,ParameterDirection.Input),
                    new OracleParameter("in_staffStatusArray",OracleDbType.Varchar2,pSearchStaff.StaffStatusArray,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                conn.Open();
                // The returned DataSet is whatever the connection wrapper builds from the
                // out_result cursor. This method adds no tables or rows to it.
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_SearchHrStaff", parms);
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The state check matters because Open may never have run, or may have thrown
                // before the connection opened. Close is called only on a connection that actually
                // reached the Open state.
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// 通过员工编码，查询员工
        /// </summary>
        /// <param name="staffCode"></param>
        /// <returns></returns>
        public static DataSet IsExistsStaffCode(string staffCode, SUserInfo sUserInfo)
        {
            // Returns a DataSet rather than a bool, so existence is read from whether the first
            // table has any rows. The query selects a constant 1 per match, so a code stored twice
            // within the same account yields two rows. Codes belonging to other accounts never
            // match, because accountID is part of the filter.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                string sql = "select 1 from TP_HR_STAFF where accountID=:accountID and staffCode=:staffCode";
                OracleParameter[] parms =
                {
                    new OracleParameter(":accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":staffCode",OracleDbType.Varchar2,staffCode,ParameterDirection.Input)
                };
                DataSet ds = conn.GetSqlResultToDs(sql, parms);
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// 通过员工ID查询员工数据
        /// </summary>
        /// <param name="staffid"></param>
        /// <returns></returns>
        public static DataSet GetRowData(int staffid)
        {
            // Reads one staff row by staffID with no account filter. The left joins keep the staff
            // row even when its job, organization, post or status has no match; the corresponding
            // name columns are then null. An ID that matches nothing returns a DataSet whose table
            // is empty. Because of staff.*, the column set follows whatever TP_HR_STAFF defines.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                // staffid is an int and is appended to the SQL as its decimal text; for example,
                // 42 ends the statement with "staff.staffID=42". That is why no parameter array is
                // passed for this query.
                string sql = @"select staff.*,jobs.jobsname,organ.organizationname,
                                     p.postname,ss.staffstatusname
                                     from TP_HR_STAFF staff
                                     Left join TP_MST_Jobs jobs
                                     on staff.jobs = jobs.jobsid
                                     Left join TP_MST_Organization organ
                                     on staff.organizationid = organ.organizationid
                                     Left join TP_MST_Post p
                                     on staff.post = p.postid
                                     Left join TP_SYS_StaffStatus ss
                                     on staff.staffstatus = ss.staffstatusid
                                     where staff.staffID=" + staffid;
                DataSet ds = conn.GetSqlResultToDs(sql, null);

                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #region 员工查询

        /// <summary>
        /// 根据员工查询员工图片
        /// </summary>
        /// <param name="sUserInfo"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        public static DataSet GetImageByStaffId(SUserInfo sUserInfo, int staffId)
        {
            // Returns every TP_HR_STAFFPHOTO row for the given staff within the caller's account.
            // SELECT * means the columns follow the table's definition. A staff member with no
            // stored photo yields an empty table.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                //员工照片
                string sql = @"SELECT * FROM TP_HR_STAFFPHOTO  WHERE staffid=: staffID AND accountID=:accountID";
                OracleParameter[] parms =
                {
                    new OracleParameter(":staffID",OracleDbType.Int32,staffId,ParameterDirection.Input),
                    new OracleParameter(":accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                };
                return conn.GetSqlResultToDs(sql, parms);

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #endregion

        #region 申请用户

        /// <summary>
        /// 员工查询
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static DataSet SearchHrStaffInfo(int userId, SUserInfo sUserInfo)
        {
            // Finds the staff member linked to a login user. TP_MST_UserStaff maps users to staff,
            // and the second join to TP_MST_Jobs reads the job recorded on that mapping (Ujobsid),
            // returned as UJobsName and UJobsId next to the staff's own job. Although every join
            // is a LEFT join, the WHERE test on TUser.Userid removes any staff row without a
            // linked user. Only staff status 1 or 2 is kept.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                // The CASE turns staffStatus 0 to 3 into display labels (not yet hired, probation,
                // regular, resigned), and any other value into an empty label. Remarks is returned
                // as an empty literal column, so the result has that column even though no table
                // supplies it.
                string sql = " SELECT TUser.userid,Staff.Staffid,Staff.Staffname,Staff.Organizationid,  Staff.Jobs,"
                  + "  Staff.Staffstatus,Staff.Staffcode,'' Remarks,  (CASE Staff.staffStatus  WHEN 0 THEN '未入职'  WHEN 1 THEN '试用 '"
                  + "  WHEN 2 THEN '转正'  WHEN 3 THEN '离职'  ELSE '' END) AS staffStatusName,  Jobs.Jobsname,Org.Organizationname,TUser.UserCode"
                  + "  ,TUserJobs.Jobsname as UJobsName,TUserJobs.JobsId as UJobsId"
                  + "  FROM TP_HR_Staff Staff "
                  + "  LEFT JOIN TP_MST_Jobs Jobs ON Jobs.Jobsid = Staff.Jobs "
                  + "  LEFT JOIN TP_MST_Organization Org ON Org.Organizationid = Staff.Organizationid "
                  + "  LEFT JOIN TP_MST_UserStaff TUserStaff on TUserStaff.StaffID = Staff.StaffID "
                  + "  LEFT JOIN TP_MST_User TUser on TUserStaff.Userid = TUser.Userid"
                  + " LEFT JOIN TP_MST_Jobs TUserJobs on TUserJobs.Jobsid = TUserStaff.Ujobsid"
                  + "  WHERE Staff.Accountid = :accountID "
                  + "  AND TUser.Userid  = :userId "
                  + "  AND Staff.Staffstatus in(1,2)";

                OracleParameter[] parms =
                {
                    new OracleParameter(":accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":userId",OracleDbType.Int32,userId,ParameterDirection.Input),
                };
                DataSet ds = conn.GetSqlResultToDs(sql, parms);

                return ds;

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }
        #endregion

        #region 员工选择

        /// <summary>
        /// 员工查询
        /// </summary>
        /// <param name="searchStaffEntity"></param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static DataSet SearchStaffInfo(SearchStaffEntity searchStaffEntity, SUserInfo sUserInfo)
        {
            // Lists staff whose status is 1 or 2, which the CASE labels as probation and regular,
            // within the caller's account. Optional filters cover job, staff code and staff name.
            // The joins add job, organization and post names, and Sel is a constant 0 on every
            // row.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                // The job filter is optional inside the SQL itself. When Jobs is null, ":jobs is
                // null" holds for every row, so all jobs pass. When Jobs is 5, only rows with
                // Staff.Jobs = 5 remain.
                string sql = " SELECT Staff.Staffid,Staff.Staffname,Staff.Organizationid,  Staff.Jobs,"
                  + "  Staff.Staffstatus,Staff.Staffcode, Staff.Post,  (CASE Staff.staffStatus  WHEN 0 THEN '未入职'  WHEN 1 THEN '试用 '"
                  + "  WHEN 2 THEN '转正'  WHEN 3 THEN '离职'  ELSE '' END) AS staffStatusName,  Jobs.Jobsname,Org.Organizationname,Org.OrganizationFullName"
                  + ",Post.PostName,0 Sel"
                  + "  FROM TP_HR_Staff Staff"
                  + "  LEFT JOIN TP_MST_Jobs Jobs ON  Jobs.Jobsid = Staff.Jobs "
                  + "  LEFT JOIN TP_MST_Organization Org ON Org.Organizationid = Staff.Organizationid "
                  + "  LEFT JOIN TP_MST_Post Post on Post.Postid = Staff.Post "
                  + "  WHERE Staff.Accountid = :accountID "
                  + "  AND Staff.Staffstatus in(1,2)"
                  + "  AND (Staff.Jobs = :jobs OR :jobs is null)";

                // The code and name conditions are appended only for non-empty input, and each
                // matches anywhere in the value; for example, StaffName "an" becomes like '%an%'.
                // Their parameters are collected in a separate list so they can be appended after
                // the fixed ones, in the same order as their placeholders appear in the text.
                List<OracleParameter> likeParms = new List<OracleParameter>();
                if (!string.IsNullOrEmpty(searchStaffEntity.StaffCode))
                {
                    sql = sql + " AND Staff.Staffcode like '%' || :staffCode || '%'";
                    likeParms.Add(new OracleParameter(":staffCode",OracleDbType.Varchar2,searchStaffEntity.StaffCode,ParameterDirection.Input));
                }
                if (!string.IsNullOrEmpty(searchStaffEntity.StaffName))
                {
                    sql = sql + " AND Staff.Staffname like '%' || :staffName || '%'";
                    likeParms.Add(new OracleParameter(":staffName",OracleDbType.Varchar2,searchStaffEntity.StaffName,ParameterDirection.Input));
                }

                // :jobs appears twice in the SQL and is supplied twice with the same value, so
                // there is one parameter per placeholder occurrence. The final sequence is
                // accountID, jobs, jobs, then staffCode and staffName when those conditions were
                // added.
                List<OracleParameter> parms = new List<OracleParameter>
                {
                    new OracleParameter(":accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":jobs",OracleDbType.Int32,searchStaffEntity.Jobs,ParameterDirection.Input),
                    new OracleParameter(":jobs",OracleDbType.Int32,searchStaffEntity.Jobs,ParameterDirection.Input)
                };
                parms.AddRange(likeParms);
                DataSet ds = conn.GetSqlResultToDs(sql, parms.ToArray());

                return ds;

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #endregion

        #region 员工异动

        /// <summary>
        /// 通过员工异动ID查询员工异动数据
        /// </summary>
        /// <param name="staffrecordid"></param>
        /// <returns></returns>
        public static DataSet GetStaffRecorsRowData(int staffrecordid)
        {
            // Loads one staff-change record by its ID with no account filter. The organization
            // join follows OriginalOrganizationID. TP_HR_STAFF is joined twice: once on Applicant
            // to give ApplicantName, and once, as alias A, on the record's StaffID to give
            // StaffName. An unknown ID yields an empty table.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                // staffrecordid is appended as decimal text; for example, 15 ends the statement
                // with "StaffRecordID=15". No parameters are passed.
                string sql = "select TP_HR_STAFFRECORD.*,tp_mst_organization.organizationcode, tp_mst_organization.organizationname,TP_HR_STAFF.StaffName as ApplicantName,A.StaffName from TP_HR_STAFFRECORD left join tp_mst_organization " +
                            " on TP_HR_STAFFRECORD.OriginalOrganizationID=tp_mst_organization.organizationid left join TP_HR_STAFF on TP_HR_STAFFRECORD.Applicant=TP_HR_STAFF.StaffID " +
                            " left join TP_HR_STAFF A on TP_HR_STAFFRECORD.StaffID=A.StaffID " +
                            "where TP_HR_STAFFRECORD.StaffRecordID=" + staffrecordid;
                DataSet ds = conn.GetSqlResultToDs(sql, null);

                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #endregion

        #region 员工考勤

        public static DataSet SearcStaffAttendance(SearchAttendanceEntity searchAttendanceEntity, SUserInfo sUserInfo)
        {
            // Passes every attendance filter field to PRO_HR_StaffAttendance unchanged, nulls
            // included, and returns the cursor result as the wrapper delivers it.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();

                // The same 21 parameters, in the same order, are also built in
                // SearcStaffAttendanceForEdit and GetStaffAttendanceInfoForExcel. Any change to
                // the procedure's arguments therefore has to be made in all three places.
                OracleParameter[] parms =
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),                 
                    new OracleParameter("in_StaffID",OracleDbType.Int32,searchAttendanceEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sIDCardNo",OracleDbType.Varchar2,searchAttendanceEntity.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sStartBirthday",OracleDbType.Date,searchAttendanceEntity.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sEndBirthday",OracleDbType.Date,searchAttendanceEntity.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sGender",OracleDbType.Varchar2,searchAttendanceEntity.Gender,ParameterDirection.Input),
                    new OracleParameter("in_sMaritalStatus",OracleDbType.Int32,searchAttendanceEntity.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sHomeTown",OracleDbType.Varchar2,searchAttendanceEntity.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_sPolicitalStatus",OracleDbType.Varchar2,searchAttendanceEntity.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sNational",OracleDbType.Int32,searchAttendanceEntity.National,ParameterDirection.Input),
                    new OracleParameter("in_sEducational",OracleDbType.Int32,searchAttendanceEntity.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sGraduated",OracleDbType.Varchar2,searchAttendanceEntity.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sSpecialField",OracleDbType.Varchar2,searchAttendanceEntity.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_sTelephone",OracleDbType.Varchar2,searchAttendanceEntity.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_sStartAttendanceDate",OracleDbType.Date,searchAttendanceEntity.StartAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sEndAttendanceDate",OracleDbType.Date,searchAttendanceEntity.EndAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sCardNumber",OracleDbType.Varchar2,searchAttendanceEntity.CardNumber,ParameterDirection.Input),
                    new OracleParameter("in_sAttendanceStatus",OracleDbType.Char,searchAttendanceEntity.AttendanceStatus,ParameterDirection.Input),
                    new OracleParameter("in_sAbsenceReason",OracleDbType.Char,searchAttendanceEntity.AbsenceReason,ParameterDirection.Input),
                    new OracleParameter("in_sSettlementFlag",OracleDbType.Char,searchAttendanceEntity.SettlementFlag,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                return conn.ExecStoredProcedure("PRO_HR_StaffAttendance", parms);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        public static DataSet SearcStaffAttendanceForEdit(SearchAttendanceEntity searchAttendanceEntity, SUserInfo sUserInfo)
        {
            // Produces one row per calendar day for a single staff member, for editing. Days that
            // already have a record take its values, other days get defaults, and days already
            // settled are left out. The procedure is called first so its table can serve both as
            // the column template and as the lookup for existing records.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();

                OracleParameter[] parms =
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),                 
                    new OracleParameter("in_StaffID",OracleDbType.Int32,searchAttendanceEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sIDCardNo",OracleDbType.Varchar2,searchAttendanceEntity.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sStartBirthday",OracleDbType.Date,searchAttendanceEntity.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sEndBirthday",OracleDbType.Date,searchAttendanceEntity.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sGender",OracleDbType.Varchar2,searchAttendanceEntity.Gender,ParameterDirection.Input),
                    new OracleParameter("in_sMaritalStatus",OracleDbType.Int32,searchAttendanceEntity.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sHomeTown",OracleDbType.Varchar2,searchAttendanceEntity.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_sPolicitalStatus",OracleDbType.Varchar2,searchAttendanceEntity.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sNational",OracleDbType.Int32,searchAttendanceEntity.National,ParameterDirection.Input),
                    new OracleParameter("in_sEducational",OracleDbType.Int32,searchAttendanceEntity.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sGraduated",OracleDbType.Varchar2,searchAttendanceEntity.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sSpecialField",OracleDbType.Varchar2,searchAttendanceEntity.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_sTelephone",OracleDbType.Varchar2,searchAttendanceEntity.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_sStartAttendanceDate",OracleDbType.Date,searchAttendanceEntity.StartAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sEndAttendanceDate",OracleDbType.Date,searchAttendanceEntity.EndAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sCardNumber",OracleDbType.Varchar2,searchAttendanceEntity.CardNumber,ParameterDirection.Input),
                    new OracleParameter("in_sAttendanceStatus",OracleDbType.Char,searchAttendanceEntity.AttendanceStatus,ParameterDirection.Input),
                    new OracleParameter("in_sAbsenceReason",OracleDbType.Char,searchAttendanceEntity.AbsenceReason,ParameterDirection.Input),
                    new OracleParameter("in_sSettlementFlag",OracleDbType.Char,searchAttendanceEntity.SettlementFlag,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                var result = conn.ExecStoredProcedure("PRO_HR_StaffAttendance", parms);
                // Clone copies only the columns and constraints of the procedure's table, not its
                // rows, so resultDataSet starts empty and every row it ends up with is built in
                // the loop below. Reading Tables[0] here relies on the procedure returning at
                // least one table.
                DataTable dt = result.Tables[0].Clone();
                DataSet resultDataSet = new DataSet();
                resultDataSet.Tables.Add(dt);
                // Generating days needs a staff ID and both ends of the date range. If any of the
                // three is null, the method returns the empty but correctly shaped table.
                if (searchAttendanceEntity.StaffID == null || searchAttendanceEntity.StartAttendanceDate == null || searchAttendanceEntity.EndAttendanceDate == null)
                {
                    return resultDataSet;
                }
                //此情况下才生成缺勤记录
                string sql = @"Select TP_HR_Staff.STAFFID, TP_HR_Staff.StaffCode, TP_HR_Staff.StaffName, TP_HR_Staff.IDCardNo
                                 From TP_HR_Staff Where TP_HR_Staff.StaffID = :pStaffID AND TP_HR_Staff.Accountid = :pAccountid";
                // The staff member is looked up again within the caller's account. An ID from
                // another account therefore returns no rows, the foreach below runs zero times,
                // and the empty table is returned.
                OracleParameter[] parms1 = new OracleParameter[]
                {
                    new OracleParameter(":pStaffID",OracleDbType.Int32,searchAttendanceEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter(":pAccountid",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input)
                };
                DataTable dtInfo = conn.GetSqlResultToDt(sql, parms1);
                foreach (DataRow drStaff in dtInfo.Rows)
                {
                    // The casts cannot fail here, because the check above has already returned for
                    // null dates.
                    DateTime start = (DateTime)searchAttendanceEntity.StartAttendanceDate;
                    DateTime end = (DateTime)searchAttendanceEntity.EndAttendanceDate;
                    // The range is cut off at today. When end is now or later, it becomes today's
                    // date at midnight, so future days are never generated. For example, with
                    // start on the 1st, end on the 5th, and the current time at 10:00 on the 3rd,
                    // end becomes the 3rd at 00:00 and rows are generated for the 1st, 2nd and
                    // 3rd. An end already in the past is kept as given.
                    if (end >= DateTime.Now)
                    {
                        end = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    }

                    // Steps one day at a time with both ends inclusive; if start is later than
                    // end, the body never runs. start is not truncated, so any time of day it
                    // carries appears in every generated AttendanceDate and in the comparison with
                    // end.
                    for (DateTime attendanceDate = start; attendanceDate <= end; attendanceDate = attendanceDate.AddDays(1))
                    {
                        // Sets the defaults for a day without a record: empty card number,
                        // full-day status, reason Other, zero late or early departures, and not
                        // settled. The display-name columns are set by hand to match the codes,
                        // because nothing else fills them for generated rows.
                        DataRow dr = dt.NewRow();
                        dr["StaffID"] = drStaff["StaffID"];
                        dr["StaffCode"] = drStaff["StaffCode"];
                        dr["StaffName"] = drStaff["StaffName"];
                        dr["IDCardNo"] = drStaff["IDCardNo"];
                        dr["AttendanceDate"] = attendanceDate;
                        //循环中判断员工是否已有考勤记录，如果有的话赋上值
                        dr["CardNumber"] = string.Empty;
                        dr["AttendanceStatus"] = (int)AttendanceStatus.FullDay;
                        dr["AttendanceStatusName"] = "全天";
                        dr["AbsenceReason"] = (int)AbsenceReason.Other;
                        dr["AbsenceReasonName"] = "其它";
                        dr["TardinessTimes"] = 0;
                        dr["SettlementFlag"] = (int)SettlementFlag.NoEntry;
                        dr["SettlementFlagName"] = "未结算";
                        dr["REMARKS"] = string.Empty;

                        // Looks for an existing record for this day among the procedure's rows.
                        // The filter uses the StaffID of the first returned row and the loop date
                        // in its default string form inside quotes, which DataTable.Select
                        // compares with the AttendanceDate column. When a match is found, the
                        // first matching row overwrites every default, including the create,
                        // update and OPTIMESTAMP columns, which otherwise stay unset on generated
                        // rows.
                        if (result != null && result.Tables.Count > 0)
                        {
                            if (result.Tables[0].Rows.Count > 0)
                            {
                                string filter = "StaffID = " + result.Tables[0].Rows[0]["StaffID"].ToString()
                                    + " And AttendanceDate = '" + attendanceDate + "'";
                                DataRow[] resultDR = result.Tables[0].Select(filter);
                                if (resultDR != null && resultDR.Length > 0)
                                {
                                    dr["CardNumber"] = resultDR[0]["CardNumber"];
                                    dr["AttendanceStatus"] = resultDR[0]["AttendanceStatus"];
                                    dr["AttendanceStatusName"] = resultDR[0]["AttendanceStatusName"];
                                    dr["AbsenceReason"] = resultDR[0]["AbsenceReason"];
                                    dr["AbsenceReasonName"] = resultDR[0]["AbsenceReasonName"];
                                    dr["TardinessTimes"] = resultDR[0]["TardinessTimes"];
                                    dr["SettlementFlag"] = resultDR[0]["SettlementFlag"];
                                    dr["SettlementFlagName"] = resultDR[0]["SettlementFlagName"];
                                    dr["REMARKS"] = resultDR[0]["REMARKS"];
                                    dr["CREATETIME"] = resultDR[0]["CREATETIME"];
                                    dr["CREATEUSERID"] = resultDR[0]["CREATEUSERID"];
                                    dr["UPDATETIME"] = resultDR[0]["UPDATETIME"];
                                    dr["UPDATEUSERID"] = resultDR[0]["UPDATEUSERID"];
                                    dr["OPTIMESTAMP"] = resultDR[0]["OPTIMESTAMP"];
                                    dr["CreateUserCode"] = resultDR[0]["CreateUserCode"];
                                    dr["CreateUserName"] = resultDR[0]["CreateUserName"];
                                    dr["UpdateUserCode"] = resultDR[0]["UpdateUserCode"];
                                    dr["UpdateUserName"] = resultDR[0]["UpdateUserName"];
                                }
                            }
                        }

                        #region 检查是否存在结算后的考勤记录

                        // StaffID comes from the staff lookup. A DBNull value becomes an empty
                        // string through ToString, which leaves staffID null. The settlement check
                        // runs once per generated day, each time as one query on this method's
                        // open connection. Only days not reported as settled are added to the
                        // table.
                        int? staffID = null;
                        if (!string.IsNullOrEmpty(dr["StaffID"].ToString()))
                        {
                            staffID = Convert.ToInt32(dr["StaffID"].ToString());
                        }
                        bool isSettlementFlag = GetStaffAttendanceIsSettlementFlag(conn, staffID, attendanceDate, sUserInfo);
                        if (!isSettlementFlag)
                        {
                            dt.Rows.Add(dr);
                        }

                        #endregion
                    }
                }
                return resultDataSet;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #region 考勤导入

        /// <summary>
        /// Turns rows read from an attendance spreadsheet into attendance rows. Each cell is
        /// matched by its column header, staff codes are resolved to staff in the caller's account,
        /// and rows for days already settled are dropped. The procedure is called with StaffID -999
        /// and every other filter null. Its first table serves both as the row template and as the
        /// table the imported rows are appended to, so the returned set holds whatever that call
        /// returned followed by the imported rows.
        /// </summary>
        public static DataSet GetStaffAttendanceInfoForExcel(DataTable pStaff, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();

                SearchAttendanceEntity Entity = new SearchAttendanceEntity();
                Entity.StaffID = -999;
                OracleParameter[] parms =
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),                 
                    new OracleParameter("in_StaffID",OracleDbType.Int32,Entity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sIDCardNo",OracleDbType.Varchar2,Entity.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sStartBirthday",OracleDbType.Date,Entity.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sEndBirthday",OracleDbType.Date,Entity.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sGender",OracleDbType.Varchar2,Entity.Gender,ParameterDirection.Input),
                    new OracleParameter("in_sMaritalStatus",OracleDbType.Int32,Entity.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sHomeTown",OracleDbType.Varchar2,Entity.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_sPolicitalStatus",OracleDbType.Varchar2,Entity.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_sNational",OracleDbType.Int32,Entity.National,ParameterDirection.Input),
                    new OracleParameter("in_sEducational",OracleDbType.Int32,Entity.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sGraduated",OracleDbType.Varchar2,Entity.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sSpecialField",OracleDbType.Varchar2,Entity.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_sTelephone",OracleDbType.Varchar2,Entity.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_sStartAttendanceDate",OracleDbType.Date,Entity.StartAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sEndAttendanceDate",OracleDbType.Date,Entity.EndAttendanceDate,ParameterDirection.Input),
                    new OracleParameter("in_sCardNumber",OracleDbType.Varchar2,Entity.CardNumber,ParameterDirection.Input),
                    new OracleParameter("in_sAttendanceStatus",OracleDbType.Char,Entity.AttendanceStatus,ParameterDirection.Input),
                    new OracleParameter("in_sAbsenceReason",OracleDbType.Char,Entity.AbsenceReason,ParameterDirection.Input),
                    new OracleParameter("in_sSettlementFlag",OracleDbType.Char,Entity.SettlementFlag,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_StaffAttendance", parms);

                // Each spreadsheet row becomes one new row. Columns whose header matches none of
                // the cases below are ignored, and any field no case sets stays DBNull.
                foreach (DataRow parentDr in pStaff.Rows)
                {
                    DataRow dr = ds.Tables[0].NewRow();
                    foreach (DataColumn dc in pStaff.Columns)
                    {
                        // ToString turns a DBNull cell into an empty string, which then flows into
                        // the conversions below.
                        string columnValue = parentDr[dc.ColumnName].ToString();

                        #region 给数据赋值
                        // The staff-code column (员工编号) always sets StaffCode from the cell, even
                        // when no staff member matches. StaffID, StaffName and IDCardNo are filled
                        // only when the code exists in the caller's account; if several staff
                        // share the code, the first returned row is used.
                        if ("员工编号".Equals(dc.ColumnName))
                        {
                            string sql = @"Select TP_HR_Staff.StaffID, TP_HR_Staff.Staffcode, TP_HR_Staff.StaffName, TP_HR_Staff.IDCardNo
                                         From TP_HR_Staff
                                         Where TP_HR_Staff.Accountid = :pAccountid
                                         And TP_HR_Staff.Staffcode = :pStaffcode";
                            OracleParameter[] parms1 = new OracleParameter[]
                            {                                
                                new OracleParameter("pAccountid",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                new OracleParameter("pStaffcode",OracleDbType.Varchar2,columnValue,ParameterDirection.Input)
                            };
                            DataTable dt = conn.GetSqlResultToDt(sql, parms1);
                            dr["StaffCode"] = columnValue;
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                dr["StaffID"] = dt.Rows[0]["StaffID"];
                                dr["StaffName"] = dt.Rows[0]["StaffName"];
                                dr["IDCardNo"] = dt.Rows[0]["IDCardNo"];
                            }
                        }
                        else if ("考勤日期".Equals(dc.ColumnName))
                        {
                            // The attendance-date column (考勤日期) keeps only year, month and day, so
                            // a cell holding a time of 14:30 becomes the same day at 00:00.
                            // Convert.ToDateTime parses with the current culture. Empty or
                            // unparsable text throws FormatException, which ends the whole import
                            // through the catch.
                            DateTime importedDate = Convert.ToDateTime(columnValue);
                            dr["AttendanceDate"] = new DateTime(importedDate.Year, importedDate.Month, importedDate.Day);
                        }
                        else if ("考勤卡号".Equals(dc.ColumnName))
                        {
                            dr["CardNumber"] = columnValue;
                        }
                        else if ("出勤状态".Equals(dc.ColumnName))
                        {
                            // The attendance-status column (出勤状态) maps full day (全天), half day
                            // (半天) and absence (缺勤) to their AttendanceStatus codes and names. Any
                            // other text, including an empty cell, stores empty strings in both
                            // columns.
                            if ("全天".Equals(columnValue))
                            {
                                dr["AttendanceStatus"] = (int)AttendanceStatus.FullDay;
                                dr["AttendanceStatusName"] = "全天";
                            }
                            else if ("半天".Equals(columnValue))
                            {
                                dr["AttendanceStatus"] = (int)AttendanceStatus.HalfADay;
                                dr["AttendanceStatusName"] = "半天";
                            }
                            else if ("缺勤".Equals(columnValue))
                            {
                                dr["AttendanceStatus"] = (int)AttendanceStatus.Absence;
                                dr["AttendanceStatusName"] = "缺勤";
                            }
                            else
                            {
                                dr["AttendanceStatus"] = string.Empty;
                                dr["AttendanceStatusName"] = string.Empty;
                            }
                        }
                        else if ("缺勤原因".Equals(dc.ColumnName))
                        {
                            // The absence-reason column (缺勤原因) maps rest (休息), sick leave (病假),
                            // personal leave (事假) and absenteeism (旷工) to their AbsenceReason
                            // codes. Any other text stores an empty code, while the name still
                            // reads Other (其它).
                            if ("休息".Equals(columnValue))
                            {
                                dr["AbsenceReason"] = (int)AbsenceReason.Rest;
                                dr["AbsenceReasonName"] = "休息";
                            }
                            else if ("病假".Equals(columnValue))
                            {
                                dr["AbsenceReason"] = (int)AbsenceReason.Sick;
                                dr["AbsenceReasonName"] = "病假";
                            }
                            else if ("事假".Equals(columnValue))
                            {
                                dr["AbsenceReason"] = (int)AbsenceReason.Matters;
                                dr["AbsenceReasonName"] = "事假";
                            }
                            else if ("旷工".Equals(columnValue))
                            {
                                dr["AbsenceReason"] = (int)AbsenceReason.Absenteeism;
                                dr["AbsenceReasonName"] = "旷工";
                            }
                            else
                            {
                                dr["AbsenceReason"] = string.Empty;
                                dr["AbsenceReasonName"] = "其它";
                            }
                        }
                        else if ("迟到早退次数".Equals(dc.ColumnName))
                        {
                            // The late-or-early count column (迟到早退次数) must hold an integer.
                            // Convert.ToInt32 throws on empty or non-numeric text, which fails the
                            // whole import.
                            dr["TardinessTimes"] = Convert.ToInt32(columnValue);
                        }
                        else if ("备注".Equals(dc.ColumnName))
                        {
                            dr["REMARKS"] = columnValue;
                        }
                        #endregion
                    }

                    // Every imported row is marked not settled, whatever the spreadsheet holds,
                    // and the name column is set to match.
                    dr["SettlementFlag"] = (int)SettlementFlag.NoEntry;
                    dr["SettlementFlagName"] = "未结算";


                    #region 检查是否存在结算后的考勤记录

                    // Both keys are read back from the row just built. A spreadsheet without the
                    // staff or date column, or a staff code that matched nothing, leaves the
                    // corresponding key null. The date takes a round trip through its string form
                    // and Convert.ToDateTime.
                    int? staffID = null;
                    if (!string.IsNullOrEmpty(dr["StaffID"].ToString()))
                    {
                        staffID = Convert.ToInt32(dr["StaffID"].ToString());
                    }

                    DateTime? attendanceDate = null;
                    if (!string.IsNullOrEmpty(dr["AttendanceDate"].ToString()))
                    {
                        attendanceDate = Convert.ToDateTime(dr["AttendanceDate"].ToString());
                    }

                    // A row is added only when the helper does not report that staff member's day
                    // as settled, so rows for settled days are absent from the result. Rows whose
                    // staff code did not resolve are still checked and, unless reported settled,
                    // are added with an empty StaffID.
                    bool isSettlementFlag = GetStaffAttendanceIsSettlementFlag(conn, staffID, attendanceDate, sUserInfo);
                    if (!isSettlementFlag)
                    {
                        ds.Tables[0].Rows.Add(dr);
                    }

                    #endregion
                }

                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// Reports whether one staff member's attendance for one day in the caller's account is
        /// settled. It uses the caller's connection and neither opens nor closes it, so it must be
        /// called between the caller's Open and Close.
        /// </summary>
        private static bool GetStaffAttendanceIsSettlementFlag(IDBConnection pConn, int? pStaffID, DateTime? pAttendanceDate, SUserInfo sUserInfo)
        {
            // max() folds every matching row into one value, so several rows for the same staff
            // and day count as settled exactly when their largest flag equals Settled's code. When
            // no row matches, max yields NULL.
            string sql = @"Select max(SettlementFlag) From TP_HR_StaffAttendance Where StaffID = :pStaffID And AttendanceDate = :pAttendanceDate And AccountID = :pAccountID";
            OracleParameter[] parms = new OracleParameter[]
            {
                new OracleParameter("pStaffID",OracleDbType.Int32,pStaffID,ParameterDirection.Input),
                new OracleParameter("pAttendanceDate",OracleDbType.Date,pAttendanceDate,ParameterDirection.Input),
                new OracleParameter("pAccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input)
            };
            // The flag is compared as text with the numeric form of SettlementFlag.Settled. Any
            // other flag value, and a null or empty result, give false.
            string result = pConn.GetSqlResultToStr(sql, parms);
            if (!string.IsNullOrEmpty(result))
            {
                if (((int)SettlementFlag.Settled).ToString().Equals(result))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #endregion

        #region 员工行政扣款

        /// <summary>
        /// Sends the deduction search filters to PRO_HR_StaffAdminRAP and returns its cursor. The
        /// optional ID array is flattened first; a null or empty array sends the empty string. RAP
        /// type and the amount bounds travel as Double, and the settlement and value flags as Char.
        /// </summary>
        public static DataSet SearcStaffAdminRAPInfo(SearchAdminRAPEntity searchAdminRAPEntity, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                string sIDList = string.Empty;
                if (searchAdminRAPEntity.IDList != null && searchAdminRAPEntity.IDList.Length > 0)
                {
                    sIDList = DataConvert.ConvertListToSqlInWhere(searchAdminRAPEntity.IDList);
                }

                conn.Open();
                OracleParameter[] parms =
                {
                     new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                     new OracleParameter("in_staffID",OracleDbType.Int32,searchAdminRAPEntity.StaffID,ParameterDirection.Input),
                     new OracleParameter("in_rapType",OracleDbType.Double,searchAdminRAPEntity.RAPType,ParameterDirection.Input),
                     new OracleParameter("in_startRAPDate",OracleDbType.Date,searchAdminRAPEntity.StartRAPDate,ParameterDirection.Input),
                     new OracleParameter("in_endRAPDate",OracleDbType.Date,searchAdminRAPEntity.EndRAPDate,ParameterDirection.Input),
                     new OracleParameter("in_startRAPAmount",OracleDbType.Double,searchAdminRAPEntity.StartRAPAmount,ParameterDirection.Input),
                     new OracleParameter("in_endRAPAmount",OracleDbType.Double,searchAdminRAPEntity.EndRAPAmount,ParameterDirection.Input),
                     new OracleParameter("in_administrationType",OracleDbType.Int32,searchAdminRAPEntity.AdministrationType,ParameterDirection.Input),
                     new OracleParameter("in_auditStatus",OracleDbType.Int32,searchAdminRAPEntity.AuditStatus,ParameterDirection.Input),
                     new OracleParameter("in_settlementFlag",OracleDbType.Char,searchAdminRAPEntity.SettlementFlag,ParameterDirection.Input),
                     new OracleParameter("in_valueFlag",OracleDbType.Char,searchAdminRAPEntity.ValueFlag,ParameterDirection.Input),
                     new OracleParameter("in_sIDList",OracleDbType.Varchar2,sIDList,ParameterDirection.Input),
                     new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_StaffAdminRAP", parms);
                return ds;

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }
        #endregion

        #region 员工报餐

        public static DataSet SearcStaffDailyMealInfo(SearchDailyMealEntity searchDailyMealEntity, SUserInfo sUserInfo)
        {
            // Sends all 22 meal-search inputs to PRO_HR_StaffDailyMeal unchanged, with the ordered
            // and eaten meal flags as VARCHAR2 text, and returns the cursor result directly.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                OracleParameter[] parms =
                {
                     new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                     new OracleParameter("in_sStaffID",OracleDbType.Int32,searchDailyMealEntity.StaffID,ParameterDirection.Input),
                     new OracleParameter("in_sIDCardNo",OracleDbType.Varchar2,searchDailyMealEntity.IDCardNo,ParameterDirection.Input),
                     new OracleParameter("in_sStartBirthday",OracleDbType.Date,searchDailyMealEntity.StartBirthday,ParameterDirection.Input),
                     new OracleParameter("in_sEndBirthday",OracleDbType.Date,searchDailyMealEntity.EndBirthday,ParameterDirection.Input),
                     new OracleParameter("in_sGender",OracleDbType.Varchar2,searchDailyMealEntity.Gender,ParameterDirection.Input),
                     new OracleParameter("in_sMaritalStatus",OracleDbType.Int32,searchDailyMealEntity.MaritalStatus,ParameterDirection.Input),
                     new OracleParameter("in_sHomeTown",OracleDbType.Varchar2,searchDailyMealEntity.HomeTown,ParameterDirection.Input),
                     new OracleParameter("in_sPolicitalStatus",OracleDbType.Varchar2,searchDailyMealEntity.PolicitalStatus,ParameterDirection.Input),
                     new OracleParameter("in_sNational",OracleDbType.Int32,searchDailyMealEntity.National,ParameterDirection.Input),
                     new OracleParameter("in_sEducational",OracleDbType.Int32,searchDailyMealEntity.Educational,ParameterDirection.Input),
                     new OracleParameter("in_sGraduated",OracleDbType.Varchar2,searchDailyMealEntity.Graduated,ParameterDirection.Input),
                     new OracleParameter("in_sSpecialField",OracleDbType.Varchar2,searchDailyMealEntity.SpecialField,ParameterDirection.Input),
                     new OracleParameter("in_sTelephone",OracleDbType.Varchar2,searchDailyMealEntity.Telephone,ParameterDirection.Input),
                     new OracleParameter("in_sStartMealDate",OracleDbType.Date,searchDailyMealEntity.StartMealDate,ParameterDirection.Input),
                     new OracleParameter("in_sEndMealDate",OracleDbType.Date,searchDailyMealEntity.EndMealDate,ParameterDirection.Input),
                     new OracleParameter("in_sOrderBreakfast",OracleDbType.Varchar2,searchDailyMealEntity.OrderBreakfast,ParameterDirection.Input),
                     new OracleParameter("in_sOrderLunch",OracleDbType.Varchar2,searchDailyMealEntity.OrderLunch,ParameterDirection.Input),
                     new OracleParameter("in_sOrderDinner",OracleDbType.Varchar2,searchDailyMealEntity.OrderDinner,ParameterDirection.Input),
                     new OracleParameter("in_sMealBreakfast",OracleDbType.Varchar2,searchDailyMealEntity.MealBreakfast,ParameterDirection.Input),
                     new OracleParameter("in_sMealLunch",OracleDbType.Varchar2,searchDailyMealEntity.MealLunch,ParameterDirection.Input),                     
                     new OracleParameter("in_sMealDinner",OracleDbType.Varchar2,searchDailyMealEntity.MealDinner,ParameterDirection.Input),
                     new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                return conn.ExecStoredProcedure("PRO_HR_StaffDailyMeal", parms);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        public static DataSet SearcStaffDailyMealInfoForEdit(SearchDailyMealEntity searchDailyMealEntity, SUserInfo sUserInfo)
        {
            // Fetches the meal-edit rows for staff, organization, job and one meal date. When a
            // date was given, it stamps that date into MealDate on every returned row. With no
            // date, or no tables, the set is returned exactly as the procedure produced it. The
            // stamping loop assumes the first table has a MealDate column; the indexer throws if
            // it does not.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                OracleParameter[] parms =
                {
                     new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                     new OracleParameter("in_sStaffID",OracleDbType.Int32,searchDailyMealEntity.StaffID,ParameterDirection.Input),
                     new OracleParameter("in_OrganizationID",OracleDbType.Int32,searchDailyMealEntity.OrganizationID,ParameterDirection.Input),
                     new OracleParameter("in_Jobs",OracleDbType.Int32,searchDailyMealEntity.Jobs,ParameterDirection.Input),
                     new OracleParameter("in_sMealDate",OracleDbType.Date,searchDailyMealEntity.MealDate,ParameterDirection.Input),                     
                     new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_StaffDailyMealEdit", parms);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (searchDailyMealEntity.MealDate != null)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            dr["MealDate"] = searchDailyMealEntity.MealDate;
                        }
                    }
                }
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #region 员工报餐导入

        /// <summary>
        /// Turns meal spreadsheet rows into meal rows, and pStatus decides which columns are read.
        /// Add mode reads the ordered-meal flags and remarks, Edit mode reads the eaten-meal flags,
        /// and both modes read the staff code and meal date. The template table comes from
        /// PRO_HR_StaffDailyMealEdit called with StaffID -999 and the other filters null, and
        /// imported rows are appended to that same table. No settlement check is made here, so
        /// every spreadsheet row is added.
        /// </summary>
        public static DataSet GetStaffDailyMealInfoForExcel(DataTable pStaff, FormMode pStatus, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();

                SearchDailyMealEntity Entity = new SearchDailyMealEntity();
                Entity.StaffID = -999;
                OracleParameter[] parms =
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter("in_sStaffID",OracleDbType.Int32,Entity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_OrganizationID",OracleDbType.Int32,Entity.OrganizationID,ParameterDirection.Input),
                    new OracleParameter("in_Jobs",OracleDbType.Int32,Entity.Jobs,ParameterDirection.Input),
                    new OracleParameter("in_sMealDate",OracleDbType.Date,Entity.MealDate,ParameterDirection.Input),                                       
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output),
                };

                DataSet ds = conn.ExecStoredProcedure("PRO_HR_StaffDailyMealEdit", parms);
                
                foreach (DataRow parentDr in pStaff.Rows)
                {
                    DataRow dr = ds.Tables[0].NewRow();
                    foreach (DataColumn dc in pStaff.Columns)
                    {
                        string columnValue = parentDr[dc.ColumnName].ToString();
                        #region 给数据赋值
                        // The staff lookup also brings in job and organization IDs and names for
                        // display. An unmatched code leaves only StaffCode set, and the first row
                        // wins if several staff share the code.
                        if ("员工编号".Equals(dc.ColumnName))
                        {
                            string sql = @"Select TP_HR_Staff.StaffID, TP_HR_Staff.Staffcode, TP_HR_Staff.StaffName, TP_HR_Staff.Jobs, TP_HR_Staff.OrganizationID, TP_MST_Jobs.Jobsname Jobsname, TP_MST_Organization.Organizationname Organizationname
                                         From TP_HR_Staff 
                                         left join TP_MST_Jobs on TP_MST_Jobs.Jobsid = TP_HR_Staff.Jobs
                                         left join TP_MST_Organization on TP_MST_Organization.Organizationid = TP_HR_Staff.Organizationid
                                         Where TP_HR_Staff.Accountid = :pAccountid
                                         And TP_HR_Staff.Staffcode = :pStaffcode";
                            OracleParameter[] parms1 = new OracleParameter[]
                            {                                
                                new OracleParameter("pAccountid",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                new OracleParameter("pStaffcode",OracleDbType.Varchar2,columnValue,ParameterDirection.Input)
                            };
                            DataTable dt = conn.GetSqlResultToDt(sql, parms1);
                            dr["StaffCode"] = columnValue;
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                dr["StaffID"] = dt.Rows[0]["StaffID"];
                                dr["StaffName"] = dt.Rows[0]["StaffName"];
                                dr["Jobs"] = dt.Rows[0]["Jobs"];
                                dr["OrganizationID"] = dt.Rows[0]["OrganizationID"];
                                dr["Jobsname"] = dt.Rows[0]["Jobsname"];
                                dr["Organizationname"] = dt.Rows[0]["Organizationname"];
                            }
                        }
                        else if ("报餐日期".Equals(dc.ColumnName))
                        {
                            // The meal-date column (报餐日期) is cut to its day. Empty or unparsable
                            // text throws FormatException and ends the import.
                            DateTime importedDate = Convert.ToDateTime(columnValue);
                            dr["MealDate"] = new DateTime(importedDate.Year, importedDate.Month, importedDate.Day);
                        }
                        else if ("预定早餐".Equals(dc.ColumnName) && pStatus == FormMode.Add)
                        {
                            // In Add mode, an ordered-meal cell counts as yes only when it is
                            // exactly 是; any other text, an empty cell included, stores "0" with
                            // the not-ordered name. The same rule applies to lunch and dinner
                            // below.
                            if ("是".Equals(columnValue))
                            {
                                dr["OrderBreakfast"] = "1";
                                dr["OrderBreakfastName"] = "报餐";
                            }
                            else
                            {
                                dr["OrderBreakfast"] = "0";
                                dr["OrderBreakfastName"] = "未报餐";
                            }
                        }
                        else if ("预定午餐".Equals(dc.ColumnName) && pStatus == FormMode.Add)
                        {
                            if ("是".Equals(columnValue))
                            {
                                dr["OrderLunch"] = "1";
                                dr["OrderLunchName"] = "报餐";
                            }
                            else
                            {
                                dr["OrderLunch"] = "0";
                                dr["OrderLunchName"] = "未报餐";
                            }
                        }
                        else if ("预定晚餐".Equals(dc.ColumnName) && pStatus == FormMode.Add)
                        {
                            if ("是".Equals(columnValue))
                            {
                                dr["OrderDinner"] = "1";
                                dr["OrderDinnerName"] = "报餐";
                            }
                            else
                            {
                                dr["OrderDinner"] = "0";
                                dr["OrderDinnerName"] = "未报餐";
                            }
                        }
                        else if ("备注".Equals(dc.ColumnName) && pStatus == FormMode.Add)
                        {
                            // Remarks are read only in Add mode. In Edit mode the remarks column
                            // of the spreadsheet is ignored.
                            dr["Remarks"] = columnValue;
                        }
                        else if ("吃早餐".Equals(dc.ColumnName) && pStatus == FormMode.Edit)
                        {
                            // In Edit mode, the eaten-meal columns follow the same rule: exactly 是
                            // gives "1" with the eaten name, and anything else gives "0" with the
                            // not-eaten name.
                            if ("是".Equals(columnValue))
                            {
                                dr["MealBreakfast"] = "1";
                                dr["MealBreakfastName"] = "用餐";
                            }
                            else
                            {
                                dr["MealBreakfast"] = "0";
                                dr["MealBreakfastName"] = "未用餐";
                            }
                        }
                        else if ("吃午餐".Equals(dc.ColumnName) && pStatus == FormMode.Edit)
                        {
                            if ("是".Equals(columnValue))
                            {
                                dr["MealLunch"] = "1";
                                dr["MealLunchName"] = "用餐";
                            }
                            else
                            {
                                dr["MealLunch"] = "0";
                                dr["MealLunchName"] = "未用餐";
                            }
                        }
                        else if ("吃晚餐".Equals(dc.ColumnName) && pStatus == FormMode.Edit)
                        {
                            if ("是".Equals(columnValue))
                            {
                                dr["MealDinner"] = "1";
                                dr["MealDinnerName"] = "用餐";
                            }
                            else
                            {
                                dr["MealDinner"] = "0";
                                dr["MealDinnerName"] = "未用餐";
                            }
                        }
                        #endregion
                    }

                    // In Edit mode, the ordered-meal flags are not taken from the spreadsheet.
                    // They are reloaded from TP_HR_StaffDailyMeal for the same account, staff and
                    // date, so imported order values never reach these rows. The lookup runs only
                    // when the staff code resolved to a StaffID.
                    if (pStatus == FormMode.Edit)
                    {
                        if (!string.IsNullOrEmpty(dr["StaffID"].ToString()))
                        {
                            int staffID = Convert.ToInt32(dr["StaffID"]);
                            // Convert.ToDateTime on the row's MealDate needs the meal-date column.
                            // A row without a date throws here, because DBNull cannot be
                            // converted, and the whole import ends.
                            DateTime mealDate = Convert.ToDateTime(dr["MealDate"]);
                            string sql = @"Select TP_HR_StaffDailyMeal.OrderBreakfast, TP_HR_StaffDailyMeal.OrderLunch, TP_HR_StaffDailyMeal.OrderDinner
                              From TP_HR_StaffDailyMeal
                              Where TP_HR_StaffDailyMeal.AccountID = :pAccountID
                                And TP_HR_StaffDailyMeal.Staffid = :pStaffid
                                And TP_HR_StaffDailyMeal.MealDate = :pMealDate";
                            OracleParameter[] parms1 =
                            {
                                new OracleParameter("pAccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                                new OracleParameter("pStaffid",OracleDbType.Int32,staffID,ParameterDirection.Input),
                                new OracleParameter("pMealDate",OracleDbType.Date,mealDate,ParameterDirection.Input)
                            };
                            DataTable dt = conn.GetSqlResultToDt(sql, parms1);
                            // Each order flag is first reset to "0" and becomes "1" only when the
                            // stored value's text is "1"; a stored null or any other value reads
                            // as not ordered. When no stored row exists, the three order columns
                            // stay unset.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                string orderBreakfast = dt.Rows[0]["OrderBreakfast"].ToString();
                                dr["OrderBreakfast"] = "0";
                                dr["OrderBreakfastName"] = "未报餐";
                                if ("1".Equals(orderBreakfast))
                                {
                                    dr["OrderBreakfast"] = "1";
                                    dr["OrderBreakfastName"] = "报餐";
                                }
                                string orderLunch = dt.Rows[0]["OrderLunch"].ToString();
                                dr["OrderLunch"] = "0";
                                dr["OrderLunchName"] = "未报餐";
                                if ("1".Equals(orderLunch))
                                {
                                    dr["OrderLunch"] = "1";
                                    dr["OrderLunchName"] = "报餐";
                                }
                                string orderDinner = dt.Rows[0]["OrderDinner"].ToString();
                                dr["OrderDinner"] = "0";
                                dr["OrderDinnerName"] = "未报餐";
                                if ("1".Equals(orderDinner))
                                {
                                    dr["OrderDinner"] = "1";
                                    dr["OrderDinnerName"] = "报餐";
                                }
                            }
                        }
                    }

                    // Every spreadsheet row is appended whatever the lookups found, so unresolved
                    // staff codes still produce rows with StaffID empty.
                    ds.Tables[0].Rows.Add(dr);
                }

                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        #endregion
        #endregion

        #region 工资结算
        /// <summary>
        /// Collects every input a salary run needs in one procedure call, with twelve output
        /// cursors ranging from production data to weights, for the account and the wage-main ID
        /// range given.
        /// </summary>
        public static DataSet GetSalaryData(GetSalaryEntity gsEntity, SUserInfo userInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // Both period dates go through Convert.ToDateTime and then .Date, so any time of
                // day is dropped; a null converts to DateTime.MinValue. These conversions happen
                // before Open, so a value that cannot be converted throws while the connection is
                // still closed.
                OracleParameter[] parms =
                {
                     new OracleParameter("In_SalaryDateS",OracleDbType.Date,Convert.ToDateTime(gsEntity.SalaryDateS).Date,ParameterDirection.Input),
                     new OracleParameter("In_SalaryDateE",OracleDbType.Date,Convert.ToDateTime(gsEntity.SalaryDateE).Date,ParameterDirection.Input),
                     new OracleParameter("In_AccountID",OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                     new OracleParameter("In_WagesMainId",OracleDbType.Int32,gsEntity.WagesMainId,ParameterDirection.Input),
                     new OracleParameter("In_WagesMainIdE",OracleDbType.Int32,gsEntity.WagesMainIdE,ParameterDirection.Input),

                     new OracleParameter("Out_ProductionData",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_StaffAttendance",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_AdminRAP",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_Defect",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_ProgressRAP",OracleDbType.RefCursor,ParameterDirection.Output),                     
                     new OracleParameter("Out_KilnCar",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_Staff",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_StaffRecord",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_UpStaffRecord",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_DisProductionData",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_ScrapProduct",OracleDbType.RefCursor,ParameterDirection.Output),
                     new OracleParameter("Out_Weight",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                conn.Open();
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_GetSalaryData", parms);
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }
        #endregion

        #region 普通工资条查询
        /// <summary>
        /// Passes the period bounds unchanged, without the time-stripping GetSalaryData applies,
        /// together with the account and remarks sent as NVarchar2. Returns the single settlement
        /// list cursor.
        /// </summary>
        public static DataSet GetSettlementMain(GetSalaryEntity gsEntity, SUserInfo userInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                OracleParameter[] parms =
                {
                     new OracleParameter("In_SalaryDateS",OracleDbType.Date,gsEntity.SalaryDateS,ParameterDirection.Input),
                     new OracleParameter("In_SalaryDateE",OracleDbType.Date,gsEntity.SalaryDateE,ParameterDirection.Input),
                     new OracleParameter("In_AccountID",OracleDbType.Int32,userInfo.AccountID,ParameterDirection.Input),
                     new OracleParameter("In_Remarks",OracleDbType.NVarchar2,gsEntity.Remarks,ParameterDirection.Input),
                     new OracleParameter("Out_SettlementMain",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                conn.Open();
                return conn.ExecStoredProcedure("PRO_SSM_GetSettlementMain", parms);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// Builds a settlement detail view whose table layout depends on MainId. The first table
        /// always holds the salary lines for that settlement with staff, organization and post
        /// names. Because these are inner joins, a line whose staff, organization or post is
        /// missing drops out. There is no account filter.
        /// </summary>
        public static DataSet GetSettlementDetail(int MainId)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                string sql = @"Select TP_SSM_StaffSalary.*,staffInfo.StaffName,organizationInfo.organizationName,
                                  postInfo.postName from TP_SSM_StaffSalary
                                  Inner join TP_HR_Staff staffInfo
                                  on TP_SSM_StaffSalary.StaffID = staffInfo.StaffID
                                  Inner join TP_MST_ORGANIZATION organizationInfo 
                                  ON staffInfo.Organizationid = organizationInfo.Organizationid
                                  Inner join TP_MST_POST postInfo
                                  ON staffInfo.Post = postInfo.Postid 
                                  where TP_SSM_StaffSalary.SalarySettlementID = :SalarySettlementID";
                OracleParameter[] parms =
                {
                    new OracleParameter(":SalarySettlementID",OracleDbType.Int32,MainId,ParameterDirection.Input)
                };

                DataSet ds = conn.GetSqlResultToDs(sql, parms);

                // When MainId is 0, ten queries select rows with StaffSalaryID 0 from each
                // salary-part table and add them in the order listed, for eleven tables in total.
                // For any other MainId, one settlement-header table is added, for two tables in
                // total. Table positions therefore differ between the two cases.
                if(MainId == 0)
                {
                sql = @"Select * from TP_SSM_BasicSalary where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_Attendance where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_Wages where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_DefectFine where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_ScrapFine where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_Admin where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_AdminDetail where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_Progress where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_ProgressDetail where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));

                sql = @"Select * from TP_SSM_ManagerSalary where StaffSalaryID = 0";
                ds.Tables.Add(conn.GetSqlResultToDt(sql, null));
                }
                else
                {
                    sql = @"Select * from TP_SSM_SalarySettlement where SalarySettlementID = :SalarySettlementID";
                    // The same parameter array is passed again because the header query binds the
                    // same :SalarySettlementID value.
                    ds.Tables.Add(conn.GetSqlResultToDt(sql, parms));
                }

                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// Returns nine cursors of salary parts for one staff salary line, from basic salary to
        /// admin details, keyed by both the line ID and the staff ID. The account is not passed to
        /// the procedure.
        /// </summary>
        public static DataSet GetStaffSalaryDetail(int StaffSalaryID, int StaffID)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                OracleParameter[] parms =
                {
                    new OracleParameter("In_StaffSalaryID",OracleDbType.Int32,StaffSalaryID,ParameterDirection.Input),
                    new OracleParameter("In_StaffID",OracleDbType.Int32,StaffID,ParameterDirection.Input),
                    new OracleParameter("Out_BasicSalary",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_Progress",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_Admin",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_Wages",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_DefectFine",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_ScrapFine",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_ManagerSalary",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_ProgressDetail",OracleDbType.RefCursor,ParameterDirection.Output),
                    new OracleParameter("Out_AdminDetail",OracleDbType.RefCursor,ParameterDirection.Output),
                };
                conn.Open();
                DataSet resultDataSet = conn.ExecStoredProcedure("PRO_PM_GetStaffSalaryDetail", parms);
                return resultDataSet;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }
        #endregion

        /// <summary>
        /// Searches staff together with their change records. It takes the same staff fields as
        /// SearchHrStaff, but sends a record ID, a record type and an Int32 value flag in place of
        /// SearchHrStaff's text value flag and status array. The record-ID list is flattened the
        /// same way, and an empty list sends the empty string.
        /// </summary>
        public static DataSet SearchHrStaffAndRecord(SearchStaffEntity staffEntity, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                string sIDList = string.Empty;
                if (staffEntity.RStaffRecordIDList != null && staffEntity.RStaffRecordIDList.Length > 0)
                {
                    sIDList = DataConvert.ConvertListToSqlInWhere(staffEntity.RStaffRecordIDList);
                }

                conn.Open();
                OracleParameter[] parms =
                {
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter("in_sStaffID",OracleDbType.Int32,staffEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sstaffcode",OracleDbType.Varchar2,staffEntity.StaffCode,ParameterDirection.Input),
                    new OracleParameter("in_sstaffname",OracleDbType.Varchar2,staffEntity.StaffName,ParameterDirection.Input),
                    new OracleParameter("in_sidcardno",OracleDbType.Varchar2,staffEntity.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sstartbirthday",OracleDbType.Date,staffEntity.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sendbirthday",OracleDbType.Date,staffEntity.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sgender",OracleDbType.Varchar2,staffEntity.Gender,ParameterDirection.Input),
                    new OracleParameter("in_smaritalstatus",OracleDbType.Int32,staffEntity.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_shometown",OracleDbType.Varchar2,staffEntity.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_spolicitalstatus",OracleDbType.Varchar2,staffEntity.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_snational",OracleDbType.Int32,staffEntity.National,ParameterDirection.Input),
                    new OracleParameter("in_seducational",OracleDbType.Int32,staffEntity.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sgraduated",OracleDbType.Varchar2,staffEntity.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sspecialfield",OracleDbType.Varchar2,staffEntity.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_stelephone",OracleDbType.Varchar2,staffEntity.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_rStaffRecordID",OracleDbType.Int32,staffEntity.RStaffRecordID,ParameterDirection.Input),
                    new OracleParameter("in_rrecordtype",OracleDbType.Int32,staffEntity.Recordtype,ParameterDirection.Input),
                    new OracleParameter("in_rvalueflag",OracleDbType.Int32,staffEntity.RValueflag,ParameterDirection.Input),
                    new OracleParameter("in_sIDList",OracleDbType.Varchar2,sIDList,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_SearchHrStaffAndRecord", parms);
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// Takes the same inputs as SearchHrStaffAndRecord, with the session's UserID added as the
        /// first argument, and calls PRO_HR_SearchHrStaffApprove.
        /// </summary>
        public static DataSet SearchHrStaffApprove(SearchStaffEntity staffEntity, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                string sIDList = string.Empty;
                if (staffEntity.RStaffRecordIDList != null && staffEntity.RStaffRecordIDList.Length > 0)
                {
                    sIDList = DataConvert.ConvertListToSqlInWhere(staffEntity.RStaffRecordIDList);
                }

                conn.Open();
                OracleParameter[] parms =
                {
                    new OracleParameter("in_userid ",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter("in_accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter("in_sStaffID",OracleDbType.Int32,staffEntity.StaffID,ParameterDirection.Input),
                    new OracleParameter("in_sstaffcode",OracleDbType.Varchar2,staffEntity.StaffCode,ParameterDirection.Input),
                    new OracleParameter("in_sstaffname",OracleDbType.Varchar2,staffEntity.StaffName,ParameterDirection.Input),
                    new OracleParameter("in_sidcardno",OracleDbType.Varchar2,staffEntity.IDCardNo,ParameterDirection.Input),
                    new OracleParameter("in_sstartbirthday",OracleDbType.Date,staffEntity.StartBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sendbirthday",OracleDbType.Date,staffEntity.EndBirthday,ParameterDirection.Input),
                    new OracleParameter("in_sgender",OracleDbType.Varchar2,staffEntity.Gender,ParameterDirection.Input),
                    new OracleParameter("in_smaritalstatus",OracleDbType.Int32,staffEntity.MaritalStatus,ParameterDirection.Input),
                    new OracleParameter("in_shometown",OracleDbType.Varchar2,staffEntity.HomeTown,ParameterDirection.Input),
                    new OracleParameter("in_spolicitalstatus",OracleDbType.Varchar2,staffEntity.PolicitalStatus,ParameterDirection.Input),
                    new OracleParameter("in_snational",OracleDbType.Int32,staffEntity.National,ParameterDirection.Input),
                    new OracleParameter("in_seducational",OracleDbType.Int32,staffEntity.Educational,ParameterDirection.Input),
                    new OracleParameter("in_sgraduated",OracleDbType.Varchar2,staffEntity.Graduated,ParameterDirection.Input),
                    new OracleParameter("in_sspecialfield",OracleDbType.Varchar2,staffEntity.SpecialField,ParameterDirection.Input),
                    new OracleParameter("in_stelephone",OracleDbType.Varchar2,staffEntity.Telephone,ParameterDirection.Input),
                    new OracleParameter("in_rStaffRecordID",OracleDbType.Int32,staffEntity.RStaffRecordID,ParameterDirection.Input),
                    new OracleParameter("in_rrecordtype",OracleDbType.Int32,staffEntity.Recordtype,ParameterDirection.Input),
                    new OracleParameter("in_rvalueflag",OracleDbType.Int32,staffEntity.RValueflag,ParameterDirection.Input),
                    new OracleParameter("in_sIDList",OracleDbType.Varchar2,sIDList,ParameterDirection.Input),
                    new OracleParameter("out_result",OracleDbType.RefCursor,ParameterDirection.Output)
                };
                DataSet ds = conn.ExecStoredProcedure("PRO_HR_SearchHrStaffApprove", parms);
                return ds;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }


        /// <summary>
        /// Runs the same staff listing as SearchStaffInfo, including status 1 or 2, the optional
        /// job filter, and code or name matching. It can also exclude staff already assigned under
        /// one manager-salary entry.
        /// </summary>
        public static DataSet SearchManagersOrMembers(SearchStaffEntity searchStaffEntity, SUserInfo sUserInfo)
        {
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();

                string sql = @" SELECT Staff.Staffid,Staff.Staffname,Staff.Organizationid, 
                  Staff.Jobs,Staff.Staffstatus,Staff.Staffcode, Staff.Post, 
                 (CASE Staff.staffStatus  WHEN 0 THEN '未入职'  WHEN 1 THEN '试用 'WHEN 2 THEN '转正'  WHEN 3 THEN '离职'  ELSE '' END) AS staffStatusName,
                  Jobs.Jobsname,Org.Organizationname,Org.OrganizationFullName,Post.PostName,0 Sel
                 FROM TP_HR_Staff Staff  LEFT JOIN TP_MST_Jobs Jobs ON Jobs.Jobsid = Staff.Jobs 
                 LEFT JOIN TP_MST_Organization Org ON Org.Organizationid = Staff.Organizationid 
                 LEFT JOIN TP_MST_Post Post on Post.Postid = Staff.Post 
                 WHERE Staff.Accountid = :accountID  
                 AND Staff.Staffstatus in(1,2) 
                AND (Staff.Jobs = :jobs OR :jobs is null)" ;

                List<OracleParameter> likeParms = new List<OracleParameter>();
                if (!string.IsNullOrEmpty(searchStaffEntity.StaffCode))
                {
                    sql = sql + " AND Staff.Staffcode like '%' || :staffCode || '%'";
                    likeParms.Add(new OracleParameter(":staffCode",OracleDbType.Varchar2,searchStaffEntity.StaffCode,ParameterDirection.Input));
                }
                if (!string.IsNullOrEmpty(searchStaffEntity.StaffName))
                {
                    sql = sql + " AND Staff.Staffname like '%' || :staffName || '%'";
                    likeParms.Add(new OracleParameter(":staffName",OracleDbType.Varchar2,searchStaffEntity.StaffName,ParameterDirection.Input));
                }

                // When ManagerSalaryID is not 0, staff already listed as a manager in
                // TP_TAT_MANAGERS, or as a member in TP_TAT_Members, under that ID are excluded.
                // For example, 7 excludes anyone assigned under 7. The ID is appended as text, so
                // this condition adds no parameters, and 0 applies no exclusion.
                if(searchStaffEntity.ManagerSalaryID!=0)
                {
                    sql = sql
                        + " AND not Exists (Select * from TP_TAT_MANAGERS managers"
                        + " where Staff.STAFFID = managers.MANAGER and managers.ManagerSalaryID= " + searchStaffEntity.ManagerSalaryID + ")"
                        + " AND not Exists (Select * from TP_TAT_Members members"
                        + " where Staff.STAFFID = members.Member and members.ManagerSalaryID= " + searchStaffEntity.ManagerSalaryID + ")";
                }
                
                // The parameter order matches the placeholders in the text: accountID, jobs, jobs,
                // then the optional LIKE values. The exclusion block adds no placeholders, so it
                // does not shift this order.
                List<OracleParameter> parms = new List<OracleParameter>
                {
                    new OracleParameter(":accountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":jobs",OracleDbType.Int32,searchStaffEntity.Jobs,ParameterDirection.Input),
                    new OracleParameter(":jobs",OracleDbType.Int32,searchStaffEntity.Jobs,ParameterDirection.Input)
                };
                parms.AddRange(likeParms);
                DataSet ds = conn.GetSqlResultToDs(sql, parms.ToArray());

                return ds;

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }
    }
}
