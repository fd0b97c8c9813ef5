using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Base of the adapters of the legacy text files: holds the lines read, and writes them back
    /// in the encoding and line endings read.
    /// </summary>
    public abstract class LegacyTextFileAdapter
    {
        private readonly Encoding _encoding;
        private readonly byte[] _preamble;
        private readonly string _newLine;

        protected List<string> Lines { get; }

        /// <summary>
        /// Reads the whole stream: a byte order mark decides the encoding (and is written back),
        /// else the system code page.
        /// </summary>
        protected LegacyTextFileAdapter(Stream stream)
        {
            byte[] bytes;
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                bytes = memory.ToArray();
            }
            string text;
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.Default, true))
            {
                text = reader.ReadToEnd();
                _encoding = reader.CurrentEncoding;
            }
            _preamble = _encoding.GetPreamble();
            if (!bytes.Take(_preamble.Length).SequenceEqual(_preamble))
            {
                _preamble = new byte[0];
            }
            _newLine = text.Contains("\r\n") ? "\r\n" : "\n";
            Lines = new List<string>(text.Split(new[] { _newLine }, StringSplitOptions.None));
        }

        /// <summary>
        /// Writes all lines to the stream.
        /// </summary>
        public void SaveStream(Stream stream)
        {
            byte[] text = _encoding.GetBytes(string.Join(_newLine, Lines));
            stream.Write(_preamble, 0, _preamble.Length);
            stream.Write(text, 0, text.Length);
        }
    }
}
