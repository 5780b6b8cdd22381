/*
 * Reads a whole file from disk into one byte array.
 */
using System.IO;

public static class FileUtils
{
    public static byte[] LoadByteFileByPath(string path)
    {
        return File.ReadAllBytes(path);
    }
}
