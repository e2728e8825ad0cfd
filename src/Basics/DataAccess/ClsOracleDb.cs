// Oracle connection of the data-access layer (ODP.NET), serving both IDBConnection and IDBTransaction.
using System;
using System.Data;
using Oracle.DataAccess.Client;

namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    /// <summary>
    /// One object serves both interfaces. Open and Close run commands with no transaction. Connect,
    /// Commit or Rollback, and Disconnect run them inside one transaction.
    /// </summary>
    public class ClsOracleDb : IDBConnection, IDBTransaction
    {
        private readonly OracleConnection connection;
        /// <summary>
        /// This stays null until Connect runs, so calling Commit or Rollback first throws
        /// NullReferenceException.
        /// </summary>
        private OracleTransaction transaction;

        public ClsOracleDb(string connectionString)
        {
            connection = new OracleConnection(connectionString);
        }

        public ConnectionState ConnState
        {
            // Callers read this in their finally blocks, so they close only a connection that
            // actually opened.
            get { return connection.State; }
        }

        #region 连接、事务

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public void Connect()
        {
            connection.Open();
            // The connection must be open before BeginTransaction, which is why Connect opens it
            // first.
            transaction = connection.BeginTransaction();
        }

        public void Commit()
        {
            transaction.Commit();
        }

        public void Rollback()
        {
            transaction.Rollback();
        }

        public void Disconnect()
        {
            // Disconnect only closes the connection; Commit or Rollback has to be called before
            // it.
            connection.Close();
        }

        #endregion

        #region 执行

        public int ExecuteNonQuery(string sql, IDataParameter[] parameters)
        {
            return CreateCommand(sql, parameters).ExecuteNonQuery();
        }

        public DataSet ExecStoredProcedure(string procedureName, IDataParameter[] parameters)
        {
            OracleCommand command = CreateCommand(procedureName, parameters);
            // CreateCommand builds a text command, so the type is switched to stored procedure
            // afterwards.
            command.CommandType = CommandType.StoredProcedure;
            DataSet dataSet = new DataSet();
            // Fill adds one DataTable to the set for each result set the procedure returns.
            new OracleDataAdapter(command).Fill(dataSet);
            return dataSet;
        }

        public DataSet GetSqlResultToDs(string sql, IDataParameter[] parameters)
        {
            DataSet dataSet = new DataSet();
            new OracleDataAdapter(CreateCommand(sql, parameters)).Fill(dataSet);
            return dataSet;
        }

        /// <summary>
        /// 查询结果（不属于任何DataSet）
        /// </summary>
        public DataTable GetSqlResultToDt(string sql, IDataParameter[] parameters)
        {
            DataTable dataTable = new DataTable();
            new OracleDataAdapter(CreateCommand(sql, parameters)).Fill(dataTable);
            return dataTable;
        }

        public string GetSqlResultToStr(string sql, IDataParameter[] parameters = null)
        {
            // Convert.ToString returns "" both for null (no row) and for DBNull (a NULL value).
            return Convert.ToString(GetSqlResultToObj(sql, parameters));
        }

        public object GetSqlResultToObj(string sql, IDataParameter[] parameters)
        {
            // ExecuteScalar yields the first column of the first row, or null when there are no
            // rows.
            return CreateCommand(sql, parameters).ExecuteScalar();
        }

        private OracleCommand CreateCommand(string sql, IDataParameter[] parameters)
        {
            OracleCommand command = new OracleCommand(sql, connection);
            // With BindByName, parameters match placeholders by their names rather than their
            // order.
            command.BindByName = true;
            // Null parameters count as none. The loop casts each element to OracleParameter, so
            // any other IDataParameter type throws InvalidCastException.
            foreach (OracleParameter parameter in parameters ?? new IDataParameter[0])
            {
                command.Parameters.Add(parameter);
            }
            return command;
        }

        #endregion
    }
}
