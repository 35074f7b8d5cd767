/*
 * Tests BaseScriptableObjectDatabase's static GetAsset through three small subclasses.
 * NameDatabase answers from a string dictionary, while MissingDatabase and MistypedDatabase point
 * GetAsset at a resource that is absent or of another type. The constructor writes JSON resources,
 * whose "$type" names the class to build, into a fresh temporary folder and points Resources.root
 * at it; Dispose restores the old root and deletes the folder. xUnit builds a new instance for
 * each test, so each test gets its own folder.
 */
using System;
using System.IO;
using DorreMex.Framework.EditorTools;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class NameDatabase : BaseScriptableObjectDatabase<string, string, string>
{
    public StringStringDictionary m_Names;
    protected override string InternalGetAsset(string key) { return m_Names[key]; }
}

public class MissingDatabase : BaseScriptableObjectDatabase<int, int, int>
{
    protected override int InternalGetAsset(int key) { return key; }
}

public class MistypedDatabase : BaseScriptableObjectDatabase<long, long, long>
{
    protected override long InternalGetAsset(long key) { return key; }
}

public class DatabaseTests : IDisposable
{
    private readonly string m_OldRoot = Resources.root;
    private readonly string m_Root = Path.Combine(Path.GetTempPath(), "photosphere-tests-" + Guid.NewGuid().ToString("N"));

    public DatabaseTests()
    {
        Directory.CreateDirectory(Path.Combine(m_Root, "Db"));
        File.WriteAllText(Path.Combine(m_Root, "Db", "Names.json"),
            "{ \"$type\": \"" + typeof(NameDatabase).FullName + "\", \"m_Names\": { \"cat\": \"chat\", \"dog\": \"chien\" } }");
        File.WriteAllText(Path.Combine(m_Root, "Db", "Other.json"),
            "{ \"$type\": \"" + typeof(NameDatabase).FullName + "\", \"m_Names\": { \"cat\": \"gatto\" } }");
        File.WriteAllText(Path.Combine(m_Root, "Db", "Notes.txt"), "not a database");
        Resources.root = m_Root;
    }

    public void Dispose()
    {
        Resources.root = m_OldRoot;
        Directory.Delete(m_Root, true);
    }

    [Fact]
    public void GetAsset_LoadsTheDatabaseOnceAndAnswersByKey()
    {
        Assert.Equal("chat", NameDatabase.GetAsset("cat", "Db/Names"));
        // Other.json maps cat to gatto and has no dog, so "chien" shows the database loaded from
        // Db/Names is kept and the second path is not read.
        Assert.Equal("chien", NameDatabase.GetAsset("dog", "Db/Other"));
        // A key missing from the loaded dictionary throws KeyNotFoundException.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => NameDatabase.GetAsset("cow", "Db/Names"));
    }

    [Fact]
    public void GetAsset_ThrowsForAMissingOrMistypedResource()
    {
        // A missing Db/None resource gives NullReferenceException. Notes.txt is plain text, not a
        // database, and gives InvalidCastException.
        Assert.Throws<NullReferenceException>(() => MissingDatabase.GetAsset(1, "Db/None"));
        Assert.Throws<InvalidCastException>(() => MistypedDatabase.GetAsset(1L, "Db/Notes"));
    }
}
