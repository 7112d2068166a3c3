/*
 * Turns a UTF-8 string into Base64 DES ciphertext and back, using the same two fixed values in
 * both directions. Decrypt therefore only accepts text produced by Encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Utility
{
    public static class SimpleEncryption
    {
        /// <summary>
        /// Each constant is 8 ASCII characters, which UTF-8 encodes as the 8 bytes that DES takes
        /// for its key and its IV.
        /// </summary>
        private const string KEY_PUBLIC = "PUBKEY00";

        private const string KEY_PRIVATE = "PRIVKEY0";

        public static string Encrypt(string textToEncrypt)
        {
            try
            {
                var privateKey = new byte[0];
                privateKey = Encoding.UTF8.GetBytes(KEY_PRIVATE);

                var publicKey = new byte[0];
                publicKey = Encoding.UTF8.GetBytes(KEY_PUBLIC);


                var inputByteArray = Encoding.UTF8.GetBytes(textToEncrypt);

                using (var des = new DESCryptoServiceProvider())
                {
                    var ms = new MemoryStream();

                    // KEY_PUBLIC becomes the DES key and KEY_PRIVATE the IV, and Decrypt uses the
                    // same order. Swapping them in only one method breaks round trips.
                    var cs = new CryptoStream(ms, des.CreateEncryptor(publicKey, privateKey), CryptoStreamMode.Write);

                    cs.Write(inputByteArray, 0, inputByteArray.Length);

                    // Writes the final padded block, which the stream would otherwise lack. Output
                    // is a multiple of 8 bytes, so 5 input bytes give 8 bytes and 12 Base64
                    // characters.
                    cs.FlushFinalBlock();

                    return Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that keeps the original message and inner
                // exception.
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        public static string Decrypt(string textToDecrypt)
        {
            try
            {
                var privateKey = new byte[0];
                privateKey = Encoding.UTF8.GetBytes(KEY_PRIVATE);

                var publicKey = new byte[0];
                publicKey = Encoding.UTF8.GetBytes(KEY_PUBLIC);

                MemoryStream memoryStream = null;

                var inputByteArray = new byte[textToDecrypt.Replace(" ", "+").Length];
                // Turns spaces back into '+' before Base64 decoding, restoring text in which '+'
                // arrived as a space.
                inputByteArray = Convert.FromBase64String(textToDecrypt.Replace(" ", "+"));

                using (var des = new DESCryptoServiceProvider())
                {
                    memoryStream = new MemoryStream();

                    var cs = new CryptoStream(memoryStream, des.CreateDecryptor(publicKey, privateKey), CryptoStreamMode.Write);

                    cs.Write(inputByteArray, 0, inputByteArray.Length);

                    cs.FlushFinalBlock();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
    }
}
