/// <summary>
/// Five item kinds numbered 0 to 4; MaxCount, value 5, follows them.
/// </summary>
public enum Enum_ItemType
{
    GoodFeelingPointTicket = 0,
    SuccessRateUpTicket,
    ReduceTimeTicket,
    SoulPoint,
    GuardianPoint,
    MaxCount,
}
