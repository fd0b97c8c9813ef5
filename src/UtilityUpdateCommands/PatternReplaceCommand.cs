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
    /// Replaces text in a target file or files using a Regex expression.
    /// </summary>
    internal class PatternReplaceCommand : ComponentUpdateCommand
    {
        private string _relativePathToDirectory;
        /// <summary>
        /// Gets the relative path to the directory or file.
        /// </summary>
        public string RelativePathToDirectory
        {
            get
            {
                return _relativePathToDirectory;
            }
        }

        private string _filePattern;
        /// <summary>
        /// Gets the search pattern to use when looking for the target file.
        /// </summary>
        public string FilePattern
        {
            get { return _filePattern; }
            set { _filePattern = value; }
        }

        private SearchOption _searchOption;
        /// <summary>
        /// Gets the search option to use when looking for the target file.
        /// Specify the following search options:
        /// - <see cref="System.IO.SearchOption.AllDirectories"/>
        /// - <see cref="System.IO.SearchOption.TopDirectoryOnly"/>
        /// </summary>
        public SearchOption SearchOption
        {
            get
            {
                return _searchOption;
            }
        }

        private Regex _pattern;
        /// <summary>
        /// Gets the Regex expression that identifies the text to replace.
        /// </summary>
        public Regex Pattern
        {
            get
            {
                return _pattern;
            }
        }

        private String _replacement;
        /// <summary>
        /// Gets the text to use to replace the targeted pattern.
        /// </summary>
        public String Replacement
        {
            get
            {
                return _replacement;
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
        /// Initializes a new PatternReplaceCommand object for the specified
        /// file name.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToDirectory">String containing the relative path to
        /// the directory or file to be updated.</param>
        /// <param name="filePattern">String containing the search pattern to
        /// use when looking for the target file.</param>
        /// <param name="searchOption">SearchOption enumeration containing the
        /// search option to use when looking for the target file.</param>
        /// <param name="pattern">Regex object that indetifies the targeted text
        /// to replace.</param>
        /// <param name="replacement">String containing the text to use as the
        /// replacement for the targeted text.</param>
        /// <param name="options">RegexOptions enumeration containing the additional
        /// options to use to execute the update.</param>
        public PatternReplaceCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToDirectory,
            String filePattern,
            SearchOption searchOption,
            Regex pattern,
            String replacement,
            RegexOptions options)
            : base(deployableComponent, updateExecutionContext)
        {
            _relativePathToDirectory = relativePathToDirectory;
            _filePattern = filePattern;
            _searchOption = searchOption;
            _pattern = pattern;
            _replacement = replacement;
            _options = options;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToDirectory,
                this.FilePattern,
                this.SearchOption,
                this.Pattern,
                this.Replacement,
                this.Options));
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
        protected override bool SkipExecution(DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            // This overrides SkipExecution itself and not SkipExecutionCore, because the class is
            // built on ComponentUpdateCommand rather than FileUpdateCommand.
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
            String path = Path.Combine(executionDirectory.FullName, this.RelativePathToDirectory);
            // A missing directory is not an error. The command returns true and changes nothing.
            if (Directory.Exists(path))
            {
                // With AllDirectories, matching files in every subfolder are rewritten as well.
                // With TopDirectoryOnly, only files directly in the path are rewritten.
                String[] fileNames = Directory.GetFiles(path, this.FilePattern, this.SearchOption);

                foreach (String fileName in fileNames)
                {
                    // The encoding is looked up for each file, so that when a file is rewritten it
                    // keeps the encoding it had.
                    Encoding encoding = DeploymentValues.GetEncoding(new FileInfo(fileName));
                    // Pattern is an already built Regex. Options is passed along separately.
                    StringUtility.Replace(new FileInfo(fileName), this.Pattern, this.Replacement, this.Options, encoding);
                }
            }

            return true;
        }
    }
}
