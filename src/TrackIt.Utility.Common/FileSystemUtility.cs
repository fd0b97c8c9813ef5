// PLACEHOLDER: to be replaced by the real implementation (issue 3).
using System;
using System.IO;
namespace TrackIt.Utility.Common
{
    public static class FileSystemUtility
    {
        public static bool CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool overwrite) { throw new NotImplementedException(); }
        public static bool CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool overwrite, string searchPattern, string excludePattern) { throw new NotImplementedException(); }
        public static void CleanDirectory(DirectoryInfo directory) { throw new NotImplementedException(); }
        public static void DeleteDirectory(DirectoryInfo directory) { throw new NotImplementedException(); }
        public static void DeleteFile(FileInfo file) { throw new NotImplementedException(); }
        public static bool TryDeleteFile(FileInfo file) { throw new NotImplementedException(); }
        public static bool IsEmpty(DirectoryInfo directory) { throw new NotImplementedException(); }
        public static bool DoesDirectoryContainPath(DirectoryInfo container, DirectoryInfo path) { throw new NotImplementedException(); }
        public static string CreateRelativePath(DirectoryInfo root, FileSystemInfo target) { throw new NotImplementedException(); }
        public static void CopyFolderSecurity(DirectoryInfo source, DirectoryInfo destination) { throw new NotImplementedException(); }
    }
}
