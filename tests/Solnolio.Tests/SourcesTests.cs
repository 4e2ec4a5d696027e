/*
 * Picks a source without citations on the sources page, adds a citation through the citation
 * dialog, and checks that the citation appears in that source's details with the page text typed
 * in.
 */
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public class SourcesTests
{
    [Fact]
    public Task CitationAddedThroughTheCitationDialogShowsUnderItsSource() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var shell = app.ViewModel;
        await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
        shell.GoTo(AppSection.Sources);
        var page = Assert.IsType<SourcesViewModel>(shell.Workspace.ActiveTab.ActivePane.Page);
        page.Attach();
        page.ShowDetails = true;
        // Details must be shown and a source with no citations chosen, so a count of one later can
        // only be the new citation.
        await Headless.Until(() => page.SourceRows.Any(r => r.Citations.Length == 0));
        page.SelectedSource = page.SourceRows.First(r => r.Citations.Length == 0);
        await Headless.Until(() => page.Details is SourceDetails);

        // The command is awaited only after its dialog has been filled in and confirmed.
        var adding = page.AddCitationCommand.ExecuteAsync(null);
        await Headless.Until(() => shell.Dialog is CitationDialogViewModel);
        var dialog = (CitationDialogViewModel)shell.Dialog!;
        dialog.Page = "p. 12, no. 4";
        dialog.ConfirmCommand.Execute(null);
        await adding;

        await Headless.Until(() => page.Details is SourceDetails { Citations.Count: 1 });
        var details = (SourceDetails)page.Details!;
        Assert.Equal(page.SelectedSource!.Id, details.Record.Id);
        Assert.Equal("p. 12, no. 4", details.Citations[0].Page);
    });
}
