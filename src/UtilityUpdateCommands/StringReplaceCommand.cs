using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Replaces text in a non-XML file without the use of Regular Expressions.
    /// </summary>
    internal class StringReplaceCommand : FileUpdateCommand
    {
        private String _oldValue;
        /// <summary>
        /// Gets the text that identifies the area within the file to be replaced.
        /// </summary>
        public String OldValue
        {
            get
            {
                return _oldValue;
            }
        }

        private String _newValue;
        /// <summary>
        /// Gets the text to replace the old value with.
        /// </summary>
        public String NewValue
        {
            get
            {
                return _newValue;
            }
        }

        private RegexOptions _options;
        /// <summary>
        /// Gets the additional options to use to execute the update.
        /// </summary>
        public RegexOptions Options
        {
            get
            {
                return _options;
            }
        }

        /// <summary>
        /// Initializes a new StringReplaceCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="oldValue">String containing the old value. This is the
        /// value to be replaced.</param>
        /// <param name="newValue">String containing the new value.</param>
        /// <param name="options">RegexOptions object that contains additional
        /// options for how the replacement should be executed.</param>
        public StringReplaceCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String oldValue,
            String newValue,
            RegexOptions options)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _oldValue = oldValue;
            _newValue = newValue;
            _options = options;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.OldValue,
                this.NewValue,
                this.Options));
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
            // The file's own encoding is reused for the write, so the rewrite does not change its
            // encoding.
            Encoding encoding = DeploymentValues.GetEncoding(file);
            
            // Per the class summary, OldValue is matched as plain text and not as a regular
            // expression.
            StringUtility.Replace(file,
                this.OldValue,
                this.NewValue,
                this.Options,
                encoding);

            return true;
        }
    }
}
