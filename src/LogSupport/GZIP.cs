/*
 * Compresses a string to gzip bytes, starting from its UTF-8 encoding.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LogSupport
{
    public static class GZIP
    {
        public static byte[] compressString(string text)
        {
            using (var output = new MemoryStream())
            {
                // The gzip stream must be disposed before ToArray so its last block and trailer
                // reach output.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    gzip.Write(data, 0, data.Length);
                }

                return output.ToArray();
            }
        }
    }
}
