using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using System.IO;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Component Command to delete a comment node from an Xml file.
    /// </summary>
    internal class DeleteCommentCommand : FileUpdateCommand
    {
        /// <summary>
        /// The comment is matched by its inner text.
        /// </summary>
        private readonly string _commentInnerText;

        /// <summary>
        /// Initializes a new instance of the DeleteCommentCommand class.
        /// </summary>
        /// <param name="deployableComponent">Deployable component this command updates.</param>
        /// <param name="updateExecutionContext">When this command should be executed during the update.</param>
        /// <param name="relativePathToFile">The path to the file to be updated.</param>
        /// <param name="commentInnerText">The comment to be removed</param>
        public DeleteCommentCommand(
            DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            string relativePathToFile,
            string commentInnerText)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _commentInnerText = commentInnerText;
        }

        /// <summary>
        /// Delete the comment node.
        /// </summary>
        /// <param name="deploymentValues">The values describing the current state of the deployment.</param>
        /// <param name="releaseUpdateContext">The context for the current update being performed.</param>
        /// <param name="executionDirectory">The disk directory that is being updated.</param>
        /// <returns>True if the comment was successfully deleted, otherwise false.</returns>
        protected override bool ExecuteCore(
            DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            // The command is never skipped, so it runs on every update, and
            // XmlUtility.DeleteComment has to cope with the comment already being gone.
            XmlUtility.DeleteComment(GetFile(executionDirectory), _commentInnerText);
            return true;
        }

        /// <summary>
        /// Log all of the parameters used when executing the command.
        /// </summary>
		protected override void LogCommandParameters()
        {
            Log.Info(
                ValueUtility.GetValuesAsCSVString(
                RelativePathToFile,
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
            // No existence check is made before deleting.
            return false;
        }
    }
}
