/*
 * Checks that settings survive a rebuild and that pickers keep their choice. The first test
 * changes palette, date format and a shortcut on the open settings, then closes them. It builds a
 * second MainViewModel from the settings file and the same databases and reads the values back.
 * The second test opens the privacy category in a shown SettingsView and tries a language file. It
 * picks 100 years in the living-years combo box and checks that both choices remain.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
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
        // Each new value is the first option that differs from the current one, so the checks
        // after reloading cannot pass on defaults.
        var palette = settings.ColorOptions.First(c => c.Id != settings.Colors.Id);
        var format = settings.Dates.Formats.First(f => f != settings.Dates.SelectedFormat);
        var key = new KeyGesture(Key.F8, KeyModifiers.Control);
        main.IsSettingsOpen = true;
        settings.Colors = palette;
        settings.Dates.SelectedFormat = format;
        // Recording starts on the first row of the first group, and Record must return true when
        // it takes Ctrl+F8.
        settings.Shortcuts.Groups[0].Rows[0].RecordCommand.Execute(null);
        Assert.True(settings.Shortcuts.Record(key));
        // Closing the settings saves them.
        main.IsSettingsOpen = false;

        // Building a new MainViewModel from the settings file checks what was written, not the
        // live objects.
        var again = new MainViewModel(SettingsService.FromFile(app.Paths.SettingsFile), new AppearanceService(),
            app.Databases).Settings;
        Assert.Equal(palette.Id, again.Colors.Id);
        Assert.Equal(format.Id, again.Dates.SelectedFormat.Id);
        Assert.Contains(again.Shortcuts.Groups[0].Rows[0].Keys, k => k.Gesture == key);
    });

    [Fact]
    public Task PickersKeepTheChoiceThatReplacesTheirList() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var main = app.ViewModel;
        await main.Databases.OpenSampleCommand.ExecuteAsync(null);
        var privacy = main.Settings.Privacy!;
        // The test waits until the privacy settings report a database before it uses their year
        // options.
        await Headless.Until(() => privacy.HasDatabase);
        main.IsSettingsOpen = true;
        main.Settings.ShowCategory("privacy");
        var window = new Window { Content = new SettingsView { DataContext = main } };
        window.Show();

        // A tried file joins the language list.
        var po = Path.Combine(app.Paths.Root, "trial.po");
        // A minimal PO header whose only entry sets the language to nb.
        File.WriteAllText(po, "msgid \"\"\nmsgstr \"\"\n\"Language: nb\\n\"\n");
        main.Settings.Language.TryFile(po);
        // Choosing years on the picker renews its list.
        var years = window.GetVisualDescendants().OfType<ComboBox>().Single(c => c.SelectedItem is LivingYearsOption);
        years.SelectedItem = privacy.YearsOptions.Single(o => o.Years == 100);
        // The fixed 300 ms delay gives the picker change time to reach the database before the
        // checks.
        await Task.Delay(300);

        Assert.True(main.Settings.Language.IsTryingFile);
        Assert.Equal(100, (await app.Databases.ReadLivingRuleAsync()).Years);
    });
}
