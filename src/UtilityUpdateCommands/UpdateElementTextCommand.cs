using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Updates the element text of an XML node.
    /// </summary>
    internal class UpdateElementTextCommand : XmlUpdateCommand
    {
        private String _newValue;
        /// <summary>
        /// Gets the new value for the XML node element text.
        /// </summary>
        public String NewValue
        {
            get
            {
                return _newValue;
            }
        }

        /// <summary>
        /// Initializes a new UpdateElementTextCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="xPathToTargetNode">String containing the XPath to the
        /// target node.</param>
        /// <param name="newValue">String containing the new value for the
        /// XML node element text.</param>
        public UpdateElementTextCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String xPathToTargetNode,
            String newValue)
            : base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
        {
            _newValue = newValue;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.XPathToTargetNode,
                this.NewValue));
        }

        /// <summary>
        /// Determines whether or not to skip the execution of this update
        /// command.
        /// </summary>
        /// <param name="deploymentValues">DeploymentValues object that
        /// represents the current deployment parameters.</param>
        /// <param name="releaseUpdateContext">ReleaseUpdateContext object
        /// that indicates whether the deployment is a release Update or
        /// a new Install.</param>
        /// <param name="executionDirectory">DirectoryInfo object that contains
        /// all files to be updated by the current update command.</param>
        /// <returns>True if the command should be skipped, otherwise false.</returns>
        protected override bool SkipExecutionCore(DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            // There is never a skip. The text is rewritten on every execution, which gives the
            // same result each time.
            return false;
        }

        /// <summary>
        /// Executes the update command.
        /// </summary>
        /// <param name="deploymentValues">DeploymentValues object that
        /// represents the current deployment parameters.</param>
        /// <param name="releaseUpdateContext">ReleaseUpdateContext object
        /// that indicates whether the deployment is a release Update or
        /// a new Install.</param>
        /// <param name="executionDirectory">DirectoryInfo object that contains
        /// all files to be updated by the current update command.</param>
        /// <returns>True if the update succeeded, otherwise false.</returns>
        protected override Boolean ExecuteCore(DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            FileInfo file = GetFile(executionDirectory);
            // The whole element text is replaced with NewValue. Use ReplaceInElementTextCommand to
            // change part of it.
            XmlUtility.UpdateElementText(file, this.XPathToTargetNode, this.NewValue);
            return true;
        }
    }
}
