// The signed-in user of a service call.
namespace Brisalin.LANLEVO.PRD.Service.DataModels
{
    public class SUserInfo
    {
        public int UserID { get; set; }

        public int AccountID { get; set; }
    }
}
