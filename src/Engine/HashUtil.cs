/*
 * Computes lowercase hex MD5 digests of text encoded as UTF-8; the char array overload hashes the
 * string built from it.
 */
using System.Security.Cryptography;
using System.Text;

namespace Engine
{
    public static class HashUtil
    {
        public static string md5HexDigest(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder(hash.Length * 2);

            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes 32
                // characters, e.g. byte 10 becomes "0a".
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static string md5HexDigest(char[] chars)
        {
            return md5HexDigest(new string(chars));
        }
    }
}
