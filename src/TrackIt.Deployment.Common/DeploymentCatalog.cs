using System.Collections.Generic;
using System.IO;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// The deployment package as laid out on disk: InstallSequence.txt lists the releases in
    /// install order, one "version number=release name" a line, the not-installed state first;
    /// the folder FromReleaseToToRelease\Component holds the files of that release step for that
    /// component.
    /// </summary>
    public class DeploymentCatalog
    {
        public const string InstallSequenceFileName = "InstallSequence.txt";

        private readonly DirectoryInfo _root;
        private readonly ProductVersionInfoSequence _installSequence = new ProductVersionInfoSequence();

        public DeploymentCatalog(DirectoryInfo root)
        {
            _root = root;

            foreach (string line in File.ReadAllLines(Path.Combine(root.FullName, InstallSequenceFileName)))
            {
                string[] parts = line.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                {
                    _installSequence.AddLast(new ProductVersionInfo(parts[0].Trim(), parts[1].Trim()));
                }
            }
        }

        public ProductVersionInfoSequence InstallSequence
        {
            get { return _installSequence; }
        }

        /// <summary>
        /// The releases from one version number to another, both included.
        /// </summary>
        public ProductVersionInfoSequence GetUpdateSequence(string fromVersionNumber, string toVersionNumber)
        {
            var updateSequence = new ProductVersionInfoSequence();

            foreach (ProductVersionInfo productVersionInfo in _installSequence)
            {
                if (productVersionInfo.VersionNameString == fromVersionNumber || updateSequence.Count > 0)
                {
                    updateSequence.AddLast(productVersionInfo);

                    if (productVersionInfo.VersionNameString == toVersionNumber)
                    {
                        break;
                    }
                }
            }

            return updateSequence;
        }

        /// <summary>
        /// The folder of the release step for the component, which need not exist.
        /// </summary>
        public DirectoryInfo GetComponentUpdateRoot(ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent)
        {
            string stepDirectoryName = updateFromVersionInfo.ReleaseName + "To" + updateToVersionInfo.ReleaseName;
            return new DirectoryInfo(Path.Combine(_root.FullName, stepDirectoryName, deployableComponent.ToString()));
        }

        /// <summary>
        /// Every file below the step's folder; none when the folder does not exist.
        /// </summary>
        public ICollection<FileInfo> GetFiles(ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent)
        {
            DirectoryInfo componentUpdateRoot = GetComponentUpdateRoot(updateFromVersionInfo, updateToVersionInfo, deployableComponent);

            if (!componentUpdateRoot.Exists)
            {
                return new FileInfo[0];
            }

            return componentUpdateRoot.GetFiles("*", SearchOption.AllDirectories);
        }
    }
}
