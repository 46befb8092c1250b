/*
 * Turns a string into AES-CBC ciphertext written as dashed hex, such as "0A-1B", and back again.
 * The key and IV are hashed once from one fixed string, so the same text always gives the same
 * output.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
    /// <summary>
    /// Hides the stored gold and money: AES (Rijndael) with the game's fixed key, written as dashed hex.
    /// </summary>
    public static class SecureData
    {
        /// <summary>
        /// SHA-256 gives 32 bytes, an AES-256 key. MD5 gives the 16 bytes a CBC IV needs.
        /// </summary>
        private static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("Kitchen.SecureData"));
        private static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("Kitchen.SecureData"));

        public static string EncryptRijndael(string text)
        {
            using (Aes aes = create())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return BitConverter.ToString(aes.EncryptCbc(data, IV));
            }
        }

        public static string DecryptRijndael(string cipher)
        {
            using (Aes aes = create())
            {
                // The dashes from BitConverter are removed before hex parsing. DecryptCbc throws
                // when the padding does not check out, as for text EncryptRijndael did not
                // produce.
                byte[] data = Convert.FromHexString(cipher.Replace("-", ""));
                return Encoding.UTF8.GetString(aes.DecryptCbc(data, IV));
            }
        }

        private static Aes create()
        {
            Aes aes = Aes.Create();
            aes.Key = KEY;
            return aes;
        }
    }
}
