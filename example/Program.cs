// Example: the service layer's part. Sets the connection string from the Oracle stand-in,
// adds a staff member with a photo, reads the row and the photo back and prints them.
using System;
using System.Collections.Generic;
using System.Data;
using Brisalin.LANLEVO.PRD.Basics.DataAccess;
using Brisalin.LANLEVO.PRD.Service.DataModels;
using Brisalin.LANLEVO.PRD.Service.HRModuleLogic;
using Brisalin.LANLEVO.PRD.WCF.DataModels;
using SkiaSharp;

// GetSystemDate in CommonModuleLogic reads DataManager.ConnectionString each time it opens a
// connection, so the connection string has to be set here, before any service call below.
DataManager.ConnectionString = Environment.GetEnvironmentVariable("ORACLE_STANDIN_CS");
// AccountID is what GetSystemDate passes to the account date function, so it must name an existing
// account.
SUserInfo user = new SUserInfo { UserID = 1, AccountID = 1 };

byte[] photo;
// The photo is a plain 640×480 bitmap filled with one colour and encoded as PNG at quality 100.
// The byte array is taken inside the using block, while the bitmap is still alive.
using (SKBitmap bitmap = new SKBitmap(640, 480))
{
    bitmap.Erase(SKColors.SteelBlue);
    photo = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
}

// StaffCode takes the clock time as "HHmmss", so a run at 14:03:09 gives "S140309". Two runs in
// the same second produce the same code.
StaffEntity staff = new StaffEntity
{
    StaffCode = "S" + DateTime.Now.ToString("HHmmss"), StaffName = "张三", Gender = "1",
    Birthday = new DateTime(1990, 1, 2), StaffStatus = 2, ValueFlag = true
};
HRResultEntity result = HRModuleDAL.AddStaffInfo(staff, user, new List<StaffPhotoEntity> { new StaffPhotoEntity { Photo = photo } });
Console.WriteLine($"AddStaffInfo: OperateStatus={result.OperateStatus}, HRStaffID={result.HRStaffID}");

// The first row of the first table is read without a check, so an empty result throws
// IndexOutOfRangeException.
DataRow row = HRModuleLogic.GetRowData(result.HRStaffID).Tables[0].Rows[0];
Console.WriteLine($"GetRowData: {row["StaffCode"]} {row["StaffName"]} {row["Birthday"]:yyyy-MM-dd} {row["StaffStatusName"]}");

foreach (DataRow photoRow in HRModuleLogic.GetImageByStaffId(user, result.HRStaffID).Tables[0].Rows)
{
    // A DBNull in Photo or Thumbnail makes the byte[] cast throw InvalidCastException.
    Console.WriteLine($"GetImageByStaffId: photo {((byte[])photoRow["Photo"]).Length} bytes, thumbnail {((byte[])photoRow["Thumbnail"]).Length} bytes");
}
