namespace TrackIt.Deployment.Component
{
    /// <summary>
    /// Identifies whether the deployment is a release update or a new install.
    /// </summary>
    public enum ReleaseUpdateContext
    {
        /// <summary>
        /// The context is not known.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The deployment is a new install.
        /// </summary>
        Install = 1,

        /// <summary>
        /// The deployment is a release update.
        /// </summary>
        Update = 2,
    }
}
