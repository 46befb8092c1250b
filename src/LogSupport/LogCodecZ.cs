/*
 * Compressed codec that stores a log as a run of length-prefixed blocks. Each flush turns the
 * cached lines into one block, a 4-byte length followed by the compressed text, and appends it to
 * the file. getContent walks the blocks in order, decompresses each one and joins the text, so a
 * file written over many flushes reads back as one string.
 */
using System;
using System.IO;

namespace LogSupport
{
    public class LogCodecZ : LogCodecFile
    {
        public override void flush(string file)
        {
            // When the cache is empty the file is still opened for append, which creates it if
            // absent, but nothing is written.
            var stream = new FileStream(file, FileMode.Append, FileAccess.Write);
            using (var bw = new BinaryWriter(stream))
            {
                if (_cacheUsed > 0)
                {
                    // Line endings are added in place so the decompressed blocks, joined back to
                    // back, keep their line breaks; the count is reset right after.
                    addLineEndings(_cache, _cacheUsed);
                    var data = ZLIB.compressStrings(_cache, _cacheUsed);
                    bw.Write(data.Length);
                    bw.Write(data);
                    _cacheUsed = 0;
                }
            }
        }

        private void addLineEndings(string[] text, int length)
        {
            for(var i=0; i< length; i++)
            {
                text[i] = text[i] + Environment.NewLine;
            }
        }

        public override string getContent(string file)
        {
            if(!File.Exists(file))
            {
                return "";
            }
            var sb = new System.Text.StringBuilder(8192);

            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    var length = (int)fs.Length;
                    while (length > 0)
                    {
                        var chunkLength = br.ReadInt32();
                        byte[] decompressedData = br.ReadBytes(chunkLength);
                        sb.Append(ZLIB.decompressString(decompressedData));
                        // Each block costs its length plus 4 bytes for the Int32 prefix: blocks of
                        // 100 and 50 bytes make a 158-byte file, and the loop goes 158 to 54 to 0.
                        length -= (chunkLength + 4); // +4 is size of int (chunkLength encoding stringLength)
                    }
                }
            }
            return sb.ToString();
        }
    }
}
