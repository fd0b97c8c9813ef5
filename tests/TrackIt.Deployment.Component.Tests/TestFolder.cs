using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TrackIt.Deployment.Common;

namespace TrackIt.Deployment.Component.Tests
{
    /// <summary>
    /// A fresh folder under the temporary folder, deleted on Dispose. Relative paths may use
    /// backslashes as the library does (MONO_IOMAP=all resolves them).
    /// </summary>
    internal sealed class TestFolder : IDisposable
    {
        public DirectoryInfo Root { get; }

        public TestFolder()
        {
            Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tidc-" + Guid.NewGuid().ToString("N")));
        }

        public string PathOf(string relativePath)
        {
            return Path.Combine(Root.FullName, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public DirectoryInfo Dir(string relativePath)
        {
            return Directory.CreateDirectory(PathOf(relativePath));
        }

        public FileInfo Write(string relativePath, string text, Encoding encoding = null)
        {
            string path = PathOf(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, encoding ?? new UTF8Encoding(false));
            return new FileInfo(path);
        }

        public string Read(string relativePath)
        {
            return File.ReadAllText(PathOf(relativePath));
        }

        public bool Exists(string relativePath)
        {
            return File.Exists(PathOf(relativePath)) || Directory.Exists(PathOf(relativePath));
        }

        /// <summary>
        /// Writes the values file "values.properties" with SystemRoot set to the folder "root"
        /// (created) and the given name=value lines, and loads it.
        /// </summary>
        public DeploymentValues Values(params string[] lines)
        {
            Dir("root");
            FileInfo file = Write("values.properties",
                string.Join("\n", new[] { "SystemRoot=" + PathOf("root") }.Concat(lines)) + "\n");
            return new DeploymentValues(file);
        }

        /// <summary>
        /// Writes the catalog folder "catalog" with InstallSequence.txt listing the given
        /// "version=ReleaseName" lines after the not-installed state, and loads it.
        /// </summary>
        public DeploymentCatalog Catalog(params string[] releases)
        {
            Write(@"catalog\InstallSequence.txt",
                string.Join("\n", new[] { DeploymentValues.NotInstalledVersionNumber + "=NotInstalled" }.Concat(releases)) + "\n");
            return new DeploymentCatalog(Dir("catalog"));
        }

        /// <summary>
        /// Writes an installed file both under SystemRoot ("root") and among the files that the
        /// catalog's step folder (such as "NotInstalledToAquila") ships for the component, so that
        /// the component's manifest lists it.
        /// </summary>
        public void Install(string stepFolder, DeployableComponent component, string relativePath, string text)
        {
            Write(Path.Combine("root", relativePath), text);
            Write(Path.Combine("catalog", stepFolder, component.ToString(), relativePath), text);
        }

        /// <summary>
        /// Runs the release step from the component's recorded version to the next release as an
        /// installer does: in a fresh working folder holding a copy of the component's installed
        /// files, in the Install context from the not-installed state and in Update otherwise.
        /// </summary>
        public bool Update(DeploymentValues values, DeploymentCatalog catalog, DeployableComponent component)
        {
            string fromVersionNumber = values.GetComponentVersionNumber(component);
            LinkedListNode<ProductVersionInfo> from = catalog.InstallSequence.First;
            while (from.Value.VersionNameString != fromVersionNumber)
            {
                from = from.Next;
            }

            DirectoryInfo workingDirectory = Dir("work-" + Guid.NewGuid().ToString("N"));
            ComponentManifest.Build(catalog, from.Value, component).CopyFiles(values.SystemRoot, workingDirectory);
            ReleaseUpdateContext context = fromVersionNumber == DeploymentValues.NotInstalledVersionNumber
                ? ReleaseUpdateContext.Install
                : ReleaseUpdateContext.Update;

            return ReleaseUpdater.Create(values, catalog, from.Value, from.Next.Value, component, context).Update(workingDirectory);
        }

        public void Dispose()
        {
            try
            {
                Root.Refresh();
                if (Root.Exists)
                {
                    foreach (FileInfo file in Root.GetFiles("*", SearchOption.AllDirectories))
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
                    Root.Delete(true);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
