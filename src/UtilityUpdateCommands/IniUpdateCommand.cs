using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    /// <summary>
    /// Defines a update command that executes a file change to a file via
    /// the attributes defined in an INI style file.
    /// </summary>
    public abstract class IniUpdateCommand : FileUpdateCommand
    {
        /// <summary>
        /// Initializes a new IniUpdateCommand object.
        /// </summary>
        /// <param name="deployableComponent">DeployableComponent object that
        /// identifies which component the command is operating against.</param>
        /// <param name="updateExecutionContext">UpdateExecutionContext object
        /// that identifies the current execution context for the command.</param>
        /// <param name="relativePathToFile">String containing the path to the
        /// file that update, relative to the execution directory.</param>
        public IniUpdateCommand(DeployableComponent deployableComponent,
            UpdateExecutionContext updateExecutionContext,
            String relativePathToFile)
            : base(deployableComponent, updateExecutionContext, relativePathToFile)
        {
        }

        /// <summary>
        /// Gets the INIWrapper object for the file associated with this
        /// command. This method performs all necessary checks to verify that the
        /// file is available and loadable.
        /// </summary>
        /// <param name="executionDirectory">DirectoryInfo object that identifies
        /// the backup or deployment pakcaging directory that contains the files to
        /// operate on.</param>
        /// <returns>INIWrapper object for the file associated with this
        /// command.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the fileName parameter is null.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Thrown if the file does not exist.
        /// </exception>
        protected INIWrapper GetIniWrapper(DirectoryInfo executionDirectory)
        {
            // GetFile is used before the wrapper is built, so a missing file shows up here, per
            // the exceptions documented above.
            FileInfo file = GetFile(executionDirectory);
            INIWrapper iniWrapper = new INIWrapper(file.FullName);
            return iniWrapper;
        }
    }
}
