/*
 * Encrypts a text to base 64 for storage and decrypts it again. Both methods build the cipher
 * through Create, which turns the key text and the IV text into AES key material with SHA-256, so
 * decrypting needs the same two texts that were used to encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenvatec.TapWatch.Databases.DataEntities
{
    /// <summary>
    /// Encrypts a text stored in the cache database (AES, the key and IV derived from the given
    /// key and IV texts) to base 64, and back.
    /// </summary>
    public static class EncryptionKeyIv
    {
        public static string EncryptString(string plainText, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                // Aes defaults to CBC with PKCS7 padding: 5 UTF-8 bytes pad to one 16-byte block,
                // which gives 24 base-64 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptString(string cipherText, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes Create(string key, string iv)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create()) {
                // A null text counts as empty. The 32-byte hash gives a 256-bit key.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
                byte[] ivHash = sha.ComputeHash(Encoding.UTF8.GetBytes(iv ?? string.Empty));
                // The IV keeps the first 16 of the 32 hash bytes, one AES block.
                Array.Resize(ref ivHash, 16);
                aes.IV = ivHash;
            }
            return aes;
        }
    }
}
