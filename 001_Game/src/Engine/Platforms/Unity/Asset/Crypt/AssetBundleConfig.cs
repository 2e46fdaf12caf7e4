// The game's own bundle cipher settings.
namespace Engine.Platforms.Unity.Asset.Crypt
{
    public static class AssetBundleConfig
    {
        /// <summary>
        /// IV of the GK cipher (16 bytes).
        /// </summary>
        public static readonly byte[] GK_IV = System.Text.Encoding.ASCII.GetBytes("REPLACE_ME_16_IV");
    }
}
