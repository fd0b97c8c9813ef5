using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// A configuration file template ("web.config.template"): each ${Name} in it stands for the
    /// deployment value of that name.
    /// </summary>
    public class ConfigurationTemplate
    {
        private static readonly Regex ValueReference = new Regex(@"\$\{(\w+)\}");

        private readonly FileInfo _templateFile;

        public ConfigurationTemplate(FileInfo templateFile)
        {
            _templateFile = templateFile;
        }

        /// <summary>
        /// Writes the file named like the template without ".template", beside it, with the
        /// values filled in. Throws when a named value does not exist.
        /// </summary>
        public void ResolveTemplate(DeploymentValues deploymentValues)
        {
            Encoding encoding = DeploymentValues.GetEncoding(_templateFile);
            string template = File.ReadAllText(_templateFile.FullName, encoding);
            string resolved = ValueReference.Replace(template, match => deploymentValues.GetValue(match.Groups[1].Value));

            File.WriteAllText(Path.ChangeExtension(_templateFile.FullName, null), resolved, encoding);
        }
    }
}
