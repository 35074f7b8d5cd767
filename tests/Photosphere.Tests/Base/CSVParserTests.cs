/*
 * Checks CSVParser's four modes on semicolon-separated TextAssets: raw rows, rows keyed by the
 * first row's column names, rows keyed by their first cell, and both keys together. It then shows
 * how rows are split and which inputs throw.
 */
using System;
using DorreMex.Framework.IO;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class CSVParserTests
{
    private const string Table = "name;x;y\r\nfoo;1;2\r\nbar;3;4";

    [Fact]
    public void Parse_GivesRowsAndEveryHeaderedLookup()
    {
        CSVFile raw = CSVParser.ParseCSVFile(new TextAsset(Table));
        // The raw mode keeps the header as row 0, so [2][1] is bar's x, 3.
        Assert.Equal(3, raw.RawLines.Count);
        Assert.Equal("3", raw.RawLines[2][1].StringValue);

        CSVFileWithColumnHeaders byColumn = CSVParser.ParseCSVFileWithColumnHeaders(new TextAsset(Table));
        // Column headers are taken out of the lines, leaving two rows.
        Assert.Equal(2, byColumn.Lines.Count);
        Assert.Equal("4", byColumn.Lines[1]["y"].StringValue);

        CSVFileWithLineHeaders byLine = CSVParser.ParseCSVFileWithLineHeaders(new TextAsset(Table));
        // Each row is keyed by its first cell and that cell is dropped, so bar's index 0 is 3; the
        // header row is kept under "name".
        Assert.Equal("3", byLine.Lines["bar"][0].StringValue);
        Assert.Equal("y", byLine.Lines["name"][1].StringValue);

        CSVFileWithLineAndColumnHeaders both = CSVParser.ParseCSVFileWithLineAndColumnHeaders(new TextAsset(Table));
        Assert.Equal("2", both.Lines["foo"]["y"].StringValue);
        // With both, the header row and the first column serve only as keys, not as entries.
        Assert.False(both.Lines.ContainsKey("name"));
        Assert.False(both.Lines["foo"].ContainsKey("name"));
    }

    [Fact]
    public void Rows_SplitOnCrlfOnlyAndTakeTheFirstRowsWidth()
    {
        CSVFile lf = CSVParser.ParseCSVFile(new TextAsset("a;b\nc;d"));
        // Only CRLF ends a row, so a bare LF stays inside the cell "b\nc" and the text is one row.
        Assert.Single(lf.RawLines);
        Assert.Equal("b\nc", lf.RawLines[0][1].StringValue);

        CSVFile extra = CSVParser.ParseCSVFile(new TextAsset("a;b\r\n1;2;3"));
        // Later rows are cut to the first row's two cells, dropping the third.
        Assert.Equal(2, extra.RawLines[1].Length);

        // For a repeated column name, the later column wins, giving 2.
        Assert.Equal("2", CSVParser.ParseCSVFileWithColumnHeaders(new TextAsset("a;a\r\n1;2")).Lines[0]["a"].StringValue);
    }

    [Fact]
    public void Parse_ThrowsOnShortRowsTrailingLineEndAndRepeatedLineKeys()
    {
        // A row shorter than the header throws, and so does a trailing CRLF, which makes an empty
        // last row.
        Assert.Throws<IndexOutOfRangeException>(() => CSVParser.ParseCSVFile(new TextAsset("a;b\r\n1")));
        Assert.Throws<IndexOutOfRangeException>(() => CSVParser.ParseCSVFile(new TextAsset("a;b\r\n1;2\r\n")));
        Assert.Throws<ArgumentException>(() => CSVParser.ParseCSVFileWithLineHeaders(new TextAsset("k;v\r\nx;1\r\nx;2")));
        Assert.Throws<ArgumentException>(() => CSVParser.ParseCSVFileWithLineAndColumnHeaders(new TextAsset("k;v\r\nx;1\r\nx;2")));
    }
}
