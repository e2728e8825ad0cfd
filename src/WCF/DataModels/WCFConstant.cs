// Constants shared by the WCF services and their clients.
namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public static class WCFConstant
    {
        /// <summary>
        /// 画面编辑状态
        /// </summary>
        public enum FormMode
        {
            /// <summary>
            /// Numbering starts at 1, so an unset FormMode (0) matches no member.
            /// </summary>
            Add = 1,
            Edit = 2,
            /// <summary>
            /// 逐餐扣除
            /// </summary>
            Dock = 3
        }
    }
}
