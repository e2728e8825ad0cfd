// Status codes and enumerations shared by the service modules.
namespace Brisalin.LANLEVO.PRD.Basics.BaseResources.Constant
{
    /// <summary>
    /// 服务结果状态（默认值不是任何状态）
    /// </summary>
    public enum ServiceResultStatus
    {
        Succees = 1,
        参数信息不完整 = 2,
        RecordExists = 3
    }

    /// <summary>
    /// 操作结果
    /// </summary>
    public enum OperateStatus
    {
        Fail = 0,
        /// <summary>
        /// The negative codes share OperateStatus with affected-row counts, so they must stay below
        /// zero to remain distinguishable.
        /// </summary>
        OPTimeStampNotMatch = -2,
        StaffCurrentJobExists = -7
    }

    /// <summary>
    /// 系统日期类型
    /// </summary>
    public enum SystemDateType
    {
        CurrentDay
    }

    /// <summary>
    /// 出勤状态
    /// </summary>
    public enum AttendanceStatus
    {
        FullDay = 0,
        HalfADay = 1,
        Absence = 2
    }

    /// <summary>
    /// 缺勤原因
    /// </summary>
    public enum AbsenceReason
    {
        Rest = 0,
        Sick = 1,
        Matters = 2,
        Absenteeism = 3,
        Other = 4
    }

    /// <summary>
    /// 结算标识
    /// </summary>
    public enum SettlementFlag
    {
        NoEntry = 0,
        /// <summary>
        /// The voiding check compares the stored flag with this value's integer text, so the number
        /// written to the table must match this member.
        /// </summary>
        Settled = 1
    }
}
