// Stand-in for ODP.NET's OracleDbType: only the members the project names.
namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        Blob,
        Char,
        Date,
        Decimal,
        Double,
        Int32,
        NVarchar2,
        RefCursor,
        TimeStamp,
        Varchar2
    }
}
