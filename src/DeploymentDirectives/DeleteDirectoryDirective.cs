/*
 * Deletes the directory named by a .DeleteDirectory marker and drops that directory's files from
 * manifests. For example, bin\legacy.DeleteDirectory removes bin\legacy.
 */
using System;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;  // for the FileSystemUtility class

namespace TrackIt.Deployment.Component.DeploymentDirectives
{
    using TrackIt.Utility.Common.Logging; // Log class

    public class DeleteDirectoryDirective : ComponentDeploymentDirective
    {
        public const string FileExtension = ".DeleteDirectory";

        public DeleteDirectoryDirective(System.IO.FileInfo directiveFile, System.IO.DirectoryInfo root)
            : base(directiveFile, root)
        {
        }

        public override void AdjustComponentManifest(ComponentManifest componentManifest)
        {
            // The relative path, such as bin\legacy, removes every manifest entry beneath it and
            // is recorded as an obsolete directory.
            string directoryDeletePath = FileSystemUtility.CreateRelativePath(Root, new System.IO.DirectoryInfo(DirectiveTargetPath));
            componentManifest.RemoveDirectoryFromManifest(directoryDeletePath);
        }

        protected override void ExecuteCore()
        {
            // A missing directory is only logged and delete failures are caught as warnings.
            // ExecuteCore therefore returns normally, and Execute still deletes the directive
            // file.
            try
            {
                if (System.IO.Directory.Exists(DirectiveTargetPath))
                {
                    FileSystemUtility.DeleteDirectory(new System.IO.DirectoryInfo(DirectiveTargetPath));
                }
                else
                {
                    TrackIt.Utility.Common.Logging.Log.Info("No directory found to delete: {0}", DirectiveTargetPath);
                }
            }
            catch (Exception e)
            {
                TrackIt.Utility.Common.Logging.Log.Warn(e, "A problem occured while attempting to delete directory: {0}", DirectiveTargetPath);
            }
        }
    }
}
