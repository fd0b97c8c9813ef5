using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Appends a complete child element to an XML node.
    /// </summary>
    internal class AppendChildCommand : XmlUpdateCommand
    {
        private String _child;
        /// <summary>
        /// Gets or sets the child element to append to the target node.
        /// </summary>
        public String Child
        {
            get { return _child; }
            set { _child = value; }
        }

        private String _skipIfNodeExistsXPath;
        /// <summary>
        /// Gets the XPath to determine if the child already exists and should be
        /// skipped.
        /// </summary>
        public String SkipIfNodeExistsXPath
        {
            get
            {
                return _skipIfNodeExistsXPath;
            }
        }

        /// <summary>
        /// Intializes a AppendChildCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="xPathToTargetNode">String containing the XPath to the
        /// target node.</param>
        /// <param name="skipIfNodeExistsXPath">String containing the XPath to the
        /// element to determine if the skip the execution.</param>
        /// <param name="child">String containing the XML child element to
        /// append to the target node.</param>
        public AppendChildCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String xPathToTargetNode,
            String skipIfNodeExistsXPath,
            String child)
            : base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
        {
            _child = child;
            _skipIfNodeExistsXPath = skipIfNodeExistsXPath;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.XPathToTargetNode,
                this.SkipIfNodeExistsXPath,
                this.Child));
        }

        /// <summary>
        /// Determines whether or not to skip the execution of this command.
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
            FileInfo file = GetFile(executionDirectory);
            // The skip check uses its own XPath, not the target node. It must select the element
            // that Child would create, or the append repeats on each run.
            bool skipExecution = XmlUtility.IsDefined(file, this.SkipIfNodeExistsXPath);
            return skipExecution;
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
            // Child is a full XML fragment, not a name and value pair.
            XmlUtility.AppendChild(file, this.XPathToTargetNode, this.Child);
            return true;
        }
    }
}
