using System.Collections.Generic;

namespace DorreMex.Framework.IO
{
    /// <summary>
    /// A CSV file whose first row names the columns: Lines[lineIndex]["ColumnName"], the header
    /// row left out.
    /// </summary>
    public class CSVFileWithColumnHeaders : CSVFile
    {
        private List<Dictionary<string, CSVEntry>> m_Lines;

        public CSVFileWithColumnHeaders(List<CSVEntry[]> rawLines, List<Dictionary<string, CSVEntry>> lines) : base(rawLines)
        {
            m_Lines = lines;
        }

        public List<Dictionary<string, CSVEntry>> Lines
        {
            get { return m_Lines; }
        }
    }
}
