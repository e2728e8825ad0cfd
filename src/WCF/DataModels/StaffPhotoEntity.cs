// A staff member's photo and its thumbnail.
namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public class StaffPhotoEntity
    {
        public byte[] Photo { get; set; }

        public byte[] Thumbnail { get; set; }
    }
}
