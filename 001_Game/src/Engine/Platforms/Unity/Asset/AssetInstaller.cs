/*
 * Holds one settable, globally shared IAssetInstaller through a static property.
 */
using Engine.Common;

namespace Engine.Platforms.Unity.Asset
{
    public class AssetInstaller
    {
        public AssetInstaller()
        {
        }

        public static IAssetInstaller instance { get; set; }
    }
}
