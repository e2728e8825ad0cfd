// Connection settings of the data-access layer; the service sets them at start-up.
namespace Brisalin.LANLEVO.PRD.Basics.DataAccess
{
    /// <summary>
    /// ConnectionString is read each time a transaction is created, so it must be set before any HR
    /// save runs.
    /// </summary>
    public static class DataManager
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString { get; set; }
    }
}
