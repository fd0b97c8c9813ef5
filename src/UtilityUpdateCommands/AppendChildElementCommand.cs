using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Appends a child element to an XML node.
    /// </summary>
    internal class AppendChildElementCommand : XmlUpdateCommand
    {
        private String _elementName;
        /// <summary>
        /// Gets the name of the new child element to append to the target
        /// node.
        /// </summary>
        public String ElementName
        {
            get
            {
                return _elementName;
            }
        }

        private String _elementValue;
        /// <summary>
        /// Gets the text value to use for the new child element.
        /// </summary>
        public String ElementValue
        {
            get
            {
                return _elementValue;
            }
        }

        /// <summary>
        /// Initializes an AppendChildElementCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="xPathToTargetNode">String containing the XPath to the
        /// target node.</param>
        /// <param name="elementName">String containing the name of the new
        /// child element.</param>
        /// <param name="elementValue">String containing the value of the new
        /// child element. Ex: For a new child element such as
        /// &lt;exampleNode&gt;exampleValue&lt;exampleNode&gt;, you would pass
        /// the value "exampleValue".</param>
        public AppendChildElementCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String xPathToTargetNode,
            String elementName,
            String elementValue)
            : base(deployableComponent, updateExecutionContext, relativePathToFile, xPathToTargetNode)
        {
            _elementName = elementName;
            _elementValue = elementValue;
        }

        /// <summary>
        /// Writes the current command's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.XPathToTargetNode,
                this.ElementName,
                this.ElementValue));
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
            String fileName = Path.Combine(executionDirectory.FullName, this.RelativePathToFile);
            // The target is built as XPathToTargetNode + "/" + ElementName. For example,
            // "/configuration/appSettings" and "add" give "/configuration/appSettings/add". If
            // such a child already exists, the command is skipped, so running it again adds no
            // duplicate.
            String targetNode = this.XPathToTargetNode + "/" + this.ElementName;
            Boolean skipExecution = XmlUtility.IsDefined(new FileInfo(fileName),
                targetNode);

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
            // This runs only when the skip check found no child of that name.
            XmlUtility.AppendChildElement(file, this.XPathToTargetNode, this.ElementName, this.ElementValue);
            return true;
        }
    }
}
