using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using System;
using System.IO;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	/// <summary>
	/// Component Command to move an Xml node to a new location.
	/// </summary>
    [Serializable]
    internal class MoveNodeCommand : FileUpdateCommand
    {
        /// <summary>
        /// The base class also holds the source path, so GetFile(executionDirectory) with no
        /// argument resolves to the same file as _sourceFilePath.
        /// </summary>
        private readonly string _sourceFilePath;
        private readonly string _sourceXPath;
        private readonly string _destinationFilePath;
        private readonly string _destinationXPath;

		/// <summary>
		/// Initializes a new instance of the MoveNodeCommand class.
		/// </summary>
		/// <param name="appliesToComponent">Deployable component this command updates.</param>
		/// <param name="updateExecutionContext">When this command should be executed during the update.</param>
		/// <param name="sourceFilePath">The relative path (to the execution directory) to the file to move the node from</param>
		/// <param name="sourceNodeXPath">The XPath location of the node to move</param>
		/// <param name="destinationFilePath">The relative path (to the execution directory) to the file to move the node to</param>
		/// <param name="destinationNodeXPath">The XPath location of the destination node</param>
        public MoveNodeCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext, string sourceFilePath, string sourceNodeXPath, string destinationFilePath, string destinationNodeXPath)
            : base(appliesToComponent, updateExecutionContext, sourceFilePath)
        {
            _sourceFilePath = sourceFilePath;
            _sourceXPath = sourceNodeXPath;
            _destinationFilePath = destinationFilePath;
            _destinationXPath = destinationNodeXPath;
        }

		/// <summary>
		/// Evaluates the conditions to determine if this command should be skipped.
		/// </summary>
		/// <param name="deploymentValues">The values describing the current state of the deployment.</param>
		/// <param name="releaseUpdateContext">The context for the current update being performed.</param>
		/// <param name="executionDirectory">The disk directory that is being updated.</param>
		/// <returns>True if the command evaluates to be skipped, otherwise false.</returns>
		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
            var file = GetFile(executionDirectory, _sourceFilePath);
			// The command is skipped when the source node is gone, so a rerun after a completed
			// move does nothing.
			var skipExecution = !XmlUtility.IsDefined(file, _sourceXPath);
			return skipExecution;
		}

		/// <summary>
		/// Performs the operations required for this command.
		/// </summary>
		/// <param name="deploymentValues">The values describing the current state of the deployment.</param>
		/// <param name="releaseUpdateContext">The context for the current update being performed.</param>
		/// <param name="executionDirectory">The disk directory that is being updated.</param>
		/// <returns>True if the command successfully executed, otherwise false.</returns>
		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
            // This is the base class's file, which is the source path passed to the constructor.
            var sourceFile = GetFile(executionDirectory);
            var destinationFile = GetFile(executionDirectory, _destinationFilePath);
			XmlUtility.MoveNode(sourceFile, _sourceXPath, destinationFile, _destinationXPath);
			return true;
		}

		/// <summary>
		/// Log all of the parameters used when executing the command.
		/// </summary>
		protected override void LogCommandParameters()
		{
            Log.Info(ValueUtility.GetValuesAsCSVString(_sourceFilePath, _sourceXPath, _destinationFilePath, _destinationXPath));
		}
    }
}
