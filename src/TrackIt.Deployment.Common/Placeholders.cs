// PLACEHOLDER: to be replaced by the real implementation (issue 6).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TrackIt.Utility.Common.Logging;
namespace TrackIt.Deployment.Common
{
    public class ProductVersionInfo
    {
        public string VersionNameString { get; }
        public string ReleaseName { get; }
    }
    public class ProductVersionInfoSequence : LinkedList<ProductVersionInfo> { }
    public class DeploymentCatalog
    {
        public DeploymentCatalog(DirectoryInfo root) { throw new NotImplementedException(); }
        public ProductVersionInfoSequence InstallSequence { get; }
        public ProductVersionInfoSequence GetUpdateSequence(string fromVersionNumber, string toVersionNumber) { throw new NotImplementedException(); }
        public DirectoryInfo GetComponentUpdateRoot(ProductVersionInfo from, ProductVersionInfo to, DeployableComponent c) { throw new NotImplementedException(); }
        public ICollection<FileInfo> GetFiles(ProductVersionInfo from, ProductVersionInfo to, DeployableComponent c) { throw new NotImplementedException(); }
    }
    public class BackupSet
    {
        public BackupSet(DirectoryInfo root) { throw new NotImplementedException(); }
        public DirectoryInfo ComponentsDirectory { get; }
        public IDictionary<string, string> Properties { get; }
    }
    public class ConfigurationTemplate
    {
        public ConfigurationTemplate(FileInfo templateFile) { }
        public void ResolveTemplate(DeploymentValues deploymentValues) { throw new NotImplementedException(); }
    }
    public static class DeploymentConstants
    {
        public static readonly LoggingCategory UserMessageLoggingCategory = new LoggingCategory("UserMessage");
        public static void ITMAPopulateInitialServerURLs(string configurationFile, string shareName) { throw new NotImplementedException(); }
        public static void ITMAGenerateInitialMacAuditPackage(string configurationFile, string shareName) { throw new NotImplementedException(); }
    }
    public class DeploymentValues
    {
        public DeploymentValues(FileInfo valuesFile) { throw new NotImplementedException(); }
        public static string NotInstalledVersionNumber { get { return "0"; } }
        public static Encoding GetEncoding(FileInfo file) { throw new NotImplementedException(); }
        public DirectoryInfo SystemRoot { get; }
        public string ServerHostName { get; }
        public string ShareName { get; }
        public DirectoryInfo CommonFilesFolder { get; }
        public string DatabaseServerName { get; }
        public string DatabaseName { get; }
        public string DirectoryImporterUserName { get; }
        public string DirectoryImporterEncryptedPassword { get; }
        public string EnvironmentSuffix { get; }
        public DirectoryInfo AuditDataDirectory { get; }
        public DirectoryInfo ReportsDirectory { get; }
        public DirectoryInfo UserProfilesDirectory { get; }
        public DirectoryInfo FileStorageDataDirectory { get; }
        public FileInfo LicenseFile { get; }
        public DirectoryInfo LegacyServerRoot { get; }
        public DirectoryInfo ServicesRoot { get; }
        public DirectoryInfo ConfigurationDataDirectory { get; }
        public FileInfo TrackItCfgFile { get; }
        public FileInfo TranslatFile { get; }
        public string GetComponentVersionNumber(DeployableComponent c) { throw new NotImplementedException(); }
        public string GetComponentVersionNumberKey(DeployableComponent c) { throw new NotImplementedException(); }
        public void UpdateComponentVersionNumber(string versionNumber, DeployableComponent c) { throw new NotImplementedException(); }
        public void RemoveFromLocallyDeployedComponents(DeployableComponent c) { throw new NotImplementedException(); }
        public void Refresh() { throw new NotImplementedException(); }
        public void UpdateConfiguration(IDictionary<string, string> deploymentProperties, ICollection<FileInfo> files) { throw new NotImplementedException(); }
    }
}
