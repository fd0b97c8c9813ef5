using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Fixes the case of the element names that the later steps' XPaths address in the
    /// configuration data files, since XPath matches names case-sensitively.
    /// </summary>
    public class FixXmlCaseCommand : ComponentUpdateCommand
    {
        private const string ConfigurationDataFolder = @"Track-It! Services\ConfigurationData";

        /// <summary>
        /// The element names as the XPaths of the later steps spell them.
        /// </summary>
        private static readonly string[] ElementNames = { "configuration", "rampComponent", "addIns", "section" };

        public FixXmlCaseCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext)
            : base(appliesToComponent, updateExecutionContext)
        {
        }

        /// <summary>
        /// Renames every element whose name matches one of ElementNames except in case to that
        /// spelling, in each xml file below the configuration data folder of root. Only the files
        /// with a renamed element are saved, and their whitespace is kept.
        /// </summary>
        public static void ExecuteTransform(DirectoryInfo root)
        {
            DirectoryInfo configurationData = new DirectoryInfo(Path.Combine(root.FullName, ConfigurationDataFolder));
            // A backup root whose catalog ships no configuration data has nothing to fix.
            if (!configurationData.Exists)
            {
                return;
            }

            foreach (FileInfo file in configurationData.GetFiles("*.xml", SearchOption.AllDirectories))
            {
                XDocument document = XDocument.Load(file.FullName, LoadOptions.PreserveWhitespace);
                bool changed = false;
                foreach (XElement element in document.Descendants())
                {
                    string name = ElementNames.FirstOrDefault(n => string.Equals(n, element.Name.LocalName, StringComparison.OrdinalIgnoreCase));
                    if (name != null && name != element.Name.LocalName)
                    {
                        element.Name = element.Name.Namespace + name;
                        changed = true;
                    }
                }

                if (changed)
                {
                    Log.Debug("Fixed the case of element names in {0}", file.FullName);
                    document.Save(file.FullName, SaveOptions.DisableFormatting);
                }
            }
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            ExecuteTransform(executionDirectory);
            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }
    }
}
