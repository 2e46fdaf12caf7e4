// Stands in for the Selsavio ODF container: AES-GCM under the key object's derived key, a random nonce carried in the output.
using System;
using System.Buffers.Binary;
using System.Security.Cryptography;

namespace Selsavio
{
    public class ODF
    {
        public class Result
        {
            public readonly ODF_RESULT Code;
            public readonly byte[] Data;

            internal Result(ODF_RESULT code, byte[] data = null)
            {
                Code = code;
                Data = data;
            }
        }

        // magic "ODF" and version 1, encoding (uint, little endian), nonce, tag, cipher text
        private const uint Magic = 0x01464F44;
        private const int NonceSize = 12, TagSize = 16, HeaderSize = 8 + NonceSize + TagSize;
        private readonly CryptoKey key;

        public ODF(CryptoKey key)
        {
            this.key = key;
        }

        public Result Encode(byte[] data, ENCODE encode)
        {
            if (data == null)
            {
                return new Result(ODF_RESULT.ENCODE_FAILED);
            }
            if (!key.Supports(encode))
            {
                return new Result(ODF_RESULT.INVALID_ENCODING);
            }
            var output = new byte[HeaderSize + data.Length];
            BinaryPrimitives.WriteUInt32LittleEndian(output, Magic);
            BinaryPrimitives.WriteUInt32LittleEndian(output.AsSpan(4), (uint)encode);
            RandomNumberGenerator.Fill(output.AsSpan(8, NonceSize));
            using (var aes = new AesGcm(key.Derive(), TagSize))
            {
                aes.Encrypt(output.AsSpan(8, NonceSize), data, output.AsSpan(HeaderSize), output.AsSpan(8 + NonceSize, TagSize), output.AsSpan(0, 8));
            }
            return new Result(ODF_RESULT.OK, output);
        }

        public Result Decode(byte[] data)
        {
            if (data == null || data.Length < HeaderSize)
            {
                return new Result(ODF_RESULT.INVALID_HEADER_LENGTH);
            }
            if (BinaryPrimitives.ReadUInt32LittleEndian(data) != Magic)
            {
                return new Result(ODF_RESULT.INVALID_MAGIC);
            }
            if (!key.Supports((ENCODE)BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(4))))
            {
                return new Result(ODF_RESULT.INVALID_ENCODING);
            }
            var output = new byte[data.Length - HeaderSize];
            try
            {
                using (var aes = new AesGcm(key.Derive(), TagSize))
                {
                    aes.Decrypt(data.AsSpan(8, NonceSize), data.AsSpan(HeaderSize), data.AsSpan(8 + NonceSize, TagSize), output, data.AsSpan(0, 8));
                }
            }
            catch (CryptographicException)
            {
                return new Result(ODF_RESULT.CHECKSUM_INCORRECT);
            }
            return new Result(ODF_RESULT.OK, output);
        }
    }
}
