/*
 * Round-trips application settings through a JSON file, and checks that a damaged file loads as
 * defaults while its text is kept beside it under a .bad suffix.
 */
using Solnolio.Core.Settings;
using Xunit;

namespace Solnolio.Tests;

public class CoreSettingsStoreTests
{
    [Fact]
    public void SavedSettingsReadBack()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var path = Path.Combine(folder, "settings.json");
        try
        {
            var settings = new AppSettings { Language = "nb" };
            settings.Databases.ReopenLast = false;
            settings.Shortcuts["Undo"] = ["Ctrl+Z"];
            SettingsStore.Save(path, settings);

            var read = SettingsStore.Load(path);

            Assert.Equal("nb", read.Language);
            Assert.False(read.Databases.ReopenLast);
            Assert.Equal(["Ctrl+Z"], read.Shortcuts["Undo"]);
            // The file carries camel-case property names with a space after each colon, not the C#
            // property names.
            Assert.Contains("\"reopenLast\": false", File.ReadAllText(path));
        }
        finally
        {
            // Deleted only if present, since the test may fail before anything is written to the
            // folder.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void DamagedSettingsGiveDefaultsAndAreSetAside()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, "{ \"language\": ");
        try
        {
            // The truncated JSON does not make the load throw; the language comes back at its
            // default, and the unreadable text is copied unchanged to the .bad file.
            Assert.Equal("", SettingsStore.Load(path).Language);
            Assert.Equal("{ \"language\": ", File.ReadAllText(path + ".bad"));
        }
        finally
        {
            File.Delete(path);
            File.Delete(path + ".bad");
        }
    }
}
