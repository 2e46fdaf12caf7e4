// Stands in for the SmartBeat crash-report SDK: keeps the user id it is given, reports nothing.
namespace SmartBeat
{
    public static class SmartBeat
    {
        public static string userId { get; private set; }
        public static void setUserId(string userId) { SmartBeat.userId = userId; }
    }
}
