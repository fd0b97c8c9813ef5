/*
 * Removes the shared folder that the 10.0 install left under Common Program Files, after copying
 * its security settings to the current common files folder. The target path is fixed at
 * construction, SkipExecution turns the command off when the folder is absent, and ExecuteCore
 * treats any failure as non-fatal.
 */
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using System;
using System.IO;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
    internal class Delete10CommonFilesDirectoryCommand : ComponentUpdateCommand
    {
        private DirectoryInfo _commonFilesFolderToDelete;
        public DirectoryInfo CommonFilesFolderToDelete
        {
            get { return _commonFilesFolderToDelete; }
            private set { _commonFilesFolderToDelete = value; }
        }
        
        public Delete10CommonFilesDirectoryCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext)
            : base(deployableComponent, updateExecutionContext)
        {
            var commonFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            // Resolved once here, so the existence check, the security copy and the delete all use
            // the same DirectoryInfo.
            _commonFilesFolderToDelete = new DirectoryInfo(Path.Combine(commonFilesFolder, @"Quariza Software\Track-It! Shared"));
        }

        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(CommonFilesFolderToDelete));
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return !Directory.Exists(_commonFilesFolderToDelete.FullName);
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            try
            {
                // Security is copied first because the recursive Delete removes the folder it is
                // read from.
                FileSystemUtility.CopyFolderSecurity(
                    _commonFilesFolderToDelete, deploymentValues.CommonFilesFolder);
                _commonFilesFolderToDelete.Delete(true);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Non-fatal error deleting 10.0 common files folder: {0}", _commonFilesFolderToDelete.FullName);
            }

            // Returns true even after a logged failure, so a leftover folder does not fail the
            // update.
            return true;
        }
    }
}
