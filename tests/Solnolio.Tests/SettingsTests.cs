using Avalonia.Input;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class SettingsTests
{
    [Fact]
    public Task SettingsChangedOnThePageComeBackAfterARestart() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var main = app.ViewModel;
        var settings = main.Settings;
        var palette = settings.ColorOptions.First(c => c.Id != settings.Colors.Id);
        var format = settings.Dates.Formats.First(f => f != settings.Dates.SelectedFormat);
        var key = new KeyGesture(Key.F8, KeyModifiers.Control);
        main.IsSettingsOpen = true;
        settings.Colors = palette;
        settings.Dates.SelectedFormat = format;
        settings.Shortcuts.Groups[0].Rows[0].RecordCommand.Execute(null);
        Assert.True(settings.Shortcuts.Record(key));
        // Closing the settings saves them.
        main.IsSettingsOpen = false;

        var again = new MainViewModel(SettingsService.FromFile(app.Paths.SettingsFile), new AppearanceService(),
            app.Databases).Settings;
        Assert.Equal(palette.Id, again.Colors.Id);
        Assert.Equal(format.Id, again.Dates.SelectedFormat.Id);
        Assert.Contains(again.Shortcuts.Groups[0].Rows[0].Keys, k => k.Gesture == key);
    });
}
