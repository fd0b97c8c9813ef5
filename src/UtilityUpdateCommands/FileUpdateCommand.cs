/*
 * Base class for update commands that act on one file named relative to the execution directory.
 * It resolves that path and skips the command when the file is missing. Subclasses add their own
 * skip rule in SkipExecutionCore.
 */
using TrackIt.Deployment.Common;
using System.IO;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
    public abstract class FileUpdateCommand : ComponentUpdateCommand
    {
        private string _relativePathToFile;

        public string RelativePathToFile
        {
            get
            {
                return _relativePathToFile;
            }
        }

        protected FileUpdateCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile)
            : base(deployableComponent, updateExecutionContext)
        {
            _relativePathToFile = relativePathToFile;
        }

        /// <summary>
        /// Returns true to skip. By the time it runs, the file is known to exist.
        /// </summary>
        protected abstract bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory);

        protected FileInfo GetFile(DirectoryInfo executionDirectory)
        {
            return GetFile(executionDirectory, RelativePathToFile);
        }

        /// <summary>
        /// Path.Combine returns pathToFile unchanged when it is rooted, so an absolute path ignores
        /// the execution directory.
        /// </summary>
        protected static FileInfo GetFile(DirectoryInfo executionDirectory, string pathToFile)
        {
            string fullPath = Path.Combine(executionDirectory.FullName, pathToFile);

            return new FileInfo(fullPath);
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            FileInfo file = GetFile(executionDirectory);
            
            // The || short-circuits: a missing file skips the command without SkipExecutionCore
            // being called.
            bool skip = !File.Exists(file.FullName) || SkipExecutionCore(deploymentValues, releaseUpdateContext, executionDirectory);

            return skip;
        }
    }
}
