/*
 * Defines a file update command that never asks to be skipped. When run, it resolves its relative
 * path against the execution directory and passes the full file name and the deployment's share
 * name to DeploymentConstants.ITMAPopulateInitialServerURLs. It then reports success, and its
 * logging writes only the relative path.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.NotInstalledToThurston
{
    class ConfigureMacAuditCommand : UtilityUpdateCommands.FileUpdateCommand
    {
        public ConfigureMacAuditCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
        }

        protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // Returning false with no checks means neither the context nor the directory can cause
            // this command to be skipped.
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            FileInfo file = GetFile(executionDirectory);

            DeploymentConstants.ITMAPopulateInitialServerURLs(file.FullName, deploymentValues.ShareName);
            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile));
        }
    }
}
