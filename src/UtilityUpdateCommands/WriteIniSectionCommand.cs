using System;
using System.Collections.Specialized;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Updates the item list in a section of an INI style file.
    /// </summary>
    /// <remarks>
    /// Overwrites existing values and adds new ones if they don't exist.
    /// </remarks>
    public class WriteIniSectionCommand : IniUpdateCommand
    {
        private String _section;
        /// <summary>
        /// Gets the section to write the item list to.
        /// </summary>
        public String Section
        {
            get
            {
                return _section;
            }
        }

        private StringCollection _items;
        /// <summary>
        /// Gets the StringCollection object that contains the items to write to
        /// the section.
        /// </summary>
        public StringCollection Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Initializes a new WriteIniSectionCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        /// <param name="section">String containing the section to write the
        /// value to.</param>
        /// <param name="items">StringCollection object that contains all the
        /// items to write to the specified section. The collection completely
        /// overwirtes any previous items in the section.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the fileName parameter is null.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Thrown if the file does not exist.
        /// </exception>
        public WriteIniSectionCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile,
            String section,
            StringCollection items)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
            _section = section;
            _items = items;
        }

        /// <summary>
        /// Writes the current comamnd's parameters to the log file.
        /// </summary>
        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(this.RelativePathToFile,
                this.Section));

            // Each item is logged on its own line, after the file and section.
            foreach (String item in this.Items)
            {
                Log.Info("Item=" + item);
            }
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
            // There is never a skip. The section is written on every execution.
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
            // Per the remarks, existing values are overwritten and missing ones are added.
            iniWrapper.WriteINISectionWithException(this.Section, this.Items);
            return true;
        }
    }
}
