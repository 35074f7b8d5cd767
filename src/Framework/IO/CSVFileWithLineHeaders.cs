using System.Collections.Generic;

namespace DorreMex.Framework.IO
{
    /// <summary>
    /// A CSV file whose first column names the lines: Lines["LineName"][fieldIndex - 1].
    /// </summary>
    public class CSVFileWithLineHeaders : CSVFile
    {
        private Dictionary<string, CSVEntry[]> m_Lines;

        public CSVFileWithLineHeaders(List<CSVEntry[]> rawLines, Dictionary<string, CSVEntry[]> lines) : base(rawLines)
        {
            m_Lines = lines;
        }

        public Dictionary<string, CSVEntry[]> Lines
        {
            get { return m_Lines; }
        }
    }
}
