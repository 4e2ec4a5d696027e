using Avalonia.Input;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class SettingsTests
{
    static MainViewModel Start(string path) =>
        new(SettingsService.FromFile(path), new AppearanceService(), new UnavailableDatabaseService(), a => a());

    [Fact]
    public void SettingsChangedOnThePageComeBackAfterARestart()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var path = Path.Combine(folder, "settings.json");
        try
        {
            var main = Start(path);
            var settings = main.Settings;
            var palette = settings.ColorOptions.First(c => c.Id != settings.Colors.Id);
            var format = settings.Dates.Formats.First(f => f != settings.Dates.SelectedFormat);
            var key = new KeyGesture(Key.F8, KeyModifiers.Control);
            main.IsSettingsOpen = true;
            settings.Colors = palette;
            settings.Dates.SelectedFormat = format;
            var row = settings.Shortcuts.Groups[0].Rows[0];
            row.RecordCommand.Execute(null);
            Assert.True(settings.Shortcuts.Record(key));
            // Closing the settings saves them.
            main.IsSettingsOpen = false;

            var again = Start(path).Settings;
            Assert.Equal(palette.Id, again.Colors.Id);
            Assert.Equal(format.Id, again.Dates.SelectedFormat.Id);
            Assert.Contains(again.Shortcuts.Groups[0].Rows[0].Keys, k => k.Gesture == key);
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
