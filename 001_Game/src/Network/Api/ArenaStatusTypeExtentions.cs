/*
 * Maps each arena status value to a Japanese display label for the UI; any value outside the four
 * cases yields an empty string.
 */
namespace Network.Api
{
public static class ArenaStatusTypeExtentions
{
    public static string GetLabel(this ArenaStatusType arenaStatusType)
    {
        switch(arenaStatusType)
        {
            case ArenaStatusType.NONE: return "閉会中";
            case ArenaStatusType.OPENED: return "準備期間中";
            case ArenaStatusType.STARTED: return "開催中";
            case ArenaStatusType.ENDED: return "集計中";
            default: return string.Empty;
        }
    }
}
}
