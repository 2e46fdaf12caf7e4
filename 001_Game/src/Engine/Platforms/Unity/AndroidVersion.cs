// The game's own app version query; there is no Android package here, so the version code is 0.
namespace Engine.Platforms.Unity
{
    public static class AndroidVersion
    {
        public static int GetVersionCode()
        {
            return 0;
        }
    }
}
