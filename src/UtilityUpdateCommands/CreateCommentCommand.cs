using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using System.IO;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Component Command to append a comment node to an Xml file.
    /// </summary>
    internal class CreateCommentCommand : FileUpdateCommand
    {
        /// <summary>
        /// This XPath serves two purposes: it is the node the comment is placed next to, and the
        /// node whose existence decides whether the command runs.
        /// </summary>
        private readonly string _xPathToInsertPosition;
        private readonly string _commentInnerText;
        private readonly XmlUtility.InsertPositonType _insertPositon;

        /// <summary>
        /// Initializes a new instance of the CreateCommentCommand class.
        /// </summary>
        /// <param name="deployableComponent">Deployable component this command updates.</param>
        /// <param name="updateExecutionContext">When this command should be executed during the update.</param>
        /// <param name="relativePathToFile">The path to the file to be updated.</param>
        /// <param name="xPathToInsertPosition">The path to the node to check to if the comment already exist and to insert the comment next to already exists.</param>
        /// <param name="commentInnerText">The InnerText of the comment to be inserted</param>
        /// <param name="insertPositon">Specifies weather the comment should be inserted before or after the specified Xml Element.</param>
        public CreateCommentCommand(
            DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            string relativePathToFile,
            string xPathToInsertPosition,
            string commentInnerText,
            XmlUtility.InsertPositonType insertPositon = XmlUtility.InsertPositonType.Before)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _xPathToInsertPosition = xPathToInsertPosition;
            _commentInnerText = commentInnerText;
            _insertPositon = insertPositon;
        }

        /// <summary>
        /// Create the comment node.
        /// </summary>
        /// <param name="deploymentValues">The values describing the current state of the deployment.</param>
        /// <param name="releaseUpdateContext">The context for the current update being performed.</param>
        /// <param name="executionDirectory">The disk directory that is being updated.</param>
        /// <returns>True if the comment was successfully created, otherwise false.</returns>
        protected override bool ExecuteCore(
            DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            // The text goes in as a comment fragment, so a comment node is inserted; its position
            // relative to the node is set by _insertPositon.
            XmlUtility.InsertChild(
                GetFile(executionDirectory),
                _xPathToInsertPosition,
                "<!--" + _commentInnerText + "-->",
                _insertPositon);

            return true;
        }

        /// <summary>
        /// Log all of the parameters used when executing the command.
        /// </summary>
		protected override void LogCommandParameters()
        {
            // The insert position is not included in the log output.
            Log.Info(
                ValueUtility.GetValuesAsCSVString(
                RelativePathToFile, 
                _xPathToInsertPosition, 
                _commentInnerText));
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
            var file = GetFile(executionDirectory);
            // The command is skipped when the anchor node is absent, because there would be
            // nothing to insert next to.
            var skipExecution = !XmlUtility.IsDefined(file, _xPathToInsertPosition);
            return skipExecution;
        }
    }
}
