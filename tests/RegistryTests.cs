/*
 * Checks registry value storage and the named most-recent list against the library's registry
 * helpers. Load reads up to 256 list entries and keeps only as many as LoadListItems reports.
 */
using System.Linq;
using ClassLib;
using Xunit;

public class RegistryTests
{
    static string[] Load(string item)
    {
        var values = new string[256];
        int count = Registry.LoadListItems(item, null, ref values);
        return values.Take(count).ToArray();
    }

    [Fact]
    public void RegistrySettings_ValuesAndTheMostRecentList()
    {
        Assert.False(Registry.KeyExists(null, "Missing"));
        Assert.Equal("fallback", Registry.GetValueFromRegistry(null, "Missing", "fallback"));
        Assert.True(Registry.SetValueToRegistry("\\Sub", "Name", "value"));
        Assert.True(Registry.KeyExists("\\Sub", "Name"));
        Assert.Equal("value", Registry.GetValueFromRegistry("\\Sub", "Name", ""));

        Assert.True(Registry.SaveListItem("Recent", "A", true));
        // New items go to the front of the list. Saving "a" after "A" keeps a single entry in A's
        // old place, now in lowercase, so the list reads c, b, a.
        Assert.True(Registry.SaveListItem("Recent", "b", false));
        Assert.True(Registry.SaveListItem("Recent", "c", false));
        Assert.True(Registry.SaveListItem("Recent", "a", false));
        Assert.Equal(new[] { "c", "b", "a" }, Load("Recent"));

        Assert.True(Registry.DeleteListItem("Recent", "b"));
        Assert.Equal(new[] { "c", "a" }, Load("Recent"));
        // Deleting an entry that is not in the list returns false.
        Assert.False(Registry.DeleteListItem("Recent", "zzz"));
        Assert.True(Registry.SaveListItem("Recent", "d", false));
        Assert.Equal(new[] { "d", "c", "a" }, Load("Recent"));
        // A null item clears the whole list.
        Assert.True(Registry.DeleteListItem("Recent", null));
        Assert.Empty(Load("Recent"));

        Assert.True(Registry.SetValueToRegistry("\\Files0", "Path", "x"));
        Assert.True(Registry.SetValueToRegistry("\\Files1", "Path", "y"));
        var values = new string[256];
        // With a value name, the numbered subkeys Files0 and Files1 are read in order and the
        // count is returned.
        Assert.Equal(2, Registry.LoadListItems("Files", "Path", ref values));
        Assert.Equal("y", values[1]);
    }
}
