// Database kinds the data-access layer connects to.
namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    public enum DataBaseType
    {
        /// <summary>
        /// Every HR save method passes this value to ClsDbFactory.CreateDBTransaction.
        /// </summary>
        Oracle
    }
}
