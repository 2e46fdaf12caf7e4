/*
 * Result codes for stream handling, all taken from LF constants. They cover general, allocation
 * and crypto failures, header and checksum errors, and buffer, length and version errors.
 */
namespace Selsavio
{
	[System.Flags]
	public enum LHB_RESULT : uint
	{
		OK = (uint)LF.LHB_OK,
		FAILED = (uint)LF.LHB_FAILED,
		ALLOC_FAILED = (uint)LF.LHB_ALLOC_FAILED,
		CRYPTO_FAILED = (uint)LF.LHB_CRYPTO_FAILED,
		INVALID_STREAM_HEADER = (uint)LF.LHB_INVALID_STREAM_HEADER,
		CHECKSUM_INCORRECT = (uint)LF.LHB_CHECKSUM_INCORRECT,
		INVALID_BUFFER_SIZE = (uint)LF.LHB_INVALID_BUFFER_SIZE,
		INVALID_STREAM_LENGTH = (uint)LF.LHB_INVALID_STREAM_LENGTH,
		INVALID_VERSION = (uint)LF.LHB_INVALID_VERSION,
		HEADER_CHECKSUM_INCORRECT = (uint)LF.LHB_HEADER_CHECKSUM_INCORRECT
	}
}
