/*
 * Renames one XML element in a file by loading it as an XDocument, selecting the element by XPath,
 * setting its name and saving. SkipExecutionCore and ExecuteCore each load the file on their own,
 * so the file is read once for the check and again for the rename.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	class RenameElementCommand : XmlUpdateCommand
	{
		private readonly string _newName;
		public RenameElementCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string xPathToTargetNode, string newName)
			:base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
		{
			_newName = newName;
		}

		protected override void LogCommandParameters()
		{
			Utility.Common.Logging.Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile, XPathToTargetNode, _newName));
		}

		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			XDocument doc = XDocument.Load(targetFile.FullName);

			// XPathSelectElement returns null when the path matches nothing, such as an element
			// already renamed by an earlier run; the rename is then skipped.
			XElement element = doc.XPathSelectElement(this.XPathToTargetNode);
			// The string _newName converts to an XName with no namespace, so an element inside a
			// namespace never equals it and is not treated as already renamed.
			return element == null || element.Name == _newName;
		}

		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			XDocument doc = XDocument.Load(targetFile.FullName);
			// Only the first matching element is renamed, and a match is assumed here;
			// SkipExecutionCore reports the command as skippable when there is none. Assigning a
			// string gives the element a name with no namespace.
			doc.XPathSelectElement(this.XPathToTargetNode).Name = _newName;
			doc.Save(targetFile.FullName);

			return true;
		}
	}
}
