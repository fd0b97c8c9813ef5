// ITMAGenerateInitialMacAuditPackage below is a plain stand-in: a real Mac installer package
// can't be built here (see README, Stand-ins).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// Deployment-wide constants, and the Mac audit helpers of a fresh install.
    /// </summary>
    public static class DeploymentConstants
    {
        public static readonly LoggingCategory UserMessageLoggingCategory = new LoggingCategory("UserMessage");

        private const string ServerUrlName = "ServerURL";

        /// <summary>
        /// Writes the server URL, built from this machine's host name and the share name, into
        /// the Mac audit configuration file as a name=value line, keeping its other lines.
        /// </summary>
        public static void ITMAPopulateInitialServerURLs(string configurationFile, string shareName)
        {
            string serverUrlLine = ServerUrlName + "=smb://" + Environment.MachineName + "/" + shareName;
            string[] otherLines = File.ReadAllLines(configurationFile)
                .Where(line => !line.StartsWith(ServerUrlName + "=", StringComparison.OrdinalIgnoreCase))
                .ToArray();

            File.WriteAllLines(configurationFile, otherLines.Concat(new[] { serverUrlLine }));
        }

        /// <summary>
        /// STAND-IN: a real Mac installer package can't be built here. This writes, beside the
        /// configuration file, a zip named after the share that holds the configured file.
        /// </summary>
        public static void ITMAGenerateInitialMacAuditPackage(string configurationFile, string shareName)
        {
            string packageFile = Path.Combine(Path.GetDirectoryName(configurationFile), shareName + ".zip");
            File.Delete(packageFile);

            using (ZipArchive package = ZipFile.Open(packageFile, ZipArchiveMode.Create))
            {
                package.CreateEntryFromFile(configurationFile, Path.GetFileName(configurationFile));
            }
        }
    }
}
