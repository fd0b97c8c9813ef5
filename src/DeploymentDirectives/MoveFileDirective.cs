/*
 * Moves the file named by a .MoveFile marker to the Destination value stored inside that marker,
 * both on disk and in manifests.
 */
using System.Collections.Generic;
using TrackIt.Utility.Common;  // for FileSystemUtility class

namespace TrackIt.Deployment.Component.DeploymentDirectives
{
    using TrackIt.Utility.Common.Logging; // Log class

    public class MoveFileDirective : ComponentDeploymentDirective
    {
        public const string FileExtension = ".MoveFile";
        private const string DestinationKey = "Destination";

        public MoveFileDirective(System.IO.FileInfo directiveFile, System.IO.DirectoryInfo root)
            : base(directiveFile, root)
        {
        }

        public override void AdjustComponentManifest(ComponentManifest componentManifest)
        {
            string moveFrom = FileSystemUtility.CreateRelativePath(Root, new System.IO.DirectoryInfo(DirectiveTargetPath));
            IDictionary<string, string> parameters = LoadParameters();
            // Destination is used unchanged as a manifest entry, so it has to be written relative
            // to the update root in the same form as the other entries.
            string moveTo = parameters[DestinationKey];
            componentManifest.MoveFileInManifest(moveFrom, moveTo);
        }

        protected override void ExecuteCore()
        {
            IDictionary<string, string> parameters = LoadParameters();
            string destination = parameters[DestinationKey];
            // Destination is relative to Root; for example, a root of C:\Root with Destination
            // bin\new.dll gives C:\Root\bin\new.dll.
            string destinationPath = System.IO.Path.Combine(Root.FullName, destination);

            // Unlike the delete directives, this method catches no exceptions. An exception from
            // File.Move reaches Execute, which logs it and keeps the directive file, while a
            // missing source only logs a warning.
            if (System.IO.File.Exists(DirectiveTargetPath))
            {
                System.IO.File.Move(DirectiveTargetPath, destinationPath);
            }
            else
            {
                TrackIt.Utility.Common.Logging.Log.Warn("Unable to move file {0}. The source file does not exist.", DirectiveTargetPath);
            }
        }
    }
}
