namespace TrackIt.Deployment.Component.BackupRestores
{
    /// <summary>
    /// Server backup option.
    /// </summary>
    public enum ServerBackupOption
    {
        /// <summary>
        /// With Attachment.
        /// </summary>
        Full = 0,
        /// <summary>
        /// Without Attachment.
        /// </summary>
        ExcludeAttachments,
        /// <summary>
        /// Included Attachment as default.
        /// </summary>
        Default = 0
    }
}
