namespace TrackIt.Deployment.Component
{
    /// <summary>
    /// Identifies the execution context of an update command.
    /// </summary>
    public enum UpdateExecutionContext
    {
        /// <summary>
        /// The context is not known.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The update is being prepared.
        /// </summary>
        PrepareUpdate = 1,

        /// <summary>
        /// The update is being committed.
        /// </summary>
        CommitUpdate = 2,
    }
}
