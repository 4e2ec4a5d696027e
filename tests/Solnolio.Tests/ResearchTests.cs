using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Desktop;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class ResearchTests
{
    [Fact]
    public async Task TaskMovedToAnotherColumnKeepsItsStatus()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            var databases = new DesktopDatabaseService(AppPaths.ForDataFolder(folder));
            await databases.CreateAsync("Research", folder);
            var task = await databases.AddResearchTaskAsync(
                new ResearchTaskInput("Find Anna's baptism", "", "todo", "medium", "", []), "test");
            var main = new MainViewModel(SettingsService.InMemory(), new AppearanceService(), databases, a => a());
            main.GoTo(AppSection.Research);
            var page = (ResearchViewModel)main.Workspace.ActiveTab.ActivePane.Page!;
            page.Attach();
            await Until(() => page.Rows.Count == 1);

            var column = page.BoardColumns.First(c => c.Status != "todo");
            await page.MoveTaskAsync(task, column.Status);

            await Until(() => page.BoardColumns.First(c => c.Status == column.Status).Rows.Any(r => r.Id == task));
            Assert.Equal(task, page.SelectedTask?.Id);
            var stored = (await databases.ReadResearchTasksAsync()).Tasks.Single();
            Assert.Equal(column.Status, stored.Status);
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
