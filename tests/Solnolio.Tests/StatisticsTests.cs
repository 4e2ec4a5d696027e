/*
 * Opens the sample's statistics page, waits for its figures, and checks the person and event
 * tiles, whose values are compared as formatted strings.
 */
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class StatisticsTests
{
    [Fact]
    public Task TheSamplesPeopleAndEventsAreCounted() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);

        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        pane.Section = AppSection.Statistics;
        var page = Assert.IsType<StatisticsViewModel>(pane.Page);
        page.Attach();
        await Headless.Until(() => page.HasStatistics);

        Assert.Contains(page.Tiles, t => t.Label == Texts.Common.Persons && t.Value == "73");
        Assert.Contains(page.Tiles, t => t.Label == Texts.Common.Events && t.Value == "140");
    });
}
