/*
 * Instantiates the directive type registered for a file's extension, passing the directive file
 * and root to its two-argument constructor.
 */
using System;
using System.IO;

namespace TrackIt.Deployment.Component
{
    public class ComponentDeploymentDirectiveFactory
    {
        public ComponentDeploymentDirective Create(FileInfo directiveFile, DirectoryInfo root)
        {
            Type type = ComponentDeploymentDirective.FileExtensionMap[directiveFile.Extension];
            var directive = (ComponentDeploymentDirective)Activator.CreateInstance(type, new object[] { directiveFile, root });
            return directive;
        }
    }
}
