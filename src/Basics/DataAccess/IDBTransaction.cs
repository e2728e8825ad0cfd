// A database connection that runs its commands in one transaction.
using System.Data;

namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    public interface IDBTransaction
    {
        ConnectionState ConnState { get; }

        /// <summary>
        /// 打开连接并开始事务
        /// </summary>
        void Connect();

        void Commit();

        void Rollback();

        void Disconnect();

        int ExecuteNonQuery(string sql, IDataParameter[] parameters);

        DataSet GetSqlResultToDs(string sql, IDataParameter[] parameters);

        DataTable GetSqlResultToDt(string sql, IDataParameter[] parameters);

        /// <summary>
        /// 第一行第一列的文字，无结果或NULL时为空字符串
        /// </summary>
        string GetSqlResultToStr(string sql, IDataParameter[] parameters = null);

        object GetSqlResultToObj(string sql, IDataParameter[] parameters);
    }
}
