/*
 * Deletes an XML node, located by XPath, from a file under the execution directory. The command
 * counts as skippable once that node no longer exists.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	internal class DeleteNodeCommand : XmlUpdateCommand
	{
		public DeleteNodeCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string xPathToTargetNode)
			:base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
		{
		}

		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			XmlUtility.DeleteNode(targetFile, this.XPathToTargetNode);

			return true;
		}

		protected override void LogCommandParameters()
		{
			// Logs only the file path and XPath, since this command has no other parameters.
			Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile, XPathToTargetNode));
		}

		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			// Negated check: skippable exactly when the XPath matches nothing, so a repeat run
			// after a successful delete leaves the file untouched.
			return !XmlUtility.IsDefined(targetFile, this.XPathToTargetNode);
		}
	}
}
