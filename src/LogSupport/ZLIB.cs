/*
 * Packs log text into zlib bytes and unpacks zlib bytes back to a UTF-8 string. compressStrings
 * writes the strings with no separator between them, so any line breaks must already be inside the
 * strings.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LogSupport
{
    public static class ZLIB
    {
        /// <summary>
        /// zlib stream of the first count strings joined together (UTF-8)
        /// </summary>
        public static byte[] compressStrings(string[] lines, int count)
        {
            using (var output = new MemoryStream())
            {
                // Disposing the zlib stream before ToArray flushes the last compressed data.
                // Reading output earlier would give a cut-off stream.
                using (var zlib = new ZLibStream(output, CompressionMode.Compress))
                {
                    // count must not exceed lines.Length, or the index throws
                    // IndexOutOfRangeException.
                    for (int i = 0; i < count; i++)
                    {
                        byte[] data = Encoding.UTF8.GetBytes(lines[i]);
                        zlib.Write(data, 0, data.Length);
                    }
                }

                return output.ToArray();
            }
        }

        public static string decompressString(byte[] data)
        {
            using (var zlib = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(zlib, Encoding.UTF8))
            {
                // Reads the whole decompressed stream as one UTF-8 string.
                return reader.ReadToEnd();
            }
        }
    }
}
