using System.Collections.Generic;

namespace DorreMex.Framework.IO
{
    /// <summary>
    /// A parsed CSV file: RawLines[line][field], header rows included, every row as wide as the
    /// first.
    /// </summary>
    public class CSVFile
    {
        private List<CSVEntry[]> m_RawLines;

        public CSVFile(List<CSVEntry[]> rawLines)
        {
            m_RawLines = rawLines;
        }

        public List<CSVEntry[]> RawLines
        {
            get { return m_RawLines; }
        }
    }
}
