// Stand-in for ODP.NET's OracleConnection and OracleTransaction: a MariaDB connection (sql_mode
// ORACLE) whose connection string is MySqlConnector's; as in ODP.NET, commands join its transaction.
using System.Data;
using MySqlConnector;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Keeps the MySqlConnector transaction on the connection, so each command built later joins
    /// it; Commit, Rollback and Close clear it.
    /// </summary>
    public class OracleConnection
    {
        internal readonly MySqlConnection Connection;

        internal MySqlTransaction Transaction;

        public OracleConnection(string connectionString)
        {
            Connection = new MySqlConnection(connectionString);
        }

        public ConnectionState State => Connection.State;

        public void Open() => Connection.Open();

        public void Close()
        {
            Transaction = null;
            Connection.Close();
        }

        public OracleTransaction BeginTransaction()
        {
            Transaction = Connection.BeginTransaction();
            return new OracleTransaction(this);
        }
    }

    public class OracleTransaction
    {
        private readonly OracleConnection connection;

        internal OracleTransaction(OracleConnection connection)
        {
            this.connection = connection;
        }

        public void Commit()
        {
            connection.Transaction.Commit();
            connection.Transaction = null;
        }

        public void Rollback()
        {
            connection.Transaction.Rollback();
            connection.Transaction = null;
        }
    }
}
