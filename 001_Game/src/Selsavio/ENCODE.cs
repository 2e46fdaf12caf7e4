/*
 * Encoding modes. Three plain modes each have a CBC variant, while CYTATRO has no CBC form. Every
 * value, INVALID included, is taken from an LF constant.
 */
namespace Selsavio
{
	[System.Flags]
	public enum ENCODE : uint
	{
		TAKESHI = (uint)LF.GK_CRYPTO_ENCODE_TAKESHI,
		TAKESHI_CBC = (uint)LF.GK_CRYPTO_ENCODE_TAKESHI_CBC,

		IGARASHI = (uint)LF.GK_CRYPTO_ENCODE_IGARASHI,
		IGARASHI_CBC = (uint)LF.GK_CRYPTO_ENCODE_IGARASHI_CBC,

		TAKEDA = (uint)LF.GK_CRYPTO_ENCODE_TAKEDA,
		TAKEDA_CBC = (uint)LF.GK_CRYPTO_ENCODE_TAKEDA_CBC,

		CYTATRO = (uint)LF.GK_CRYPTO_ENCODE_CYTATRO,

		
		INVALID = (uint)LF.GK_CRYPTO_ENCODE_3D
	}
}
