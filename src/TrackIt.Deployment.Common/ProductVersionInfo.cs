namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// One release of the product: the version number recorded for an installed component and the
    /// release's code name, from which ReleaseUpdater builds class names.
    /// </summary>
    public class ProductVersionInfo
    {
        private readonly string _versionNameString;
        private readonly string _releaseName;

        public ProductVersionInfo(string versionNameString, string releaseName)
        {
            _versionNameString = versionNameString;
            _releaseName = releaseName;
        }

        public string VersionNameString
        {
            get { return _versionNameString; }
        }

        public string ReleaseName
        {
            get { return _releaseName; }
        }
    }
}
