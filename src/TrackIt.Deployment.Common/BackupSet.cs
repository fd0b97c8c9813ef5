using System.Collections.Generic;
using System.IO;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// A backup made before an update: one folder a component below Components, and the
    /// deployment values as they stood when the set was made, read from the values file that the
    /// caller copies into the set's root.
    /// </summary>
    public class BackupSet
    {
        public const string ValuesFileName = "values.properties";

        private readonly DirectoryInfo _componentsDirectory;
        private readonly IDictionary<string, string> _properties;

        public BackupSet(DirectoryInfo root)
        {
            _componentsDirectory = new DirectoryInfo(Path.Combine(root.FullName, "Components"));
            _properties = PropertiesFile.Read(new FileInfo(Path.Combine(root.FullName, ValuesFileName)));
        }

        public DirectoryInfo ComponentsDirectory
        {
            get { return _componentsDirectory; }
        }

        public IDictionary<string, string> Properties
        {
            get { return _properties; }
        }
    }
}
