/*
 * Encrypts and decrypts strings with AES, using a 256-bit key derived by PBKDF2 from the fixed
 * passphrase and salt below. Both methods derive the key again on every call with the same inputs,
 * so they always arrive at the same key. EncryptString returns Base64 of a random 16-byte IV
 * followed by the ciphertext, and DecryptString expects exactly that layout.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuabeRix.Modules.UserProfile.Persistence
{
    public class EncryptionUtility
    {
        /// <summary>
        /// The salt, iteration count and key size must stay identical for both methods, or
        /// DecryptString derives a different key and cannot read earlier output.
        /// </summary>
        private static readonly byte[] _salt = Encoding.UTF8.GetBytes("my_salt_string");
        private static readonly int _iterations = 1000; // Adjust for desired security level
        private static readonly int _keySize = 256; // Size of the key in bits
        private static readonly string _passphrase = "my_passphrase_string"; // The passphrase used for encryption/decryption

        /// <summary>
        /// Null input throws from Encoding.GetBytes. With the default CBC mode and PKCS7 padding, a
        /// 5-byte string pads to one 16-byte block, giving 16 IV bytes plus 16 ciphertext bytes,
        /// which is 32 bytes or 44 Base64 characters.
        /// </summary>
        public static string EncryptString(string plainText)
        {
            byte[] encrypted;
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

            using (var rfc = new Rfc2898DeriveBytes(_passphrase, _salt, _iterations))
            {
                using (var aes = new AesManaged())
                {
                    aes.KeySize = _keySize;
                    // 256 / 8 = 32 bytes of PBKDF2 output become the AES key.
                    aes.Key = rfc.GetBytes(_keySize / 8);
                    // AesManaged creates a random IV; 16 bytes is the length DecryptString strips
                    // from the front.
                    aes.IV = aes.IV.Take(16).ToArray();
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // The IV is written in clear before the ciphertext so decryption can
                            // recover it.
                            ms.Write(aes.IV, 0, aes.IV.Length);
                            using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                            {
                                cs.Write(plainBytes, 0, plainBytes.Length);
                            }
                            encrypted = ms.ToArray();
                        }
                    }
                }
            }

            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Input that is not valid Base64 throws FormatException. Input shorter than 16 bytes
        /// leaves a negative count at the Write call and throws.
        /// </summary>
        public static string DecryptString(string encryptedText)
        {
            byte[] decrypted;
            byte[] encryptedBytes = Convert.FromBase64String(encryptedText);

            using (var rfc = new Rfc2898DeriveBytes(_passphrase, _salt, _iterations))
            {
                using (var aes = new AesManaged())
                {
                    aes.KeySize = _keySize;
                    aes.Key = rfc.GetBytes(_keySize / 8);
                    // The first 16 bytes are the IV that EncryptString prepended.
                    aes.IV = encryptedBytes.Take(16).ToArray();
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                            {
                                // Only the bytes after the IV are decrypted. A wrong key or
                                // damaged data typically fails the padding check when the stream
                                // closes.
                                cs.Write(encryptedBytes, 16, encryptedBytes.Length - 16);
                            }
                            decrypted = ms.ToArray();
                        }
                    }
                }
            }

            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
