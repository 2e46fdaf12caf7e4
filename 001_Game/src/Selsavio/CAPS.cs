/*
 * Capability flags: the high bits select crypto modes and the low bits mark internal state.
 */
namespace Selsavio
{
	[System.Flags]
	public enum CAPS : uint
	{
		TAKESHI_ENC = 0x80000000,
		TAKESHI_DEC = 0x40000000,
		IGARASHI = 0x20000000,

		// 内部的なフラグ
		CAPS_COPY = 0x00000001,
		REFERENCE = 0x00000002,
		HAVE_IV = 0x00000004
	}
}
