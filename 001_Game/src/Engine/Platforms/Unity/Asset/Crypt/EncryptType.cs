/*
 * Lists the encryption modes an asset can use: None or GK.
 */
namespace Engine.Platforms.Unity.Asset.Crypt
{
    public enum EncryptType
    {
        None = 0,		// 暗号化しない
        GK = 1,			// 独自暗号
    }
}
