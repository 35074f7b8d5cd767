namespace DorreMex.Framework.IO
{
    /// <summary>
    /// One cell of a parsed CSV file, holding its text as read.
    /// </summary>
    public class CSVEntry
    {
        private string m_StringValue;

        public CSVEntry(string value)
        {
            m_StringValue = value;
        }

        public string StringValue
        {
            get { return m_StringValue; }
        }
    }
}
