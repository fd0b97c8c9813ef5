using System;
using System.Collections.Generic;
using System.IO;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Edits the legacy trackit.ddf data dictionary: one "[TABLE]" section per table and one line
    /// per column, "COLUMN=Type,Required,DefaultValue,MinVal,MaxVal" with an empty field for null.
    /// Lines that are not edited are written back as read, in the encoding and line endings read.
    /// </summary>
    public class LegacyTrackitDDFAdapter : LegacyTextFileAdapter
    {
        public LegacyTrackitDDFAdapter(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Replaces the line of the entry's column in its table's section, or adds it after the
        /// section's last line; a missing section is added after the file's last line.
        /// </summary>
        public void setDDFEntry(DDFEntry entry)
        {
            string line = string.Format("{0}={1},{2},{3},{4},{5}", entry.ColumnName, entry.DDFtype, entry.Required, entry.Defaultvalue, entry.MinVal, entry.MaxVal);

            int section = Lines.FindIndex(l => l.Trim().Equals("[" + entry.TableName + "]", StringComparison.OrdinalIgnoreCase));
            if (section < 0)
            {
                section = AfterLastText(0, Lines.Count);
                Lines.Insert(section, "[" + entry.TableName + "]");
            }

            int end = Lines.FindIndex(section + 1, l => l.TrimStart().StartsWith("["));
            if (end < 0)
            {
                end = Lines.Count;
            }

            int column = Lines.FindIndex(section + 1, end - section - 1, l => l.Split('=')[0].Trim().Equals(entry.ColumnName, StringComparison.OrdinalIgnoreCase));
            if (column < 0)
            {
                Lines.Insert(AfterLastText(section + 1, end), line);
            }
            else
            {
                Lines[column] = line;
            }
        }

        /// <summary>
        /// Index after the last non-blank line in [start, end), or start when there is none.
        /// </summary>
        private int AfterLastText(int start, int end)
        {
            while (end > start && Lines[end - 1].Trim().Length == 0)
            {
                end--;
            }
            return end;
        }
    }
}
