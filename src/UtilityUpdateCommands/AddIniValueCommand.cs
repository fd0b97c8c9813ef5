using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Writes an INI value, without overwriting it if it already exists.
    /// </summary>
    public class AddIniValueCommand : IniUpdateCommand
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
        /// Gets the key to identify the existance of a value. If a value is found
        /// for this key, the default value will not be written.
        /// </summary>
        public String Key
        {
            get
            {
                return _key;
            }
        }

        private String _defaultValue;
        /// <summary>
        /// Gets the value to write;
        /// </summary>
        public String DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }

        /// <summary>
        /// Initializes a new AddIniValueCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="section">String containing the section to write the
        /// value to.</param>
        /// <param name="key">String containing the key to write the value to,
        /// if nothing is found for that key.</param>
        /// <param name="defaultValue">String containing the value to write.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the fileName parameter is null.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Thrown if the file does not exist.
        /// </exception>
        public AddIniValueCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String section,
            String key,
            String defaultValue)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _section = section;
            _key = key;
            _defaultValue = defaultValue;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.Section,
                this.Key,
                this.DefaultValue));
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
            INIWrapper iniWrapper = GetIniWrapper(executionDirectory);
            String value = iniWrapper.GetINIValue(this.Section, this.Key);
            // A non-empty existing value causes a skip, so a value an admin has set is kept. A key
            // that is present but empty is treated as missing and gets the default.
            return ValueUtility.IsNotEmptyOrNullString(value);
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
            // This runs only when the key is absent or empty, so the write cannot overwrite a real
            // value.
            iniWrapper.WriteINIValueWithException(this.Section, this.Key, this.DefaultValue);
            return true;
        }
    }
}
