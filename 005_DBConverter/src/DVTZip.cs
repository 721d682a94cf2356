/*
 * Gzip-compresses and decompresses data with GZipStream, either file to file or between a stream
 * and a byte array. The file methods open the source, create the target and copy through the
 * GZipStream. The in-memory pair is symmetric: a byte array made by Compress(Stream) can be read
 * back through Decompress(byte[]).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;

namespace DBConverter
{
    public static class DVTZip
    {
        /// <summary>
        /// Hidden source files are skipped: no output is created and nothing is reported. An
        /// existing file at path is overwritten.
        /// </summary>
        public static void Compress(FileInfo fi,string path)
        {
            using (FileStream originalFileStream = fi.OpenRead())
            {
                if ((File.GetAttributes(fi.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    using (FileStream compressedFileStream = File.Create(path))
                    {
                        using (GZipStream compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                        {
                            originalFileStream.CopyTo(compressionStream);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The output is named after the source file, so decompressing data.gz into folder out
        /// writes out/data.gz and keeps the .gz extension.
        /// </summary>
        public static void Decompress(FileInfo fi, string outputPath)
        {
            using (FileStream originalFileStream = fi.OpenRead())
            {
                using (FileStream decompressedFileStream = File.Create(Path.Combine(outputPath, fi.Name)))
                {
                    using (GZipStream decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                    {
                        decompressionStream.CopyTo(decompressedFileStream);
                        decompressedFileStream.Close();
                        decompressedFileStream.Dispose();
                    }
                }
            }
        }

        public static byte[] Compress(Stream input)
        {
            using (var compressStream = new MemoryStream())
            using (var compressor = new GZipStream(compressStream, CompressionMode.Compress))
            {
                input.CopyTo(compressor);
                // Closing the compressor writes the gzip footer into the memory stream before
                // ToArray reads it.
                compressor.Close();
                return compressStream.ToArray();
            }
        }

        public static Stream Decompress(byte[] data)
        {
            // The returned stream is not disposed here and the caller owns it; its position is
            // rewound to 0 so reading starts at the first byte.
            MemoryStream decompressed = new MemoryStream();
            using (var compressStream = new MemoryStream(data))
            using (var decompressor = new GZipStream(compressStream, CompressionMode.Decompress))
            {
                decompressor.CopyTo(decompressed);
                decompressor.Close();
                decompressed.Position = 0;
                return decompressed;
            }

        }
    }
}
