using Solnolio.Core.Dates;
using Solnolio.Core.Records;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class ResearchTests
{
    [Fact]
    public Task TaskMovedToAnotherColumnKeepsItsStatus() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var shell = app.ViewModel;
        await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
        var task = await app.Databases.AddResearchTaskAsync(
            new ResearchTaskInput("Find Anna's baptism", "", "todo", "medium", "", []), "test");
        shell.GoTo(AppSection.Research);
        var page = Assert.IsType<ResearchViewModel>(shell.Workspace.ActiveTab.ActivePane.Page);
        page.Attach();
        await Headless.Until(() => page.Rows.Any(r => r.Id == task));

        var column = page.BoardColumns.First(c => c.Status != "todo");
        await page.MoveTaskAsync(task, column.Status);

        await Headless.Until(() => page.BoardColumns.First(c => c.Status == column.Status).Rows.Any(r => r.Id == task));
        Assert.Equal(task, page.SelectedTask?.Id);
        var stored = (await app.Databases.ReadResearchTasksAsync()).Tasks.Single(t => t.Id == task);
        Assert.Equal(column.Status, stored.Status);
    });

    [Fact]
    public void LifeWithoutDeathEndsAtTheLatestDatedEvent()
    {
        var facts = new ResearchFacts(Guid.NewGuid(), false,
            [new(Guid.NewGuid(), "BIRT", false, true, "1850", null, 18500000, true, false, 0),
             new(Guid.NewGuid(), "RESI", false, true, "1880", null, 18800000, true, false, 0)],
            false, false, false);

        // With BIRT at 18500000, RESI at 18800000 and no death fact, the span ends at the RESI
        // value; dividing by 10000 leaves 1880.
        Assert.Equal(1880, Solnolio.Core.History.HistoricalEvents.Life(facts, DateColumns.FromGedcom("2020"))!.Value.To / 10000);
    }
}
