// Common service logic the modules share: the account's date and photo thumbnails.
using System;
using System.Data;
using Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Oracle.DataAccess.Client;
using SkiaSharp;

namespace Brisalin.LANLEVO.PRD.Service.CommonModuleLogic
{
    public static class CommonModuleLogic
    {
        /// <summary>
        /// 缩略图的最大边长
        /// </summary>
        private const int ThumbnailSize = 120;

        /// <summary>
        /// 取得帐套的系统日期
        /// </summary>
        public static DateTime GetSystemDate(SystemDateType dateType, SUserInfo sUserInfo)
        {
            // Each call gets its own connection, and the finally block closes it.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                conn.Open();
                string sql = "select FUN_CMN_GetAccountDate(:AccountID) from dual";
                OracleParameter[] parms = { new OracleParameter(":AccountID", OracleDbType.Int32, sUserInfo.AccountID, ParameterDirection.Input) };
                // Convert.ToDateTime parses the function's text using the current culture. An
                // empty string, from no row or a NULL, throws FormatException.
                return Convert.ToDateTime(conn.GetSqlResultToStr(sql, parms));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The connection is closed only if Open succeeded; if Open failed, the state is
                // not Open.
                if (conn.ConnState == ConnectionState.Open)
                    conn.Close();
            }
        }

        /// <summary>
        /// 生成照片的缩略图（JPEG）
        /// </summary>
        public static byte[] ConvertThumbnail(byte[] photo)
        {
            // SKBitmap.Decode returns null for bytes it cannot decode, and the Width read below
            // then throws.
            using (SKBitmap bitmap = SKBitmap.Decode(photo))
            {
                // This scale makes the longer side 120 and never enlarges the image. For 640×480,
                // 120/640 = 0.1875, giving 120×90. For 100×50, the scale stays at 1.
                float scale = Math.Min(1f, (float)ThumbnailSize / Math.Max(bitmap.Width, bitmap.Height));
                // Math.Max keeps each side at least 1 px. For 2000×10, the scale is 0.06, giving
                // 120×0.6, which truncates to 0 and is raised to 1.
                SKImageInfo info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                using (SKBitmap thumbnail = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear)))
                using (SKData data = thumbnail.Encode(SKEncodedImageFormat.Jpeg, 80))
                {
                    // The thumbnail is always JPEG at quality 80, whatever format the photo came
                    // in.
                    return data.ToArray();
                }
            }
        }
    }
}
