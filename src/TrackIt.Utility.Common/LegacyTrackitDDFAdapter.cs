// PLACEHOLDER: to be replaced by the real implementation (issue 5).
using System;
using System.IO;
namespace TrackIt.Utility.Common
{
    public enum DDFType { DDFIndex }
    public class DDFEntry
    {
        public DDFEntry(string tableName, string columnName, DDFType ddfType, bool required, string defaultValue, int? minVal, int? maxVal) { }
        public string TableName { get; }
        public string ColumnName { get; }
        public DDFType DDFtype { get; }
        public bool Required { get; }
        public string Defaultvalue { get; }
        public int? MinVal { get; }
        public int? MaxVal { get; }
    }
    public class LegacyTrackitDDFAdapter
    {
        public LegacyTrackitDDFAdapter(Stream stream) { throw new NotImplementedException(); }
        public void setDDFEntry(DDFEntry entry) { throw new NotImplementedException(); }
        public void SaveStream(Stream stream) { throw new NotImplementedException(); }
    }
}
