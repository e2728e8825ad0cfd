// Test helpers: the stand-in's connection, a new account (user) per test, rows written directly.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.Service.HRModuleLogic;
using Brisalin.LANLEVO.PRD.WCF.DataModels;

namespace Brisalin.LANLEVO.PRD.Service.HRModuleLogic.Tests
{
    public static class TestDatabase
    {
        /// <summary>
        /// Shared by every test; Interlocked.Increment keeps each ID unique even when tests run in
        /// parallel, and the first call returns 1.
        /// </summary>
        private static int lastID;

        static TestDatabase()
        {
            // The static constructor runs before any member is used, so every helper connects to
            // this string; if the variable is unset, each later use fails with a
            // TypeInitializationException.
            DataManager.ConnectionString = Environment.GetEnvironmentVariable("ORACLE_STANDIN_CS")
                ?? throw new InvalidOperationException("run the tests through stubs/oracle-standin.sh");
        }

        /// <summary>An ID no other test uses (accounts, users, master data).</summary>
        public static int NewID() => Interlocked.Increment(ref lastID);

        /// <summary>
        /// The two IDs come from consecutive calls and always differ, e.g. UserID 5 and AccountID
        /// 6.
        /// </summary>
        public static SUserInfo NewUser() => new SUserInfo { UserID = NewID(), AccountID = NewID() };

        public static void Execute(string sql)
        {
            IDBTransaction transaction = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            transaction.Connect();
            // Commits right away, so the rows are visible to the separate connections the code
            // under test opens.
            transaction.ExecuteNonQuery(sql, null);
            transaction.Commit();
            transaction.Disconnect();
        }

        public static DataTable Query(string sql)
        {
            IDBConnection connection = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            connection.Open();
            // The finally block closes the connection even when the query throws; the returned
            // DataTable is already filled.
            try
            {
                return connection.GetSqlResultToDt(sql, null);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>Adds a staff member through AddStaffInfo and returns the row GetRowData reads.</summary>
        public static DataRow AddStaff(SUserInfo user, string code, int staffStatus = 2, int? jobs = null, int? organizationID = null, int? post = null)
        {
            // Text fields are derived from code, e.g. "A1" gives StaffName "员工A1" and IDCardNo
            // "IDA1".
            StaffEntity staff = new StaffEntity
            {
                StaffCode = code, StaffName = "员工" + code, IDCardNo = "ID" + code, Birthday = new DateTime(1990, 5, 1),
                Gender = "1", ValueFlag = true, StaffStatus = staffStatus, Jobs = jobs, OrganizationID = organizationID, Post = post
            };
            int staffID = HRModuleDAL.AddStaffInfo(staff, user, new List<StaffPhotoEntity>()).HRStaffID;
            // Reads the staff back by its new HRStaffID and returns the first row of the first
            // table.
            return HRModuleLogic.GetRowData(staffID).Tables[0].Rows[0];
        }
    }
}
