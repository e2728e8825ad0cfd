// Constants shared by the WCF services and their clients.
namespace Brisalin.LANLEVO.PRD.WCF.DataModels
{
    public static class WCFConstant
    {
        /// <summary>
        /// 画面编辑状态（同一状态有多个名称）
        /// </summary>
        public enum FormMode
        {
            Add = 1,
            Insert = Add,
            AddMode = Add,
            New = Add,
            Edit = 2,
            Update = Edit,
            EditMode = Edit,
            /// <summary>
            /// 逐餐扣除
            /// </summary>
            Dock = 3
        }
    }
}
