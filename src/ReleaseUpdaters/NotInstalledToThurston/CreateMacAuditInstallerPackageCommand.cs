/*
 * Defines a file update command that, like its sibling, never asks to be skipped. When run, it
 * resolves its relative path against the execution directory and passes the full file name and the
 * deployment's share name to DeploymentConstants.ITMAGenerateInitialMacAuditPackage. It then
 * reports success, and its logging records only the relative path.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.NotInstalledToThurston
{
    class CreateMacAuditInstallerPackageCommand : UtilityUpdateCommands.FileUpdateCommand
    {
        public CreateMacAuditInstallerPackageCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
        }

        protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            FileInfo file = GetFile(executionDirectory);

            // Returns true once this call comes back; any failure inside it can only surface as an
            // exception to the caller.
            DeploymentConstants.ITMAGenerateInitialMacAuditPackage(file.FullName, deploymentValues.ShareName);
            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile));
        }
    }
}
