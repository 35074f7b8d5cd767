using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace DorreMex.Framework.IO
{
    /// <summary>
    /// Static helpers that split a TextAsset into rows on CRLF and fields on ';', wrapping every
    /// cell in a CSVEntry.
    /// </summary>
    public static class CSVParser
    {
        /// <summary>
        /// Both separators go to Regex.Split, so they are read as regex patterns; a metacharacter
        /// such as '|' here would change how lines split.
        /// </summary>
        private const string FIELD_SEPARATOR = ";";
        /// <summary>
        /// Only CRLF ends a row; a file saved with bare LF becomes one row, and a trailing CRLF
        /// yields a last row made of one empty field.
        /// </summary>
        private const string LINE_ENDING = "\r\n";

        /// <summary>
        /// Parses a raw CSV file
        /// </summary>
        /// <param name="asset">File to parse</param>
        /// <returns>Result of the parsing</returns>
        public static CSVFile ParseCSVFile(TextAsset asset)
        {
            return new CSVFile(RawParseCSVFile(asset));
        }

        /// <summary>
        /// Parses a CSV file where fields in the first line are the keys to access other cells
        /// Accessible through lines[lineIndex]["ColumnName"] or lines[lineIndex][fieldIndex]
        /// </summary>
        /// <param name="asset">File to parse</param>
        /// <returns>Result of the parsing</returns>
        public static CSVFileWithColumnHeaders ParseCSVFileWithColumnHeaders(TextAsset asset)
        {
            List<CSVEntry[]> rawFile = RawParseCSVFile(asset);
            List<Dictionary<string, CSVEntry>> lines = new List<Dictionary<string, CSVEntry>>();
            // Row 0 supplies the column keys and is not added to the lines; a duplicate header
            // keeps only its rightmost column.
            CSVEntry[] columnHeaders = rawFile[0];
            for (int i = 1; i < rawFile.Count; ++i)
            {
                Dictionary<string, CSVEntry> line = new Dictionary<string, CSVEntry>();
                for (int j = 0; j < columnHeaders.Length; ++j)
                {
                    // Rows were sized to the header width when parsed, so rawFile[i][j] is in
                    // range for every row kept.
                    line[columnHeaders[j].StringValue] = rawFile[i][j];
                }
                lines.Add(line);
            }
            return new CSVFileWithColumnHeaders(rawFile, lines);
        }

        /// <summary>
        /// Parses a CSV file where fields in the first column are the keys to access other cells
        /// Accessible through lines["LineName"][fieldIndex - 1]
        /// </summary>
        /// <param name="asset">File to parse</param>
        /// <returns>Result of the parsing</returns>
        public static CSVFileWithLineHeaders ParseCSVFileWithLineHeaders(TextAsset asset)
        {
            List<CSVEntry[]> rawFile = RawParseCSVFile(asset);
            Dictionary<string, CSVEntry[]> lines = new Dictionary<string, CSVEntry[]>();
            // The width of row 0 sets every line's length; the line holds all cells but the first,
            // so a 4-wide file gives 3-cell lines.
            int fieldCount = rawFile[0].Length;

            // Row 0 is included here, so the header row is reachable under its own first cell.
            for (int i = 0; i < rawFile.Count; ++i)
            {
                CSVEntry[] line = new CSVEntry[fieldCount - 1];
                for (int j = 1; j < fieldCount; ++j)
                {
                    line[j - 1] = rawFile[i][j];
                }
                // Add throws on a repeated first-column key, and a trailing empty row would also
                // fight for the key "".
                lines.Add(rawFile[i][0].StringValue, line);
            }

            return new CSVFileWithLineHeaders(rawFile, lines);
        }

        /// <summary>
        /// Parses a CSV file where fields in the first column and lines are the keys to access other cells
        /// Accessible through lines["LineName"]["ColumnName"]
        /// </summary>
        /// <param name="asset">File to parse</param>
        /// <returns>Result of the parsing</returns>
        public static CSVFileWithLineAndColumnHeaders ParseCSVFileWithLineAndColumnHeaders(TextAsset asset)
        {
            List<CSVEntry[]> rawFile = RawParseCSVFile(asset);
            Dictionary<string, Dictionary<string, CSVEntry>> lines = new Dictionary<string, Dictionary<string, CSVEntry>>();
            // Row 0 gives the column keys and each row's first cell gives the line key; column 0
            // is never stored in a line.
            CSVEntry[] columnHeaders = rawFile[0];

            for (int i = 1; i < rawFile.Count; ++i)
            {
                Dictionary<string, CSVEntry> line = new Dictionary<string, CSVEntry>();
                // Starting at 1 leaves the top-left corner cell out of the column keys.
                for (int j = 1; j < columnHeaders.Length; ++j)
                {
                    line[columnHeaders[j].StringValue] = rawFile[i][j];
                }
                lines.Add(rawFile[i][0].StringValue, line);
            }

            return new CSVFileWithLineAndColumnHeaders(rawFile, lines);
        }
        /// <summary>
        /// Returns rows of equal width, fixed by the first row; an extra field in a later row is
        /// dropped, and a missing one throws IndexOutOfRangeException.
        /// </summary>
        private static List<CSVEntry[]> RawParseCSVFile(TextAsset asset)
        {
            string text = asset.text;
            string[] lines = Regex.Split(text, LINE_ENDING);
            List<CSVEntry[]> csvFile = new List<CSVEntry[]>();
            int fieldCount = -1;

            for (int i = 0; i < lines.Length; ++i)
            {
                string[] fields = Regex.Split(lines[i], FIELD_SEPARATOR);
                if (csvFile.Count == 0)
                {
                    // Set only while no row has been added, so this runs for the first row alone.
                    fieldCount = fields.Length;
                }
                CSVEntry[] entry = new CSVEntry[fieldCount];
                for (int j = 0; j < fieldCount; ++j)
                {
                    entry[j] = new CSVEntry(fields[j]);
                }
                csvFile.Add(entry);
            }

            return csvFile;
        }
    }
}
