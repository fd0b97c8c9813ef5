/*
 * Holds one column definition as read-only values fixed by the constructor;
 * LegacyTrackitDDFAdapter.setDDFEntry formats them into the column's line within its table's
 * section.
 */
namespace TrackIt.Utility.Common
{
    /// <summary>
    /// One column definition of the legacy trackit.ddf data dictionary.
    /// </summary>
    public class DDFEntry
    {
        public string TableName { get; }

        public string ColumnName { get; }

        public DDFType DDFtype { get; }

        /// <summary>
        /// Written into the line by bool formatting, as True or False.
        /// </summary>
        public bool Required { get; }

        public string Defaultvalue { get; }

        /// <summary>
        /// A null MinVal, MaxVal or Defaultvalue comes out as an empty field in setDDFEntry's
        /// string.Format.
        /// </summary>
        public int? MinVal { get; }

        public int? MaxVal { get; }

        public DDFEntry(string tableName, string columnName, DDFType ddfType, bool required, string defaultValue, int? minVal, int? maxVal)
        {
            TableName = tableName;
            ColumnName = columnName;
            DDFtype = ddfType;
            Required = required;
            Defaultvalue = defaultValue;
            MinVal = minVal;
            MaxVal = maxVal;
        }
    }
}
