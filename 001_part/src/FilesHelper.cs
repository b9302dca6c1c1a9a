using System.IO;

/// <summary>
/// Folder helpers for the local cache.
/// </summary>
public static class FilesHelper
{
    public static bool DirectoryIsExists(string path)
    {
        return Directory.Exists(path);
    }

    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Deletes the files in path, and its subfolders too when IsDeleteSubDir; path itself stays.
    /// Read-only files are deleted as well.
    /// </summary>
    public static void DeleteDirectoryFiles(string path, bool IsDeleteSubDir)
    {
        DirectoryInfo dir = new DirectoryInfo(path);
        if (!dir.Exists)
        {
            return;
        }
        foreach (FileInfo file in dir.GetFiles())
        {
            file.Attributes = FileAttributes.Normal;
            file.Delete();
        }
        if (IsDeleteSubDir)
        {
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                DeleteDirectoryFiles(sub.FullName, true);
                sub.Delete();
            }
        }
    }
}
