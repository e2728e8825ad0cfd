// Stand-in for ODP.NET's OracleParameter: the three constructors the project calls.
using System.Data;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Stores what its constructors get; unlike ODP.NET, OracleDbType stays null without a type and
    /// DbType is not kept in step with it.
    /// </summary>
    public class OracleParameter : IDataParameter
    {
        public OracleParameter(string parameterName, object obj)
        {
            ParameterName = parameterName;
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType type, object obj, ParameterDirection direction)
        {
            ParameterName = parameterName;
            OracleDbType = type;
            Value = obj;
            Direction = direction;
        }

        public OracleParameter(string parameterName, OracleDbType type, ParameterDirection direction)
        {
            ParameterName = parameterName;
            OracleDbType = type;
            Direction = direction;
        }

        /// <summary>null when the parameter was made without a type</summary>
        public OracleDbType? OracleDbType { get; set; }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public DbType DbType { get; set; }

        public bool IsNullable => true;

        public string SourceColumn { get; set; }

        public DataRowVersion SourceVersion { get; set; }
    }
}
