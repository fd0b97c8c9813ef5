/*
 * Deletes the file named by a .DeleteFile marker and marks it obsolete in manifests. For example,
 * bin\old.dll.DeleteFile removes bin\old.dll.
 */
using System;
using TrackIt.Utility.Common;  // for the FileSystemUtility class

namespace TrackIt.Deployment.Component.DeploymentDirectives
{
    using TrackIt.Utility.Common.Logging; // Log class

    public class DeleteFileDirective : ComponentDeploymentDirective
    {
        public const string FileExtension = ".DeleteFile";

        public DeleteFileDirective(System.IO.FileInfo directiveFile, System.IO.DirectoryInfo root)
            : base(directiveFile, root)
        {
        }


        public override void AdjustComponentManifest(ComponentManifest componentManifest)
        {
            // The relative path is removed from the manifest and added to ObsoleteFiles even when
            // the manifest did not list it.
            string deletePath = FileSystemUtility.CreateRelativePath(Root, new System.IO.DirectoryInfo(DirectiveTargetPath));
            componentManifest.RemoveFileFromManifest(deletePath);
        }


        protected override void ExecuteCore()
        {
            // Any failure is caught and logged as a warning, so the directive file is removed
            // afterwards even if the delete did not happen.
            try
            {
                if (System.IO.File.Exists(DirectiveTargetPath))
                {
                    FileSystemUtility.DeleteFile(new System.IO.FileInfo(DirectiveTargetPath));
                }
                else
                {
                    TrackIt.Utility.Common.Logging.Log.Info("No file found to delete: {0}", DirectiveTargetPath);
                }
            }
            catch (Exception e)
            {
                TrackIt.Utility.Common.Logging.Log.Warn(e, "A problem occured while attempting to delete file: {0}", DirectiveTargetPath);
            }
        }
    }
}
