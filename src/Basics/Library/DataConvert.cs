// Conversions of values for SQL text.
namespace Brisalin.LANLEVO.PRD.Basics.Library
{
    public static class DataConvert
    {
        /// <summary>
        /// ID列表转为"1,2,3"
        /// </summary>
        public static string ConvertListToSqlInWhere(int[] idList)
        {
            return string.Join(",", idList);
        }
    }
}
