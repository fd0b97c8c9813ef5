using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.BackupRestores
{
    /// <summary>
    /// Provides backup and restore functionality for a data directory.
    /// </summary>
    public class DataDirectoryBackupRestore
    {
        /// <summary>
        /// Gets the default search pattern for DataDirectoryBackupRestore instances.
        /// </summary>
        public const string DefaultFilePattern = "*";


        private DirectoryInfo _deployDirectory;
        /// <summary>
        /// Gets a DirectoryInfo object that points to the directory containing
        /// the current deploy files.
        /// </summary>
        public DirectoryInfo DeployDirectory
        {
            get
            {
                return this._deployDirectory;
            }
        }

        private DirectoryInfo _systemRoot;
        /// <summary>
        /// Gets a DirectoryInfo object that points to the system root directory.
        /// </summary>
        public DirectoryInfo SystemRoot
        {
            get
            {
                return this._systemRoot;
            }
        }

        private DirectoryInfo _backupDirectory;
        /// <summary>
        /// Gets a DirectoryInfo object that points to the directory containing
        /// the backup files.
        /// </summary>
        public DirectoryInfo BackupDirectory
        {
            get
            {
                return this._backupDirectory;
            }
        }

        private string _filePattern = DefaultFilePattern;
        /// <summary>
        /// Gets a String object that contains the search criteria of the files to be backed up / restored.
        /// </summary>
        public string FilePattern
        {
            get
            {
                return this._filePattern;
            }
        }

        /// <summary>
        /// Initializes a new instance of the DataDirectoryBackupRestore class.
        /// </summary>
        /// <param name="deployDirectory">DirectoryInfo object that points to
        /// the directory containing the current deploy files.</param>
        /// <param name="backupDirectory">DirectoryInfo object that points to
        /// the directory containing the backup files.</param>
        /// <param name="systemRoot">DirectoryInfo object that points to the
        /// system root directory.</param>
        public DataDirectoryBackupRestore(DirectoryInfo deployDirectory, DirectoryInfo backupDirectory, DirectoryInfo systemRoot)
        {
            _deployDirectory = deployDirectory;
            _backupDirectory = backupDirectory;
            _systemRoot = systemRoot;
        }

        /// <summary>
        /// Initializes a new instance of the DataDirectoryBackupRestore class.
        /// </summary>
        /// <param name="deployDirectory">DirectoryInfo object that points to
        /// the directory containing the current deploy files.</param>
        /// <param name="backupDirectory">DirectoryInfo object that points to
        /// the directory containing the backup files.</param>
        /// <param name="systemRoot">DirectoryInfo object that points to the
        /// system root directory.</param>
        /// <param name="filePattern">String containing the search criteria of the
        /// files to be backed up / restored.</param>
        public DataDirectoryBackupRestore(DirectoryInfo deployDirectory,
            DirectoryInfo backupDirectory,
            DirectoryInfo systemRoot,
            string filePattern)
            : this(deployDirectory, backupDirectory, systemRoot)
        {
            _filePattern = filePattern;
        }

        /// <summary>
        /// Backups files located at the specified directory path to the backup directory path.
        /// </summary>
        public void Backup()
        {
            Log.Info("Begin Directory Backup.");
            Log.Info(ValueUtility.GetValuesAsCSVString(this.DeployDirectory,
                this.BackupDirectory,
                this.SystemRoot,
                this.FilePattern));

            // A folder that does not exist is only reported to the user log. It is not treated as
            // a failure.
            if (Directory.Exists(this.DeployDirectory.FullName))
            {
                //
                // if path is in the system root, back it up.
                // if it is not in the system root, then document
                // in user log that we're not handling the backup
                // of this component.
                //
                if (FileSystemUtility.DoesDirectoryContainPath(this.SystemRoot, this.DeployDirectory))
                {
                    FileSystemUtility.CopyDirectory(this.DeployDirectory,
                        this.BackupDirectory,
                        true,
                        this.FilePattern,
                        null);

                    // An empty backup folder is deleted. Restore then sees no backup folder and
                    // leaves the live folder as it was, beyond any cleaning.
                    if (FileSystemUtility.IsEmpty(this.BackupDirectory))
                    {
                        Log.Info("No files were backed up.");
                        FileSystemUtility.DeleteDirectory(this.BackupDirectory);
                    }
                }
                else
                {
                    String userMessage = "The following folder was not backed up because it was found in a non-default location and should be backed up manually: {0}";
                    Log.Warn(DeploymentConstants.UserMessageLoggingCategory,
                        userMessage, this.DeployDirectory);
                }
            }
            else
            {
                Log.Warn(DeploymentConstants.UserMessageLoggingCategory,
                    "The following folder was not backed up because it does not exist: {0}",
                    this.DeployDirectory);
            }

            Log.Info("End Directory Backup.");
        }

        /// <summary>
        /// Restores files located at the specified directory path from the backup directory path.
        /// </summary>
        public void Restore(Boolean cleanDeployDirectory)
        {
            Log.Info("Begin Directory Restore.");
            Log.Info(ValueUtility.GetValuesAsCSVString(this.DeployDirectory,
                this.BackupDirectory,
                this.SystemRoot,
                this.FilePattern,
                cleanDeployDirectory));

            if (Directory.Exists(this.BackupDirectory.FullName))
            {
                if (!Directory.Exists(this.DeployDirectory.FullName))
                {
                    // The target folder is created before the system root check. A relocated
                    // target is therefore created even though the restore then throws.
                    this.DeployDirectory.Create();
                }

                //
                // If path in systemroot, restore it
                // If not in system root, abort the restore for that directory and document it.
                //
                if (FileSystemUtility.DoesDirectoryContainPath(this.SystemRoot, this.DeployDirectory))
                {
                    if (cleanDeployDirectory)
                    {
                        FileSystemUtility.CleanDirectory(this.DeployDirectory);
                    }

                    FileSystemUtility.CopyDirectory(this.BackupDirectory,
                        this.DeployDirectory,
                        true,
                        this.FilePattern,
                        null);
                }
                else
                {
                    String msg = "The directory was not restored because it is configured to a non-default location.";
                    // Restore throws here, while Backup only logs a warning for the same case. The
                    // exception stops the caller's restore sequence.
                    throw new InvalidOperationException(msg);
                }
            }
            else
            {
                String userMessage = "Directory not restored because it was not found in the BackupSet. Directory={0}";
                Log.Info(userMessage, this.BackupDirectory);
            }

            Log.Info("End Directory Restore.");
        }
    }
}
