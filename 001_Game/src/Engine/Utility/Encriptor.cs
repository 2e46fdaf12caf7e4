// The game's own string cipher: AES with a key derived from the pass phrase, Base64 text out.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Engine.Utility
{
    public class Encriptor
    {
        private static Aes Create(string pass)
        {
            var aes = Aes.Create();
            using (var sha = SHA256.Create())
            {
                // The key is the SHA-256 of the UTF-8 pass phrase (32 bytes, AES-256). The IV is
                // the first 16 bytes of the hash of that hash, so the same pass and text always
                // give the same output.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(pass));
                aes.Key = hash;
                aes.IV = sha.ComputeHash(hash).AsSpan(0, 16).ToArray();
            }
            return aes;
        }

        public string Encrypt(string text, string pass)
        {
            using (var aes = Create(pass))
            {
                var data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public string Decrypt(string text, string pass)
        {
            using (var aes = Create(pass))
            {
                // The text must be Base64 from Encrypt with the same pass phrase.
                var data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
