using System;
using System.Collections.Generic;
using System.IO;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Edits the legacy translat.txt, a tab-separated table whose first row names the columns:
    /// the English text, then one language code per column (such as de-DE). Each further row holds
    /// one English text and its translations. Rows that are not edited are written back as read,
    /// in the encoding and line endings read.
    /// </summary>
    public class LegacyTranslatTXTAdapter : LegacyTextFileAdapter
    {
        private const char Separator = '\t';

        public LegacyTranslatTXTAdapter(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Gives the cell of the row whose English text is the key, in the language's column,
        /// as stored (quotes included); false when the row, the language or the cell is missing.
        /// </summary>
        public bool TryGetTranslation(string key, string language, out string translation)
        {
            int row;
            int column;
            translation = TryFindCell(key, language, out row, out column) ? Lines[row].Split(Separator)[column] : null;
            return translation != null;
        }

        /// <summary>
        /// Replaces the cell of the row whose English text is the key, in the language's column.
        /// </summary>
        public void setTranslation(string key, string language, string translation)
        {
            int row;
            int column;
            if (!TryFindCell(key, language, out row, out column))
            {
                throw new KeyNotFoundException(string.Format("No [{0}] translation for [{1}].", language, key));
            }
            string[] cells = Lines[row].Split(Separator);
            cells[column] = translation;
            Lines[row] = string.Join(Separator.ToString(), cells);
        }

        private bool TryFindCell(string key, string language, out int row, out int column)
        {
            int languageColumn = Array.FindIndex(Lines[0].Split(Separator), name => name.Equals(language, StringComparison.OrdinalIgnoreCase));
            column = languageColumn;
            row = Lines.FindIndex(1, line =>
            {
                string[] cells = line.Split(Separator);
                return cells[0] == key && languageColumn < cells.Length;
            });
            return column > 0 && row > 0;
        }
    }
}
