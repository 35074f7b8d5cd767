using System.Collections.Generic;

namespace DorreMex.Framework.IO
{
    /// <summary>
    /// A CSV file whose first row names the columns and first column names the lines:
    /// Lines["LineName"]["ColumnName"].
    /// </summary>
    public class CSVFileWithLineAndColumnHeaders : CSVFile
    {
        private Dictionary<string, Dictionary<string, CSVEntry>> m_Lines;

        public CSVFileWithLineAndColumnHeaders(List<CSVEntry[]> rawLines, Dictionary<string, Dictionary<string, CSVEntry>> lines) : base(rawLines)
        {
            m_Lines = lines;
        }

        public Dictionary<string, Dictionary<string, CSVEntry>> Lines
        {
            get { return m_Lines; }
        }
    }
}
