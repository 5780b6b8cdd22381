/*
 * Compresses and restores whole byte arrays in memory by wrapping GZip streams around memory
 * streams.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// GZip compression of byte arrays.
/// </summary>
public static class ZipUtils
{
    public static byte[] CompressBytes(byte[] bytes)
    {
        using (MemoryStream output = new MemoryStream())
        {
            // The GZip stream is disposed before ToArray because disposing writes the final block
            // and footer; reading the output earlier would give a cut-off archive.
            using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
            {
                zip.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }
    }

    public static byte[] DecompressBytes(byte[] bytes)
    {
        using (GZipStream zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            // Reads the decompressed data to the end of the stream.
            zip.CopyTo(output);
            return output.ToArray();
        }
    }
}
