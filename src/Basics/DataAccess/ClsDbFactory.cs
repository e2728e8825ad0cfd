// Creates the connections of the data-access layer for a database kind.
namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    public static class ClsDbFactory
    {
        public static IDBTransaction CreateDBTransaction(DataBaseType dataBaseType, string connectionString)
        {
            return new ClsOracleDb(connectionString);
        }

        public static IDBConnection CreateDBConnection(DataBaseType dataBaseType, string connectionString)
        {
            return new ClsOracleDb(connectionString);
        }
    }
}
