using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// File and folder helpers: recursive copy and delete, relative paths and folder security.
    /// </summary>
    public static class FileSystemUtility
    {
        /// <summary>
        /// Copies every file and subfolder of source into destination. Returns false, copying
        /// nothing, when source does not exist.
        /// </summary>
        public static bool CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool overwrite)
        {
            return CopyDirectory(source, destination, overwrite, "*", null);
        }

        /// <summary>
        /// Copies the files matching searchPattern, but not those matching excludePattern (when
        /// given), from source and all its subfolders into the same places under destination.
        /// Returns false, copying nothing, when source does not exist.
        /// </summary>
        public static bool CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool overwrite, string searchPattern, string excludePattern)
        {
            if (!Directory.Exists(source.FullName))
            {
                Log.Info("Nothing copied, the folder does not exist: {0}", source.FullName);
                return false;
            }

            destination.Create();
            string[] excludedFiles = excludePattern == null ? new string[0] : Directory.GetFiles(source.FullName, excludePattern);

            foreach (FileInfo file in source.GetFiles(searchPattern).Where(file => !excludedFiles.Contains(file.FullName)))
            {
                file.CopyTo(Path.Combine(destination.FullName, file.Name), overwrite);
            }

            foreach (DirectoryInfo childDirectory in source.GetDirectories())
            {
                CopyDirectory(childDirectory, new DirectoryInfo(Path.Combine(destination.FullName, childDirectory.Name)), overwrite, searchPattern, excludePattern);
            }

            return true;
        }

        /// <summary>
        /// Deletes everything inside the folder and keeps the folder.
        /// </summary>
        public static void CleanDirectory(DirectoryInfo directory)
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                DeleteFile(file);
            }

            foreach (DirectoryInfo childDirectory in directory.GetDirectories())
            {
                DeleteDirectory(childDirectory);
            }
        }

        /// <summary>
        /// Deletes the folder and everything inside it, read-only files included.
        /// </summary>
        public static void DeleteDirectory(DirectoryInfo directory)
        {
            CleanDirectory(directory);
            directory.Delete();
        }

        /// <summary>
        /// Deletes the file, even when it is read-only.
        /// </summary>
        public static void DeleteFile(FileInfo file)
        {
            file.Attributes = FileAttributes.Normal;
            file.Delete();
        }

        /// <summary>
        /// Deletes the file if it exists. True when a file was deleted; never throws.
        /// </summary>
        public static bool TryDeleteFile(FileInfo file)
        {
            try
            {
                if (!File.Exists(file.FullName))
                {
                    return false;
                }

                DeleteFile(file);
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Could not delete file: {0}", file.FullName);
                return false;
            }
        }

        /// <summary>
        /// True when no file lies anywhere below the folder.
        /// </summary>
        public static bool IsEmpty(DirectoryInfo directory)
        {
            return directory.GetFiles("*", SearchOption.AllDirectories).Length == 0;
        }

        /// <summary>
        /// True when path is the container itself or lies below it.
        /// </summary>
        public static bool DoesDirectoryContainPath(DirectoryInfo container, DirectoryInfo path)
        {
            return (GetPath(path) + "\\").StartsWith(GetPath(container) + "\\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The path of target below root, backslash-separated, as the manifest stores it (for
        /// example "bin\Old.dll").
        /// </summary>
        public static string CreateRelativePath(DirectoryInfo root, FileSystemInfo target)
        {
            return GetPath(target).Substring(GetPath(root).Length + 1);
        }

        /// <summary>
        /// Gives destination the access rules of source. Where folders carry no such rules
        /// (Mono), this is logged and nothing is copied.
        /// </summary>
        public static void CopyFolderSecurity(DirectoryInfo source, DirectoryInfo destination)
        {
            try
            {
                DirectorySecurity security = new DirectorySecurity();
                security.SetSecurityDescriptorBinaryForm(source.GetAccessControl().GetSecurityDescriptorBinaryForm(), AccessControlSections.Access);
                destination.SetAccessControl(security);
            }
            catch (PlatformNotSupportedException e)
            {
                Log.Warn(e, "Folder security not copied from {0} to {1}", source.FullName, destination.FullName);
            }
        }

        /// <summary>
        /// The full path with backslash separators and no trailing separator.
        /// </summary>
        private static string GetPath(FileSystemInfo info)
        {
            return info.FullName.Replace('/', '\\').TrimEnd('\\');
        }
    }
}
