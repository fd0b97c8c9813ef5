/*
 * Inserts an XML fragment into a file at a node found by XPath, by default as a child of that
 * node. Skipping depends on two XPaths. The first is a marker whose presence shows the insert was
 * already made. The second is the insert position itself, which must exist. The fragment text, the
 * marker XPath and the position type are fixed by the constructor; only Child can be reassigned
 * afterwards.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	public class InsertChildCommand : XmlUpdateCommand
	{
		private string _child;
		public string Child { get { return _child; } set { _child = value; } }
		private string _skipIfNodeExistsXPath ;
		public string SkipIfNodeExistsXPath { get { return _skipIfNodeExistsXPath; } }
		private readonly string _xPathToInsertPosition;
		/// <summary>
		/// Where Child is placed relative to the node at _xPathToInsertPosition; the constructor
		/// defaults it to AsChild.
		/// </summary>
		private readonly XmlUtility.InsertPositonType _insertPositonType;

		public InsertChildCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string xPathToTargetNode, string skipIfNodeExistsXPath, string xPathToInsertPosition, string child , XmlUtility.InsertPositonType insertPositonType = XmlUtility.InsertPositonType.AsChild)
			: base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
		{
			this._child = child;
			_skipIfNodeExistsXPath = skipIfNodeExistsXPath;
			_xPathToInsertPosition = xPathToInsertPosition;
			_insertPositonType = insertPositonType;
		}

		protected override void LogCommandParameters()
		{
			Utility.Common.Logging.Log.Info(ValueUtility.GetValuesAsCSVString(RelativePathToFile, XPathToTargetNode, SkipIfNodeExistsXPath, Child));
		}

		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			// Skippable if the marker already matches, as after an earlier run, or if the insert
			// position is absent; the insert happens only when the marker is missing and the
			// position exists.
			return XmlUtility.IsDefined(targetFile, SkipIfNodeExistsXPath) || !XmlUtility.IsDefined(targetFile, _xPathToInsertPosition);
		}

		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			FileInfo targetFile = GetFile(executionDirectory);
			// Returns true regardless of the outcome of InsertChild, provided it does not throw.
			XmlUtility.InsertChild(targetFile, _xPathToInsertPosition, Child, _insertPositonType);
			
			return true;
		}
	}
}
