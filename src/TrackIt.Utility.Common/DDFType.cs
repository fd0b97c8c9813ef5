namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Field type of a column in the legacy trackit.ddf data dictionary; its name is written as
    /// the type field of the column's line.
    /// </summary>
    public enum DDFType
    {
        /// <summary>
        /// The column is an index.
        /// </summary>
        DDFIndex,
    }
}
