using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Writes an INI value, overwriting it if it already exists.
    /// </summary>
    public class UpdateIniValueCommand : IniUpdateCommand
    {
        private String _section;
        /// <summary>
        /// Gets the section to write the INI value to.
        /// </summary>
        public String Section
        {
            get
            {
                return _section;
            }
        }

        private String _key;
        /// <summary>
        /// Gets the key to write the value to.
        /// </summary>
        public String Key
        {
            get
            {
                return _key;
            }
        }

        private String _value;
        /// <summary>
        /// Gets the value to write;
        /// </summary>
        public String Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Initializes a new UpdateIniValueCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="section">String containing the section to write the
        /// value to.</param>
        /// <param name="key">String containing the key to write the value
        /// to.</param>
        /// <param name="value">String containing the value to write.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the fileName parameter is null.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Thrown if the file does not exist.
        /// </exception>
        public UpdateIniValueCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String section,
            String key,
            String value)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _section = section;
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.Section,
                this.Key,
                this.Value));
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
            // There is never a skip. Value is always written, and any existing value is
            // overwritten.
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
            INIWrapper iniWrapper = GetIniWrapper(executionDirectory);
            iniWrapper.WriteINIValueWithException(this.Section, this.Key, this.Value);
            return true;
        }
    }
}
