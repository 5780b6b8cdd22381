using System.Collections.Generic;
using System.IO;

public static class PathUtils
{
    /// <summary>
    /// Full paths of the files directly in the folder, in name order; empty when the folder is missing.
    /// </summary>
    public static List<string> GetDirectoryFilePath(string path)
    {
        List<string> files = new List<string>();
        if (Directory.Exists(path))
        {
            files.AddRange(Directory.GetFiles(path));
            files.Sort(System.StringComparer.Ordinal);
        }
        return files;
    }
}
