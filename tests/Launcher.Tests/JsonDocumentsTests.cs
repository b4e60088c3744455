/*
 * Checks that the launcher's JSON documents read from text through SimpleJSON and write back
 * again. Most tests parse text, render it, parse the result, and compare fields, so a key renamed
 * on only one side fails. Exact-text assertions fix key order, spacing and escaping where the
 * output format matters. The tests also pin lenient input: absent lists read as empty, and items
 * in AvailableBuilds that aren't version strings are dropped. SettingsOverride changes only the
 * keys present in the text.
 */
using System;
using System.IO;
using Launcher.Core;
using Launcher.Core.Client;
using SimpleJSON;
using Xunit;

public class JsonDocumentsTests
{
    [Fact]
    public void PatchDefinitionWithEntriesReadsAndWritesBack()
    {
        PatchDefinition read = new PatchDefinition();
        // TotalSize and the first entry's Size are above the 32-bit range, so both must survive as
        // 64-bit numbers. Attributes 33 is ReadOnly (1) plus Archive (32). The second entry gives
        // only an operation and a path, so every other key must be optional.
        read.Parse(JSONNode.Parse(@"{ ""From"": ""1.0.0"", ""To"": ""1.1.0"", ""Hash"": ""ab12"", ""TotalSize"": 5368709120,
            ""Entries"": [ { ""Operation"": 2, ""RelativePath"": ""Data/level1.dat"", ""Attributes"": 33,
                ""LastWriting"": ""2024-01-31 13:45:00Z"", ""Size"": 3221225472, ""Hash"": ""ff00"" },
                { ""Operation"": 1, ""RelativePath"": ""old.txt"" } ] }"));

        PatchDefinition back = new PatchDefinition();
        // Parsing the rendered text again shows that the writer emits every key the reader needs.
        back.Parse(JSONNode.Parse(read.RenderToJsonString()));

        foreach (PatchDefinition definition in new[] { read, back })
        {
            Assert.Equal("1.0.0", definition.From.ToString());
            Assert.Equal("1.1.0", definition.To.ToString());
            Assert.Equal("ab12", definition.Hash);
            Assert.Equal(5368709120L, definition.TotalSize);
            Assert.Equal(2, definition.Entries.Count);
            PatchDefinitionEntry entry = definition.Entries[0];
            Assert.Equal(PatchOperation.Updated, entry.Operation);
            Assert.Equal("Data/level1.dat", entry.RelativePath);
            Assert.Equal(FileAttributes.ReadOnly | FileAttributes.Archive, entry.Attributes);
            Assert.Equal(new DateTime(2024, 1, 31, 13, 45, 0), entry.LastWriting);
            Assert.Equal(3221225472L, entry.Size);
            Assert.Equal("ff00", entry.Hash);
            Assert.Equal(PatchOperation.Deleted, definition.Entries[1].Operation);
        }
    }

    [Fact]
    public void UpdaterDefinitionEntryWritesTheKeysItReads()
    {
        // Keys in a fixed order with no spaces. The assertion below compares the writer's output
        // with this exact text, so key order and the time format are both pinned.
        string text = "{\"Operation\":3,\"RelativePath\":\"Launcher.exe\",\"Attributes\":1,\"LastWriting\":\"2023-05-06 07:08:09Z\",\"Size\":1024,\"Hash\":\"c0de\"}";
        UpdaterDefinitionEntry entry = new UpdaterDefinitionEntry();
        entry.FromJson(JSONNode.Parse(text));

        // Operation 3 reads as ChangedAttributes.
        Assert.Equal(PatchOperation.ChangedAttributes, entry.Operation);
        Assert.Equal(text, entry.ToJsonString());
    }

    [Fact]
    public void PatchIndexReadsAndWritesBack()
    {
        PatchIndex index = new PatchIndex();
        index.FromJson(JSONNode.Parse("{\"Patches\":[{\"From\":\"1.0.0\",\"To\":\"1.0.1\"},{\"From\":\"1.0.1\",\"To\":\"1.2.0\"}]}"));
        PatchIndex back = new PatchIndex();
        back.FromJson(index.ToJson());

        Assert.Equal(2, back.Patches.Count);
        Assert.Equal("1.0.1", back.Patches[1].From.ToString());
        Assert.Equal("1.2.0", back.Patches[1].To.ToString());

        // An object without Patches replaces the earlier list with an empty one rather than
        // keeping it.
        index.FromJson(JSONNode.Parse("{}"));
        Assert.Empty(index.Patches);
    }

    [Fact]
    public void BuildsIndexKeepsTheVersionStringsInOrderAndSkipsTheRest()
    {
        BuildsIndex index = new BuildsIndex();
        // Only the two strings that parse as versions survive, and they keep their order. The
        // number, the bad string, null and the object are skipped.
        index.FromJson(JSONNode.Parse("{\"AvailableBuilds\":[\"1.2.0\",5,\"not a version\",null,{\"a\":1},\"1.0.0\"]}"));

        Assert.Equal(new[] { "1.2.0", "1.0.0" }, index.AvailableBuilds.ConvertAll(v => v.ToString()));
        // GetFirst and GetLast follow list order, not version order, so 1.2.0 comes first.
        Assert.Equal("1.2.0", index.GetFirst().ToString());
        Assert.Equal("1.0.0", index.GetLast().ToString());
        Assert.True(index.Contains(new Launcher.Core.Versioning.Version(1, 0, 0)));
        IVersion first = new Launcher.Core.Versioning.Version(1, 2, 0), last = new Launcher.Core.Versioning.Version(1, 0, 0), other = new Launcher.Core.Versioning.Version(3, 0, 0);
        // The four positive checks agree that both listed builds are present and 3.0.0 is not. The
        // three negative checks give the opposite answers.
        foreach (Func<IVersion, bool> has in new Func<IVersion, bool>[] { index.HasBuild, index.HasVersion, index.IsListed, index.IsKnown })
            Assert.True(has(first) && has(last) && !has(other));
        foreach (Func<IVersion, bool> lacks in new Func<IVersion, bool>[] { index.IsMissing, index.IsExcluded, index.IsRejected })
            Assert.True(!lacks(first) && !lacks(last) && lacks(other));

        BuildsIndex back = new BuildsIndex();
        back.FromJson(JSONNode.Parse(index.ToJsonString()));
        Assert.Equal(index.AvailableBuilds, back.AvailableBuilds);

        // A single string where an array belongs reads as an empty list.
        back.FromJson(JSONNode.Parse("{\"AvailableBuilds\":\"1.0.0\"}"));
        Assert.Empty(back.AvailableBuilds);
    }

    [Fact]
    public void BuildDefinitionReadsItsEntries()
    {
        // The first entry uses a size above 32 bits and two combined flags. The second leaves
        // Attributes at its default, so both cases must round-trip.
        BuildDefinition definition = new BuildDefinition
        {
            Entries = new[]
            {
                new BuildDefinitionEntry { RelativePath = "bin/a.dll", Size = 3221225472L, Hash = "ab12",
                    LastWriting = new DateTime(2024, 1, 31, 13, 45, 0), Attributes = FileAttributes.ReadOnly | FileAttributes.Archive },
                new BuildDefinitionEntry { RelativePath = "b.txt", Size = 7, Hash = "ff00", LastWriting = new DateTime(2023, 5, 6, 7, 8, 9) }
            }
        };
        BuildDefinition back = new BuildDefinition();
        back.FromJson(JSONNode.Parse(definition.ToJsonString()));

        Assert.Equal(2, back.Entries.Length);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(definition.Entries[i].RelativePath, back.Entries[i].RelativePath);
            Assert.Equal(definition.Entries[i].Size, back.Entries[i].Size);
            Assert.Equal(definition.Entries[i].LastWriting, back.Entries[i].LastWriting);
            Assert.Equal(definition.Entries[i].Hash, back.Entries[i].Hash);
            Assert.Equal(definition.Entries[i].Attributes, back.Entries[i].Attributes);
        }

        // With no Entries key the array becomes empty, not null.
        back.FromJson(JSONNode.Parse("{}"));
        Assert.Empty(back.Entries);
    }

    [Fact]
    public void SettingsOverrideAppliesOnlyTheKeysGiven()
    {
        // The flag set in code must survive a FromJson whose text doesn't mention it.
        SettingsOverride settings = new SettingsOverride { PatcherUpdaterSafeMode = true };
        settings.FromJson(JSONNode.Parse("{\"DebugMode\":true}"));

        Assert.True(settings.DebugMode);
        Assert.True(settings.PatcherUpdaterSafeMode);
        // Both keys are written, in this order, although the parsed text set only one of them.
        Assert.Equal("{\"DebugMode\":true,\"PatcherUpdaterSafeMode\":true}", settings.ToJsonString());

        SettingsOverride back = new SettingsOverride();
        // ToDebugString also yields valid JSON, and parsing it restores both flags.
        back.FromJson(JSONNode.Parse(settings.ToDebugString()));
        Assert.True(back.DebugMode && back.PatcherUpdaterSafeMode);
    }

    [Fact]
    public void SafeModeDefinitionWritesIndentedTextThatReadsBack()
    {
        UpdaterSafeModeDefinition definition = new UpdaterSafeModeDefinition
        {
            ArchiveName = "safe \"mode\".zip",
            ExecutableToRun = "C:\\Games\\Launcher.exe\n"
        };

        // The indented writer puts keys at four spaces and the closing brace at two, with " : "
        // between each key and its value.
        string text = definition.ToJsonString4();
        // Quotes, backslashes and the newline must come out escaped. CRLF is turned into LF first,
        // so the comparison passes whatever line ending the platform writes.
        Assert.Equal("{\n    \"ArchiveName\" : \"safe \\\"mode\\\".zip\",\n    \"ExecutableToRun\" : \"C:\\\\Games\\\\Launcher.exe\\n\"\n  }", text.Replace("\r\n", "\n"));

        UpdaterSafeModeDefinition back = new UpdaterSafeModeDefinition();
        // Reading the escaped text back restores the original characters.
        back.FromJson(JSONNode.Parse(text));
        Assert.Equal(definition.ArchiveName, back.ArchiveName);
        Assert.Equal(definition.ExecutableToRun, back.ExecutableToRun);
    }
}
