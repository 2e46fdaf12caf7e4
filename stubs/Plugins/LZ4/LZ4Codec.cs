// Stands in for lz4net's LZ4.LZ4Codec: raw block decoding, handed on to K4os.Compression.LZ4.
using System;

namespace LZ4
{
    public static class LZ4Codec
    {
        public static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            var length = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
            if (length < 0 || (knownOutputLength && length != outputLength))
            {
                throw new ArgumentException("LZ4 block is corrupted, or invalid length has been given.");
            }
            return length;
        }
    }
}
