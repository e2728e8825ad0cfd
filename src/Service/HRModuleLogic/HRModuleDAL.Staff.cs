/*
 * Writes staff master data to Oracle: it creates one staff member with photos, bulk-imports staff
 * rows from a DataTable, edits one staff member with a timestamp check and photo replacement, and
 * marks a staff member invalid along with their pending records. Each method creates its own
 * IDBTransaction through ClsDbFactory, calls Connect, and runs every statement on that one
 * transaction. It commits only when all steps succeed. On an exception the catch block rolls back
 * an open connection and rethrows. New staff IDs are read from the SEQ_HR_STAFF_STAFFID sequence
 * before the insert, so the same number can be returned to the caller and reused in related rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;
using Brisalin.LANLEVO.PRD.Service.CommonModuleLogic;
using Brisalin.LANLEVO.PRD.Service.DataModels;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic
{
    public static partial class HRModuleDAL
    {
        #region 新增

        
        /// <summary>
        /// 创建员工基本信息
        /// </summary>
        /// <param name="staffInfo"></param>
        /// <returns></returns>
        public static HRResultEntity AddStaffInfo(StaffEntity staffInfo, SUserInfo sUserInfo, List<StaffPhotoEntity> staffPhoto)
        {
            // The result is built first so that a null staffInfo can return Fail at once, without
            // opening any database connection.
            HRResultEntity result = new HRResultEntity();
            if (null == staffInfo)
            {
                result.OperateStatus = (int)OperateStatus.Fail;
                return result;
            }
            
            // The transaction is created outside the try block so that the catch and finally
            // blocks can still inspect its ConnState.
            IDBTransaction transaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                transaction.Connect();

                #region 添加员工基本信息

                #region 指定参数

                // The next sequence value is fetched before the insert, inside the same
                // transaction, so the ID is known in code. For example, if nextval gives 1050, the
                // staff row, every photo row and result.HRStaffID all get 1050.
                string newStaffIDSql = "select SEQ_HR_STAFF_STAFFID.nextval from dual";
                // GetSqlResultToStr returns text, so the ID is converted here; a value outside the
                // Int32 range makes Convert.ToInt32 throw, which sends control to the rollback in
                // catch.
                int staffid = Convert.ToInt32(transaction.GetSqlResultToStr(newStaffIDSql));
                // CreateTime and UpdateTime come from the server clock (sysdate). OPTimeStamp is
                // filled by FUN_CMN_GetAccountDate for the account; EditStaffInfo later matches
                // this column against the value the client holds.
                string sql = " INSERT INTO TP_HR_STAFF ("
                    + "StaffID,StaffCode,StaffName,IDCardNo,Birthday,Gender,MaritalStatus,HomeTown,PolicitalStatus,"
                    + "National,Educational,Graduated,SpecialField,Telephone,Height,BloodGroup,Weight,Address,LaidOff,Disability,"
                    + "JoinPartyDate,Email,OpeningBank,AccountNo,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID,"
                    + "CreateTime,UpdateTime,OPTimeStamp,StaffStatus,OrganizationID,Jobs,Post) "

                    + "VALUES (:StaffID ,:StaffCode,:StaffName,:IDCardNo,:Birthday,:Gender,:MaritalStatus,:HomeTown,:PolicitalStatus,"
                    + ":National,:Educational,:Graduated,:SpecialField,:Telephone,:Height,:BloodGroup,:Weight,:Address,:LaidOff,:Disability,"
                    + ":JoinPartyDate,:Email,:OpeningBank,:AccountNo,:Remarks,:AccountID,:ValueFlag,:CreateUserID,:UpdateUserID,"
                    + "sysdate,sysdate,FUN_CMN_GetAccountDate(:AccountID),:StaffStatus,:OrganizationID,:Jobs,:Post )";

                // The bool fields LaidOff, Disability and ValueFlag are stored as 1 or 0.
                // AccountID and both user IDs come from sUserInfo, not from staffInfo. Only the
                // last three parameters get an explicit Int32 type.
                OracleParameter[] parm ={
                                        new OracleParameter(":StaffID",staffid),new OracleParameter(":StaffCode",staffInfo.StaffCode),
                                        new OracleParameter(":StaffName",staffInfo.StaffName),new OracleParameter(":IDCardNo",staffInfo.IDCardNo),
                                        new OracleParameter(":Birthday",staffInfo.Birthday),new OracleParameter(":Gender",staffInfo.Gender),
                                        new OracleParameter(":MaritalStatus",staffInfo.MaritalStatus),new OracleParameter(":HomeTown",staffInfo.HomeTown),
                                        new OracleParameter(":PolicitalStatus",staffInfo.PolicitalStatus),new OracleParameter(":National",staffInfo.National),
                                        new OracleParameter(":Educational",staffInfo.Educational),new OracleParameter(":Graduated",staffInfo.Graduated),
                                        new OracleParameter(":SpecialField",staffInfo.SpecialField),new OracleParameter(":Telephone",staffInfo.Telephone),
                                        new OracleParameter(":Height",staffInfo.Height),new OracleParameter(":BloodGroup",staffInfo.BloodGroup),
                                        new OracleParameter(":Weight",staffInfo.Weight),new OracleParameter(":Address",staffInfo.Address),
                                        new OracleParameter(":LaidOff",staffInfo.LaidOff?1:0),new OracleParameter(":Disability",staffInfo.Disability?1:0),
                                        new OracleParameter(":JoinPartyDate",staffInfo.JoinPartyDate),new OracleParameter(":Email",staffInfo.Email),
                                        new OracleParameter(":OpeningBank",staffInfo.OpeningBank),new OracleParameter(":AccountNo",staffInfo.AccountNo),
                                        new OracleParameter(":Remarks",staffInfo.Remarks),new OracleParameter(":AccountID",sUserInfo.AccountID),
                                        new OracleParameter(":ValueFlag",staffInfo.ValueFlag?1:0),new OracleParameter(":CreateUserID",sUserInfo.UserID),
                                        new OracleParameter(":UpdateUserID",sUserInfo.UserID),new OracleParameter(":StaffStatus",staffInfo.StaffStatus),
                                        new OracleParameter(":OrganizationID",OracleDbType.Int32,staffInfo.OrganizationID,ParameterDirection.Input),
                                        new OracleParameter(":Jobs",OracleDbType.Int32,staffInfo.Jobs,ParameterDirection.Input),
                                        new OracleParameter(":Post",OracleDbType.Int32,staffInfo.Post,ParameterDirection.Input)
                                      };
                   #endregion
                // OperateStatus receives whatever ExecuteNonQuery returns for the insert, not a
                // named OperateStatus member.
                result.OperateStatus = transaction.ExecuteNonQuery(sql, parm);
                result.HRStaffID=staffid;
                #endregion

                #region 添加照片
                // One builder serves every photo; it is cleared at the top of each pass so
                // statements do not pile up.
                StringBuilder sqlBuilder = new StringBuilder();
                // A null photo list makes foreach throw, which rolls back the staff insert as
                // well. An empty list just adds no photo rows.
                foreach (StaffPhotoEntity item in staffPhoto)
                {

                    // The thumbnail is generated from the full photo and written back into the
                    // caller's entity before both blobs are bound.
                    item.Thumbnail = CommonModuleLogic.CommonModuleLogic.ConvertThumbnail(item.Photo);
                    sqlBuilder.Clear();
                    sqlBuilder.Append("Insert into TP_HR_STAFFPHOTO");

                    sqlBuilder.Append("( StaffID,Thumbnail,Photo,AccountID,");
                    sqlBuilder.Append("CreateUserID,UpdateUserID)");
                    sqlBuilder.Append(" VALUES(:StaffID,:Thumbnail,:Photo,:AccountID,");
                    sqlBuilder.Append(":CreateUserID,:UpdateUserID)");

                    OracleParameter[] parm_Item = { 
                    new OracleParameter(":StaffID",OracleDbType.Int32,staffid,ParameterDirection.Input),
                    new OracleParameter(":Thumbnail",OracleDbType.Blob,item.Thumbnail,ParameterDirection.Input),
                    new OracleParameter(":Photo",OracleDbType.Blob,item.Photo,ParameterDirection.Input),
                    new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)};

                    // Photo inserts share the staff insert's transaction, so a failing photo
                    // undoes the whole new staff record.
                    transaction.ExecuteNonQuery(sqlBuilder.ToString(), parm_Item);
                }
                #endregion



                // The commit happens only after the staff row and all photo rows are written; the
                // rollback in finally runs only if the connection still reports Open.
                transaction.Commit();
                transaction.Disconnect();
                return result;
            }
            catch (Exception e)
            {
                // Rollback is attempted only on an open connection, so a failure inside Connect
                // itself does not call Rollback on a closed connection.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
                // The exception is rethrown after cleanup, so callers see the failure rather than
                // a status code.
                throw e;
            }
            finally
            {
                // This runs on every exit path and rolls back whatever is still open. After a
                // normal Commit and Disconnect it does nothing.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
            }
        }

        /// <summary>
        /// Excel批量导入员工基本信息，大于等于0为新增的员工ID，负数-1为员工编码已存在，-2未知错误
        /// </summary>
        /// <param name="staffInfo"></param>
        /// <param name="sUserInfo"></param>
        /// <returns></returns>
        public static ServiceResultEntity ImportStaffInfo(DataTable staffInfo, SUserInfo sUserInfo)
        {
            // The whole import runs in one transaction: an exception on any row discards every row
            // inserted before it.
            IDBTransaction transaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                transaction.Connect();

                #region 添加员工基本信息
                // The existence check runs before each insert. Earlier rows from the same import
                // are already inserted in this transaction and are visible to it, so a code
                // repeated inside the file is also caught.
                string checkStaffCode = "select StaffCode from TP_HR_Staff where StaffCode = :StaffCode";
                // This collects the staff codes that were skipped because they already exist;
                // these rows are not inserted.
                List<string> errorStaffCode = new List<string>();

                string newStaffIDSql = "select SEQ_HR_STAFF_STAFFID.nextval from dual";
                // Unlike AddStaffInfo, ValueFlag is fixed at '1', CreateUserID fills both user
                // columns, and no OPTimeStamp is set. EntryDate uses decode: StaffStatus 0 gives
                // null, and any other status gives today's date truncated to midnight.
                string sql = " INSERT INTO TP_HR_STAFF ("
                    + "StaffID,StaffCode,StaffName,IDCardNo,Birthday,Gender,MaritalStatus,HomeTown,PolicitalStatus,"
                    + "National,Educational,Graduated,SpecialField,Telephone,Height,BloodGroup,Weight,Address,LaidOff,Disability,"
                    + "JoinPartyDate,Email,OpeningBank,AccountNo,Remarks,AccountID,ValueFlag,CreateUserID,UpdateUserID,"
                    + "CreateTime,UpdateTime,OrganizationID,Jobs,Post,StaffStatus,EntryDate) "
                    + "VALUES (:StaffID ,:StaffCode,:StaffName,:IDCardNo,:Birthday,:Gender,:MaritalStatus,:HomeTown,:PolicitalStatus,"
                    + ":National,:Educational,:Graduated,:SpecialField,:Telephone,:Height,:BloodGroup,:Weight,:Address,:LaidOff,:Disability,"
                    + ":JoinPartyDate,:Email,:OpeningBank,:AccountNo,:Remarks,:AccountID,'1',:CreateUserID,:CreateUserID,"
                    + "sysdate,sysdate,:OrganizationID,:Jobs,:Post,:StaffStatus,decode(:StaffStatus, 0, null, trunc(sysdate)) )";

                // This list holds only the IDs of rows actually inserted, in row order.
                List<int> newStaffIDs = new List<int>();
                // Rows are read by their Chinese header names plus StaffStatus; a missing column
                // makes the DataRow indexer throw and the whole import is rolled back.
                foreach (DataRow item in staffInfo.Rows)
                {
                    // The existence query binds the raw cell value from the staff code column of
                    // this row.
                    OracleParameter[] parmCheck = { new OracleParameter(":StaffCode", item["员工编码"]) };
                    object obj = transaction.GetSqlResultToObj(checkStaffCode, parmCheck);
                    // No match gives null or DBNull, and concatenating either with string.Empty
                    // yields an empty string, so the row goes on to be inserted. Any match records
                    // the code and skips the row.
                    if (!string.IsNullOrEmpty(obj + string.Empty))
                    {
                        errorStaffCode.Add(obj+string.Empty);
                        continue;
                    }

                    // A sequence number is consumed only for rows that passed the duplicate check.
                    int staffid = Convert.ToInt32(transaction.GetSqlResultToStr(newStaffIDSql));
                    newStaffIDs.Add(staffid);
                    #region 指定参数                    
                    // MaritalStatus, National and Educational go through int.Parse, so a blank or
                    // non-numeric cell throws and aborts the import. The department, job-type and
                    // post cells become null when their text is empty; other cells are bound as
                    // they are.
                    OracleParameter[] parm ={
                                        new OracleParameter(":StaffID",staffid),new OracleParameter(":StaffCode",item["员工编码"]),
                                        new OracleParameter(":StaffName",item["员工姓名"]),new OracleParameter(":IDCardNo",item["身份证号码"]),
                                        new OracleParameter(":Birthday",OracleDbType.Date,item["生日"],ParameterDirection.Input),
                                        new OracleParameter(":Gender",OracleDbType.Char,item["性别"],ParameterDirection.Input),
                                        new OracleParameter(":MaritalStatus",OracleDbType.Int32,int.Parse(item["婚姻状况"].ToString()),ParameterDirection.Input),
                                        new OracleParameter(":HomeTown",OracleDbType.NVarchar2,item["籍贯"],ParameterDirection.Input),
                                        new OracleParameter(":PolicitalStatus",OracleDbType.NVarchar2,item["政治面貌"],ParameterDirection.Input),
                                        new OracleParameter(":National",OracleDbType.Int32,int.Parse(item["民族"].ToString()),ParameterDirection.Input),
                                        new OracleParameter(":Educational",OracleDbType.Int32,int.Parse(item["学历"].ToString()),ParameterDirection.Input),
                                        new OracleParameter(":Graduated",OracleDbType.NVarchar2,item["毕业学校"],ParameterDirection.Input),
                                        new OracleParameter(":SpecialField",OracleDbType.NVarchar2,item["专业"],ParameterDirection.Input),
                                        new OracleParameter(":Telephone",OracleDbType.NVarchar2,item["联系电话"],ParameterDirection.Input),
                                        new OracleParameter(":Height",OracleDbType.Decimal,item["身高(CM)"],ParameterDirection.Input),
                                        new OracleParameter(":BloodGroup",OracleDbType.NVarchar2,item["血型"],ParameterDirection.Input),
                                        new OracleParameter(":Weight",OracleDbType.Decimal,item["体重(KG)"],ParameterDirection.Input),
                                        new OracleParameter(":Address",OracleDbType.NVarchar2,item["家庭住址"],ParameterDirection.Input),
                                        new OracleParameter(":LaidOff",OracleDbType.Char,item["下岗职工"],ParameterDirection.Input),
                                        new OracleParameter(":Disability",OracleDbType.Char,item["残疾职工"],ParameterDirection.Input),
                                        new OracleParameter(":JoinPartyDate",OracleDbType.Date,item["入党日期"],ParameterDirection.Input),
                                        new OracleParameter(":Email",OracleDbType.NVarchar2,item["电子邮箱"],ParameterDirection.Input),
                                        new OracleParameter(":OpeningBank",OracleDbType.NVarchar2,item["开户行"],ParameterDirection.Input),
                                        new OracleParameter(":AccountNo",OracleDbType.NVarchar2,item["开户账号"],ParameterDirection.Input),
                                        new OracleParameter(":Remarks",OracleDbType.NVarchar2,item["备注"],ParameterDirection.Input),
                                        new OracleParameter(":AccountID",sUserInfo.AccountID),
                                        new OracleParameter(":CreateUserID",sUserInfo.UserID),
                                        new OracleParameter(":OrganizationID",OracleDbType.Int32,(item["部门(全称)"].ToString()=="")?null:item["部门(全称)"],ParameterDirection.Input),
                                        new OracleParameter(":Jobs",OracleDbType.Int32,(item["工种"].ToString()==""?null:item["工种"]),ParameterDirection.Input),
                                        new OracleParameter(":Post",OracleDbType.Int32,(item["职务"].ToString()==""?null:item["职务"]),ParameterDirection.Input),
                                        new OracleParameter(":StaffStatus",OracleDbType.Int32,item["StaffStatus"],ParameterDirection.Input)
                                      };
                    #endregion
                    // The insert's return value is ignored; any failure surfaces only as an
                    // exception.
                    transaction.ExecuteNonQuery(sql, parm);
                }
                #endregion

                // The commit happens even when some codes were skipped, so the rows that were not
                // duplicates stay saved.
                transaction.Commit();
                transaction.Disconnect();

                ServiceResultEntity se = new ServiceResultEntity();
                // If any duplicate was found, the status is RecordExists and the message lists the
                // codes; Result is not set, so the new IDs are not returned in this case.
                if (errorStaffCode.Count > 0)
                {
                    se.Status = ServiceResultStatus.RecordExists;
                    // The message is a fixed Chinese prefix, a newline, and then the skipped codes
                    // joined with commas.
                    se.Message = "系统中已存在以下员工编码（其他已导入）:" + Environment.NewLine + string.Join(",", errorStaffCode);
                    return se;
                }

                // This status is reached only when no row was skipped.
                se.Status = ServiceResultStatus.Succees;
                // The IDs are returned as comma-joined text, for example "1050,1051"; an empty
                // table gives Succees with an empty string.
                se.Result = string.Join(",",newStaffIDs);

                return se;
            }
            catch (Exception e)
            {
                // Same cleanup as in AddStaffInfo: roll back only if the connection is open, then
                // rethrow.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
                throw e;
            }
            finally
            {
                // The finally block rolls back anything still open on every exit path; after the
                // normal Commit and Disconnect it does nothing.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
            }
        }
        #endregion

        #region 编辑
        /// <summary>
        /// 编辑员工基本信息
        /// </summary>
        /// <param name="staffInfo"></param>
        /// <param name="sUserInfo"></param>
        /// <param name="staffPhoto"></param>
        /// <returns></returns>
        public static HRResultEntity EditStaffInfo(StaffEntity staffInfo, SUserInfo sUserInfo, List<StaffPhotoEntity> staffPhoto)
        {

            // A null staffInfo returns Fail before any database work.
            HRResultEntity result = new HRResultEntity();
            if (null == staffInfo)
            {
                result.OperateStatus = (int)OperateStatus.Fail;
                return result;
            }
            
            
            IDBTransaction transaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                transaction.Connect();
                #region 查询OPTimeStamp是否匹配
                // Optimistic concurrency check: the row must still carry exactly the OPTimeStamp
                // the client loaded. If it differs, someone else changed the row after the client
                // read it.
                string sqlTimeStamp = "SELECT OPTimeStamp FROM tp_hr_staff WHERE Staffid = :StaffID and OPTimeStamp = :OPTimeStamp";
                OracleParameter[] parmTimeStamp ={
                                            new OracleParameter(":StaffID",staffInfo.StaffID),
                                            new OracleParameter(":OPTimeStamp",OracleDbType.TimeStamp,staffInfo.OPTimeStamp,ParameterDirection.Input),
                                          };
                DataSet dsTimeStamp = transaction.GetSqlResultToDs(sqlTimeStamp, parmTimeStamp);
                // No matching row, whether from a changed timestamp or an unknown StaffID, commits
                // an empty transaction and returns OPTimeStampNotMatch. If the DataSet itself is
                // null, the check is skipped and the update goes ahead.
                if (null != dsTimeStamp && dsTimeStamp.Tables[0].Rows.Count == 0)
                {
                    transaction.Commit();
                    transaction.Disconnect();
                    result.OperateStatus = (int)OperateStatus.OPTimeStampNotMatch;
                    return result;
                }
                #endregion

                #region 编辑员工基本信息
                #region 指定参数

                // The statement updates by StaffID alone and does not itself set OPTimeStamp,
                // StaffStatus, AccountID or the create columns.
                string sql = " UPDATE TP_HR_STAFF SET "
                    + "StaffCode=:StaffCode,StaffName=:StaffName,IDCardNo=:IDCardNo,Birthday=:Birthday,Gender=:Gender,MaritalStatus=:MaritalStatus,"
                    + "HomeTown=:HomeTown,PolicitalStatus=:PolicitalStatus,National=:National,Educational=:Educational,Graduated=:Graduated,"
                    + "SpecialField=:SpecialField,Telephone=:Telephone,Height=:Height,BloodGroup=:BloodGroup,Weight=:Weight,Address=:Address,"
                    + "LaidOff=:LaidOff,Disability=:Disability,JoinPartyDate=:JoinPartyDate,Email=:Email,OpeningBank=:OpeningBank,"
                    + "AccountNo=:AccountNo,Remarks=:Remarks,ValueFlag=:ValueFlag,UpdateUserID=:UpdateUserID,OrganizationID=:OrganizationID,Post=:Post,Jobs=:Jobs " +
                    " where staffid=:StaffID";

                // The bool fields are stored as 1 or 0, as in AddStaffInfo. The WHERE key :StaffID
                // is bound last, matching its place at the end of the statement.
                OracleParameter[] parm ={
                                        new OracleParameter(":StaffCode",staffInfo.StaffCode),new OracleParameter(":StaffName",staffInfo.StaffName),
                                        new OracleParameter(":IDCardNo",staffInfo.IDCardNo),new OracleParameter(":Birthday",staffInfo.Birthday),
                                        new OracleParameter(":Gender",staffInfo.Gender),new OracleParameter(":MaritalStatus",staffInfo.MaritalStatus),
                                        new OracleParameter(":HomeTown",staffInfo.HomeTown),new OracleParameter(":PolicitalStatus",staffInfo.PolicitalStatus),
                                        new OracleParameter(":National",staffInfo.National),new OracleParameter(":Educational",staffInfo.Educational),
                                        new OracleParameter(":Graduated",staffInfo.Graduated),new OracleParameter(":SpecialField",staffInfo.SpecialField),
                                        new OracleParameter(":Telephone",staffInfo.Telephone),new OracleParameter(":Height",staffInfo.Height),
                                        new OracleParameter(":BloodGroup",staffInfo.BloodGroup),new OracleParameter(":Weight",staffInfo.Weight),
                                        new OracleParameter(":Address",staffInfo.Address),new OracleParameter(":LaidOff",staffInfo.LaidOff?1:0),
                                        new OracleParameter(":Disability",staffInfo.Disability?1:0),new OracleParameter(":JoinPartyDate",staffInfo.JoinPartyDate),
                                        new OracleParameter(":Email",staffInfo.Email),new OracleParameter(":OpeningBank",staffInfo.OpeningBank),
                                        new OracleParameter(":AccountNo",staffInfo.AccountNo),new OracleParameter(":Remarks",staffInfo.Remarks),
                                        new OracleParameter(":ValueFlag",staffInfo.ValueFlag?1:0),new OracleParameter(":UpdateUserID",sUserInfo.UserID),
                                        new OracleParameter(":OrganizationID",staffInfo.OrganizationID),new OracleParameter(":Post",staffInfo.Post),new OracleParameter(":Jobs",staffInfo.Jobs),
                                        new OracleParameter(":StaffID",staffInfo.StaffID)
                                      };

                #endregion

                // OperateStatus receives the value ExecuteNonQuery returns for the update.
                result.OperateStatus = transaction.ExecuteNonQuery(sql, parm);
                result.HRStaffID=staffInfo.StaffID;
                #endregion

                #region 添加照片
                // Photos are replaced wholesale: every existing photo row for the staff member is
                // deleted first. An empty list therefore leaves the staff member with no photos,
                // and a null list throws and rolls back the edit.
                string sqlEdit = "delete TP_HR_STAFFPHOTO where StaffID=:staffID";
                OracleParameter[] parmEdit ={new OracleParameter(":staffID",OracleDbType.Int32,staffInfo.StaffID,ParameterDirection.Input)};
                transaction.ExecuteNonQuery(sqlEdit, parmEdit);

                StringBuilder sqlBuilder = new StringBuilder();
                foreach (StaffPhotoEntity item in staffPhoto)
                {

                    // Thumbnails are regenerated from each incoming photo, even for photos that
                    // were already stored before the edit.
                    item.Thumbnail = CommonModuleLogic.CommonModuleLogic.ConvertThumbnail(item.Photo);
                    sqlBuilder.Clear();
                    sqlBuilder.Append("Insert into TP_HR_STAFFPHOTO");

                    sqlBuilder.Append("( StaffID,Thumbnail,Photo,AccountID,");
                    sqlBuilder.Append("CreateUserID,UpdateUserID)");
                    sqlBuilder.Append(" VALUES(:StaffID,:Thumbnail,:Photo,:AccountID,");
                    sqlBuilder.Append(":CreateUserID,:UpdateUserID)");

                    OracleParameter[] parm_Item ={
                    new OracleParameter(":StaffID",OracleDbType.Int32,staffInfo.StaffID,ParameterDirection.Input),
                    new OracleParameter(":Thumbnail",OracleDbType.Blob,item.Thumbnail,ParameterDirection.Input),
                    new OracleParameter(":Photo",OracleDbType.Blob,item.Photo,ParameterDirection.Input),
                    new OracleParameter(":AccountID",OracleDbType.Int32,sUserInfo.AccountID,ParameterDirection.Input),
                    new OracleParameter(":CreateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input),
                    new OracleParameter(":UpdateUserID",OracleDbType.Int32,sUserInfo.UserID,ParameterDirection.Input)};

                    // The reinserted photos use the existing StaffID and the current user as both
                    // creator and updater.
                    transaction.ExecuteNonQuery(sqlBuilder.ToString(), parm_Item);
                }
                #endregion

                // The commit covers the update, the photo delete and the photo inserts together.
                transaction.Commit();
                transaction.Disconnect();
                return result;
            }
            catch (Exception e)
            {
                // On failure, an open connection is rolled back so no partial update or photo
                // deletion survives, then the exception is rethrown.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
                throw e;
            }
            finally
            {
                // The finally block rolls back anything still open on every exit path, as in the
                // other methods.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
            }
        }

        /// <summary>
        /// 员工设为非有效
        /// </summary>
        /// <param name="staffid"></param>
        /// <returns></returns>
        public static HRResultEntity SetValueFlag(int staffid, SUserInfo sUserInfo)
        {
            // Unlike the other methods, the result starts empty and has no null check, because
            // only an ID is passed in.
            HRResultEntity result = new HRResultEntity();
            
            // This method has no finally block; each path inside try disconnects on its own, and
            // catch handles failures.
            IDBTransaction transaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                transaction.Connect();
                // This counts rows for the ID that are still valid (ValueFlag 1) with StaffStatus
                // 0 or 3. An unknown ID or an already-invalid staff member gives "0".
                string sql = "SELECT Count(*) FROM TP_HR_STAFF WHERE staffid=:StaffID AND StaffStatus in(0,3) AND ValueFlag=1";
                OracleParameter[] parm = { new OracleParameter(":StaffID", staffid) };
                string strNum = transaction.GetSqlResultToStr(sql, parm);
                // A non-zero count goes on to deactivate the staff member. A count of "0" takes
                // the else branch and reports StaffCurrentJobExists.
                if (!"0".Equals(strNum))  //不存在任职记录
                {

                    // Only ValueFlag and UpdateUserID change; the staff row itself is kept.
                    string sql_update = "Update TP_HR_STAFF SET ValueFlag=0,UpdateUserID =:UpdateUserID WHERE staffid=:StaffID";
                    OracleParameter[] parm_update = { new OracleParameter(":UpdateUserID", sUserInfo.UserID), new OracleParameter(":StaffID", staffid) };


                    // OperateStatus receives the value ExecuteNonQuery returns for this update.
                    result.OperateStatus = transaction.ExecuteNonQuery(sql_update, parm_update);


                    // This looks up staff records of type 1 for this staff member that are still
                    // valid and have approval status 0.
                    string sql_srID = "Select StaffRecordID From TP_HR_StaffRecord " +
                                      " Where ApprovalStatus = 0 AND RecordType = 1 And ValueFlag = 1 And StaffID = :StaffID";
                    OracleParameter[] parm_srID = { new OracleParameter(":StaffID", staffid) };

                    // Only whether any value comes back matters; the ID itself is not used
                    // afterwards.
                    string staffRecordID = transaction.GetSqlResultToStr(sql_srID, parm_srID);

                    if (!string.IsNullOrEmpty(staffRecordID))
                    {
                        // The update reuses the lookup's conditions, so every matching record is
                        // invalidated, not only the one ID that was read.
                        string sql_srUpdate = "Update TP_HR_StaffRecord Set ValueFlag = 0,UpdateUserID = :UpdateUserID" + 
                        " Where ApprovalStatus = 0 AND RecordType = 1 And ValueFlag = 1 And StaffID = :StaffID";
                        OracleParameter[] parm_srUpdate = { new OracleParameter(":UpdateUserID", sUserInfo.UserID), new OracleParameter(":StaffID", staffid) };
                        transaction.ExecuteNonQuery(sql_srUpdate, parm_srUpdate);
                    }

                    #region 设为false
                    // Both updates are committed together, so the staff row and its pending
                    // records change as one unit.
                    transaction.Commit();
                    transaction.Disconnect();
                    return result;
                    #endregion
                }
                else
                {
                    #region 设为false
                    // Nothing has been written on this path; the rollback just ends the
                    // transaction before the status is reported.
                    transaction.Rollback();
                    transaction.Disconnect();
                    result.OperateStatus = (int)OperateStatus.StaffCurrentJobExists;
                    return result;
                    #endregion
                }
               
            }
            catch (Exception e)
            {
                // On an exception, an open connection is rolled back and closed here, so neither
                // update is kept, and the exception is rethrown.
                if (transaction.ConnState == ConnectionState.Open)
                {
                    transaction.Rollback();
                    transaction.Disconnect();
                }
                throw e;
            }
        }
        #endregion
    }
}
