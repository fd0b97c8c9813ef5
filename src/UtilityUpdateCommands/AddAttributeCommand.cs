/*
 * Adds a named attribute with a given value to a node of an XML file belonging to a component,
 * with the node found by XPath. SkipExecutionCore checks whether the attribute already exists.
 * ExecuteCore creates it. Both resolve the file through GetFile from the same execution directory.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	internal class AddAttributeCommand : XmlUpdateCommand
	{
		private string Name { get; set; }
		private string Value { get; set; }

		public AddAttributeCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string xPathToTargetNode, string name, string value)
			:base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
		{
			this.Name = name;
			this.Value = value;
		}

		protected override void LogCommandParameters()
		{
			Utility.Common.Logging.Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile, XPathToTargetNode, Name, Value));
		}

		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			// The attribute path is the node XPath plus "/@" and the name, so node
			// "/configuration/appSettings" with name "mode" probes
			// "/configuration/appSettings/@mode"; true means it is already there.
			return XmlUtility.IsDefined(targetFile, this.XPathToTargetNode + "/@" + Name);
		}

		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			// Reports success unconditionally once CreateAttribute returns.
			XmlUtility.CreateAttribute(targetFile, this.XPathToTargetNode, Name, Value);

			return true;
		}
	}
}
