/*
 * Removes copies of an encrypter assembly from install folders at the commit stage of an update,
 * choosing folders by the component the command was built for. A Server command sweeps the server
 * technician-client installer tree recursively and deletes one direct copy under the services
 * folder. A Web command sweeps the web installer tree with a trailing wildcard and deletes one
 * direct copy under the password-reset bin folder. Either then tries the copy under the
 * common-files COM interop folder, and each deletion is logged only when
 * FileSystemUtility.TryDeleteFile returns true.
 */
using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CarinaToAquila
{
    /// <summary> 
    /// This command deletes DataEncrypter DLL files from the Track-It! installation
    /// folders.
    /// </summary>
    internal class DeleteDataEncrypterDLLFilesCommand : ComponentUpdateCommand
    {
        #region Constants

        private const string DataEncrypterDLLFileName = "Quariza.TrackIt.Utility.DataEncrypter.dll";
        private const string ComInteropSubFolderName = "ComInterop";
        private const string ServerTechClientInstallersSubFolderName = @"Track-It! Server\Installers\TechnicianClient";
        private const string WebTechClientInstallersSubFolderName = @"Web Add-On\Web\Installers\TechnicianClient";
        private const string PasswordResetBinSubFolderName = @"Web Add-On\Password Reset\WebApplication\bin";
        private const string TrackItServicesSubFolderName = "Track-It! Services";

        #endregion

        /// <summary>
        /// The command always runs in the CommitUpdate context; the caller chooses the component,
        /// which ExecuteCore reads back through AppliesToComponent to pick the folders.
        /// </summary>
        public DeleteDataEncrypterDLLFilesCommand(DeployableComponent deployableComponent)
            : base(deployableComponent, UpdateExecutionContext.CommitUpdate)
        {
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // No checks to see if the command should be skipped, do our best to delete the files
            return false; 
        }

        /// <summary>
        /// Deletes any copies of the DataEncrypter.dll file that can be found in the 
        /// installation directory, and the COM interop directory.
        /// </summary>
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // Delete from server technician client directories
            if (AppliesToComponent == DeployableComponent.Server)
            {
                // Only the installers tree is searched at every depth, since copies may sit in
                // nested subfolders; the services folder copy is checked by its exact path.
                string serverInstallersFolder = Path.Combine(executionDirectory.FullName, ServerTechClientInstallersSubFolderName);
                DeleteFileRecursivelyFromFolder(serverInstallersFolder, DataEncrypterDLLFileName);

                string trackItServicesFolder = Path.Combine(executionDirectory.FullName, TrackItServicesSubFolderName);
                string trackItServicesDataEncrypterDLL = Path.Combine(trackItServicesFolder, DataEncrypterDLLFileName);
                // A missing file adds nothing to the log: success is written only when
                // TryDeleteFile reports a deletion.
                if (FileSystemUtility.TryDeleteFile(new FileInfo(trackItServicesDataEncrypterDLL)))
                {
                    Log.Info("Deleted file: " + trackItServicesDataEncrypterDLL);
                }
            }

            // Delete from web-based technician client and password reset directories
            if (AppliesToComponent == DeployableComponent.Web)
            {
                string webInstallersFolder = Path.Combine(executionDirectory.FullName, WebTechClientInstallersSubFolderName);
                // The appended "*" widens the match to any file name that starts with the DLL
                // name, so the DLL itself and a name such as the DLL name followed by ".config"
                // are both removed.
                DeleteFileRecursivelyFromFolder(webInstallersFolder, DataEncrypterDLLFileName + "*");

                string passwordResetFolder = Path.Combine(executionDirectory.FullName, PasswordResetBinSubFolderName);
                string passwordResetDataEncrypterDLL = Path.Combine(passwordResetFolder, DataEncrypterDLLFileName);
                if (FileSystemUtility.TryDeleteFile(new FileInfo(passwordResetDataEncrypterDLL)))
                {
                    Log.Info("Deleted file: " + passwordResetDataEncrypterDLL);
                }
            }

            // This step sits outside both component checks, so it runs for Server and Web commands
            // alike, and its folder comes from the deployment values rather than the execution
            // directory.
            string comInteropFolderPath = Path.Combine(deploymentValues.CommonFilesFolder.FullName, ComInteropSubFolderName);
            string comInteropDataEncryptorDLLPath = Path.Combine(comInteropFolderPath, DataEncrypterDLLFileName);
            if (FileSystemUtility.TryDeleteFile(new FileInfo(comInteropDataEncryptorDLLPath)))
            {
                Log.Info("Deleted file: " + comInteropDataEncryptorDLLPath);
            }
           
            // Returns true even when nothing was found or deleted, so this command does not fail
            // the update.
            return true;
        }

        protected override void LogCommandParameters()
        {
            // This command has no parameters
            Log.Info(NoCommandParametersToLog);
        }

        /// <summary>
        /// Deletes every file under folder, at any depth, whose name matches searchPattern; a
        /// missing folder returns at once, and an exception is logged as a warning and dropped, so
        /// the caller never sees a failure.
        /// </summary>
        private void DeleteFileRecursivelyFromFolder(string folder, string searchPattern)
        {
            if(!Directory.Exists(folder))
            {
                // The folder does not exist, nothing to do.
                return;
            }

            try
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folder);
                // GetFiles builds the full list before any deletion starts, so deleting files does
                // not disturb the enumeration.
                FileInfo[] matchingFiles = folderInfo.GetFiles(searchPattern, SearchOption.AllDirectories);

                foreach (FileInfo foundFile in matchingFiles)
                {
                    if (FileSystemUtility.TryDeleteFile(foundFile))
                    {
                        Log.Info("Deleted file: " + foundFile.FullName);
                    }
                }
            }
            catch (Exception ex) 
            {
                // A throw partway through the loop leaves the earlier deletions in place and skips
                // the rest.
                Log.Warn(ex);
                // Swallow all errors
            }
        }
        
    }
}
