// A database connection without a transaction: queries and stored procedures.
using System.Data;

namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    public interface IDBConnection
    {
        ConnectionState ConnState { get; }

        void Open();

        void Close();

        /// <summary>
        /// 执行存储过程，每个游标一个DataTable
        /// </summary>
        DataSet ExecStoredProcedure(string procedureName, IDataParameter[] parameters);

        DataSet GetSqlResultToDs(string sql, IDataParameter[] parameters);

        DataTable GetSqlResultToDt(string sql, IDataParameter[] parameters);

        string GetSqlResultToStr(string sql, IDataParameter[] parameters);
    }
}
