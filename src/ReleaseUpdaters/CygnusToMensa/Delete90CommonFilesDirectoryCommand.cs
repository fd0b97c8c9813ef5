using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

#pragma warning disable 1591  // Don't worry about comment tags

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CygnusToMensa
{
    internal class Delete90CommonFilesDirectoryCommand : ComponentUpdateCommand
    {
        private DirectoryInfo _commonFilesFolderToDelete;

        /// <summary>
        /// The 9.0 common files folder to delete.
        /// </summary>
        public DirectoryInfo CommonFilesFolderToDelete
        {
            get { return _commonFilesFolderToDelete; }
            private set { _commonFilesFolderToDelete = value; }
        }

        /// <summary>
        /// The folder is resolved from the machine's common program files when the command is
        /// built, not when it runs.
        /// </summary>
        public Delete90CommonFilesDirectoryCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext)
            : base(deployableComponent, updateExecutionContext)
        {
            string commonProgramFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            _commonFilesFolderToDelete = new DirectoryInfo(Path.Combine(commonProgramFolder, @"Quariza Software\Track-It! 9 Shared"));
        }

        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(CommonFilesFolderToDelete));
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // Skip the execution if the target folder does not exist.
            return !Directory.Exists(_commonFilesFolderToDelete.FullName);
        }

        /// <summary>
        /// Deletes the 9.0 common files folder from the users common files folder
        /// </summary>
        /// <returns>Always true; errors deleting the folder are not fatal</returns>
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            try
            {
                // Remove security settings and assign them to the new folder
                FileSystemUtility.CopyFolderSecurity(_commonFilesFolderToDelete, deploymentValues.CommonFilesFolder);

                // Delete 9.0 common files folder
                _commonFilesFolderToDelete.Delete(true);
            }
            catch (Exception ex)
            {
                // The folder being deleted here is the 9.0 shared folder.
                Log.Warn(ex, "Non-fatal error deleting 8.0 common files folder: {0}", _commonFilesFolderToDelete.FullName);

                // Even through there is an error deleting the folder, we
                // decided in testing to return true to indicate the parent
                // component update should be considered successful. The user
                // can delete the folder manually if they want.
            }

            return true;
        }
    }
}
