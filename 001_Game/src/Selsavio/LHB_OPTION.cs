/*
 * Stream options; DEFAULT is VALIDATE_CHECKSUM, bit 0x00000001.
 */
namespace Selsavio
{
	[System.Flags]
	public enum LHB_OPTION : uint
	{
		NONE = 0x00000000,
		VALIDATE_CHECKSUM = 0x00000001,
		DEFAULT = VALIDATE_CHECKSUM
	}
}
