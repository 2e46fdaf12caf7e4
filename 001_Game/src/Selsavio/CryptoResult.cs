/*
 * Results of crypto calls. OK is zero and every other value is taken from an LF constant, so the
 * actual numbers are defined there.
 */
namespace Selsavio
{
	[System.Flags]
	public enum CryptoResult : uint
	{
		OK = 0,
		FAILED = (uint)LF.GK_CRYPTO_FAILED,
		ALLOC_FAILED = (uint)LF.GK_CRYPTO_ALLOC_FAILED,
		INVALID_KEY = (uint)LF.GK_CRYPTO_INVALID_KEY,
		INVALID_KEY_LENGTH = (uint)LF.GK_CRYPTO_INVALID_KEY_LENGTH,
		INVALID_DATA_LENGTH = (uint)LF.GK_CRYPTO_INVALID_DATA_LENGTH,
		INVALID_ENCODE = (uint)LF.GK_CRYPTO_INVALID_ENCODE,
		INVALID_IV = (uint)LF.GK_CRYPTO_INVALID_IV,
		IV_NOT_SET = (uint)LF.GK_CRYPTO_IV_NOT_SET
	}
}
