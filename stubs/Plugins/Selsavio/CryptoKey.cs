// Stands in for the Selsavio key objects: key bytes, the ciphers they were requested for, and an optional IV.
using System;
using System.Security.Cryptography;

namespace Selsavio
{
    public abstract class CryptoKey
    {
        private const uint CBC = 0x80000000;
        private readonly byte[] key;
        private readonly bool usable;
        private readonly ENCODE encode;

        protected CryptoKey(byte[] key, KEY_REQUEST request, KEY_REQUEST required, ENCODE encode)
        {
            this.key = (byte[])key.Clone();
            usable = key.Length > 0 && (request & required) != 0;
            this.encode = encode;
        }

        public byte[] IV { get; set; }

        internal bool Supports(ENCODE value)
        {
            return usable && ((uint)value & ~CBC) == (uint)encode && (((uint)value & CBC) == 0 || IV != null);
        }

        // The AES key: a hash of the key bytes and the IV, if one is set.
        internal byte[] Derive()
        {
            var material = new byte[key.Length + (IV == null ? 0 : IV.Length)];
            key.CopyTo(material, 0);
            if (IV != null) IV.CopyTo(material, key.Length);
            return SHA256.HashData(material);
        }
    }
}
