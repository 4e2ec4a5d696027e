using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Desktop;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class SourcesTests
{
    [Fact]
    public async Task CitationAddedThroughTheCitationDialogShowsUnderItsSource()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            var databases = new DesktopDatabaseService(AppPaths.ForDataFolder(folder));
            await databases.CreateAsync("Sources", folder);
            var source = await databases.AddSourceAsync(new SourceInput("Parish register of Vang"), "test");
            var main = new MainViewModel(SettingsService.InMemory(), new AppearanceService(), databases, a => a());
            main.GoTo(AppSection.Sources);
            var page = (SourcesViewModel)main.Workspace.ActiveTab.ActivePane.Page!;
            page.Attach();
            await Until(() => page.SourceRows.Count == 1);
            page.ShowDetails = true;
            page.SelectedSource = page.SourceRows[0];
            await Until(() => page.Details is SourceDetails);

            var adding = page.AddCitationCommand.ExecuteAsync(null);
            await Until(() => main.Dialog is CitationDialogViewModel);
            var dialog = (CitationDialogViewModel)main.Dialog!;
            dialog.Page = "p. 12, no. 4";
            dialog.ConfirmCommand.Execute(null);
            await adding;

            await Until(() => page.Details is SourceDetails { Citations.Count: 1 });
            var details = (SourceDetails)page.Details!;
            Assert.Equal(source, details.Record.Id);
            Assert.Equal("p. 12, no. 4", details.Citations[0].Page);
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    private static async Task Until(Func<bool> condition)
    {
        for (var waited = 0; !condition(); waited += 20)
        {
            if (waited > 10000) throw new TimeoutException();
            await Task.Delay(20);
        }
    }
}
