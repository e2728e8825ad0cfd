// Stand-in for ODP.NET's OracleCommand and OracleDataAdapter: turns the Oracle SQL the project
// writes into what MariaDB's Oracle mode runs, binds by name as Oracle does, and calls procedures
// with their input parameters, each result set of a procedure standing for one RefCursor.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.DataAccess.Client
{
    public class OracleCommand
    {
        // Oracle allows "DELETE table" and an alias after "INSERT INTO table"; MariaDB does not
        private static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase);
        private static readonly Regex InsertAlias = new Regex(@"^(\s*INSERT\s+INTO\s+\w+)\s+(?!VALUES\b|SELECT\b)\w+\s*(?=\()", RegexOptions.IgnoreCase);
        // a string literal (left as it is) or a placeholder ":name", ": name"
        private static readonly Regex Placeholder = new Regex(@"'[^']*'|:\s*([A-Za-z_]\w*)");

        private readonly OracleConnection connection;

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; } = CommandType.Text;

        /// <summary>The project binds by name only, so the stand-in always does.</summary>
        public bool BindByName { get; set; }

        public List<OracleParameter> Parameters { get; } = new List<OracleParameter>();

        public int ExecuteNonQuery() => ToMySqlCommand().ExecuteNonQuery();

        public object ExecuteScalar() => ToMySqlCommand().ExecuteScalar();

        internal MySqlCommand ToMySqlCommand()
        {
            var command = new MySqlCommand { Connection = connection.Connection, Transaction = connection.Transaction };
            var inputs = Parameters.Where(p => p.Direction != ParameterDirection.Output && p.OracleDbType != OracleDbType.RefCursor);
            foreach (OracleParameter parameter in inputs)
            {
                string name = "@" + NameOf(parameter.ParameterName);
                if (!command.Parameters.Contains(name))
                    command.Parameters.AddWithValue(name, ToValue(parameter));
            }

            if (CommandType == CommandType.StoredProcedure)
            {
                command.CommandText = "CALL " + CommandText + "(" + string.Join(",", command.Parameters.Select(p => p.ParameterName)) + ")";
                return command;
            }

            string sql = DeleteWithoutFrom.Replace(CommandText, "DELETE FROM ");
            sql = InsertAlias.Replace(sql, "$1 ");
            command.CommandText = Placeholder.Replace(sql, m => m.Groups[1].Success ? "@" + m.Groups[1].Value.ToLowerInvariant() : m.Value);
            return command;
        }

        private static string NameOf(string parameterName) => parameterName.Trim().TrimStart(':').Trim().ToLowerInvariant();

        // as in ODP.NET: null and "" are NULL, text is converted to the parameter's type
        private static object ToValue(OracleParameter parameter)
        {
            object value = parameter.Value;
            if (value == null || value is DBNull || value is string && ((string)value).Length == 0)
                return DBNull.Value;
            if (!(value is string text))
                return value;
            switch (parameter.OracleDbType)
            {
                case OracleDbType.Date:
                case OracleDbType.TimeStamp:
                    return DateTime.Parse(text);
                case OracleDbType.Int32:
                    return int.Parse(text);
                case OracleDbType.Decimal:
                    return decimal.Parse(text);
                default:
                    return text;
            }
        }
    }

    public class OracleDataAdapter
    {
        private readonly OracleCommand command;

        public OracleDataAdapter(OracleCommand command)
        {
            this.command = command;
        }

        /// <summary>One table per result set, so one per RefCursor of a procedure.</summary>
        public int Fill(DataSet dataSet) => new MySqlDataAdapter(command.ToMySqlCommand()).Fill(dataSet);

        public int Fill(DataTable dataTable) => new MySqlDataAdapter(command.ToMySqlCommand()).Fill(dataTable);
    }
}
