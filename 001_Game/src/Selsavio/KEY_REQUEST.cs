/*
 * Key request bits. ALL combines the four highest bits into 0xF0000000, so the CYTATRO bit
 * 0x08000000 is not part of it.
 */
namespace Selsavio
{
	[System.Flags]
	public enum KEY_REQUEST : uint
	{
		TAKESHI_ENC = 0x80000000,
		TAKESHI_DEC = 0x40000000,
		TAKESHI = TAKESHI_ENC | TAKESHI_DEC,
		IGARASHI = 0x20000000,
		TAKEDA = 0x10000000,
		CYTATRO = 0x08000000,

		ALL = TAKESHI_ENC | TAKESHI_DEC | IGARASHI | TAKEDA
	}
}
