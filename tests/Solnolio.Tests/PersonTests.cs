/*
 * Drives the person page of the shell headlessly against the bundled sample database. Most tests
 * open the sample and point the active pane at a person found by name. They then act through the
 * page's commands, through the dialogs the shell raises, or through a shown window, and check both
 * what the page shows and what the database stores. A command that opens a dialog is started
 * without being awaited, and the dialog is reached by polling the shell's Dialog property. One
 * test builds a PeopleDirectory on its own and counts its Changed events.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
using Xunit;

namespace Solnolio.Tests;

public class PersonTests
{
    /// <summary>The sample opened on the person page, showing the person first found by the name.</summary>
    private static async Task<PersonViewModel> OpenAsync(TempApp app, string name)
    {
        // The sample must be open before FindPersonsAsync can search it or the pane can show a
        // record from it.
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        // Only the first hit is taken, with a limit of 1, so a name with no match throws here on
        // index 0.
        var id = (await app.Databases.FindPersonsAsync(name, 1))[0];
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        // Checks that a fresh shell starts its active pane on the person page, and casts to that
        // page.
        var page = Assert.IsType<PersonViewModel>(pane.Page);
        page.Attach();
        pane.ShowRecord(id);
        // Loading is asynchronous. Waiting for both the matching PersonId and HasRecord keeps the
        // tests from reading Events or Parents before they are filled.
        await Headless.Until(() => page.PersonId == id && page.HasRecord);
        return page;
    }

    [Fact]
    public Task AnEventEditedInItsDialogIsStoredAndShown() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var page = await OpenAsync(app, "Ivar Aas");
        var birth = page.Events!.First(e => e.Title == "Birth");

        // The task is discarded, not awaited, because it runs until the dialog is closed, and the
        // test does that below.
        _ = page.EditEventCommand.ExecuteAsync(birth);
        await Headless.Until(() => app.ViewModel.Dialog is EventDialogViewModel);
        var dialog = (EventDialogViewModel)app.ViewModel.Dialog!;
        // The date is typed with the month in full. The page is expected to show it with a short
        // month name, and the store keeps it in upper case, as the asserts below check.
        dialog.Date.Text = "12 March 1895";
        dialog.Place.Text = "Tromsø, Norway";
        dialog.ConfirmCommand.Execute(null);

        await Headless.Until(() => page.Events!.Any(e => e.Title == "Birth" && e.Date == "12 Mar 1895"));
        // The stored event is looked up by the edited event's Id, so the edit must change that
        // event rather than add another.
        var stored = (await app.Databases.ReadPersonAsync(page.PersonId!.Value))!.Events.Single(e => e.Id == birth.Id);
        Assert.Equal("12 MAR 1895", stored.DateValue);
        // BirthPlace comes from the edited Birth event, so the new place must show there as well.
        Assert.Contains("Tromsø", page.BirthPlace);
    });

    [Fact]
    public Task AFatherAddedFromThePageIsLinkedAsParent() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var page = await OpenAsync(app, "Ivar Aas");
        // The person starts with no parents, so the single parent found later can only be the one
        // added here.
        Assert.Empty(page.Parents!);

        _ = page.QuickAddCommand.ExecuteAsync(page.QuickActions!.First(a => a.Kind == QuickActionKind.Father));
        await Headless.Until(() => app.ViewModel.Dialog is AddPersonDialogViewModel);
        var dialog = (AddPersonDialogViewModel)app.ViewModel.Dialog!;
        dialog.Name.Given = "Anders";
        dialog.Name.Surname = "Aas";
        // Confirm is not offered until the typed name has been taken up, so the test waits for
        // CanExecute instead of executing at once.
        await Headless.Until(() => dialog.ConfirmCommand.CanExecute(null));
        dialog.ConfirmCommand.Execute(null);

        await Headless.Until(() => page.Parents is [{ Name: "Anders Aas" }]);
        var father = (await app.Databases.FindPersonsAsync("Anders Aas", 1))[0];
        // Reads the relationship graph and not only the page: the new person must be the sole
        // parent.
        Assert.Equal([father], app.Databases.Graph!.Parents(page.PersonId!.Value));
    });

    [Fact]
    public Task EnterInThePeopleSearchOpensTheFirstMatch() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var page = await OpenAsync(app, "Ivar Aas");
        // A real view in a shown window lets the Enter key travel through the search box's own key
        // handling.
        var view = new PersonView { DataContext = page };
        var window = new Window { Content = view, Width = 1400, Height = 900 };
        window.Show();

        page.People.SearchText = "Ingr";
        // Enter is pressed only once there is exactly one match, so the person who should open is
        // known.
        await Headless.Until(() => page.People.Matches.Count == 1);
        // The key press goes to the focused control, so the search box has to hold focus.
        view.FindControl<TextBox>("PeopleSearch")!.Focus();
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, null);

        await Headless.Until(() => page.PersonId == page.People.Matches[0].Id && page.HasRecord);
    });

    [Fact]
    public Task ThePeopleSearchFindsByPartOfAName() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var page = await OpenAsync(app, "Ivar Aas");

        // The page's record search and the People directory's filter are two separate searches,
        // and each is checked in turn.
        page.Search.Text = "Ingr";
        await Headless.Until(() => page.Search.Results.Count > 0);
        Assert.Equal("Ingrid Bakke", Assert.Single(page.Search.Results).Name);

        page.People.SearchText = "Bak";
        // The upper bound shows the filter actually narrowed the list rather than listing
        // everyone.
        await Headless.Until(() => page.People.Matches.Count is > 0 and < 20);
        Assert.All(page.People.Matches, m => Assert.Contains("Bakke", m.Name));
    });

    [Fact]
    public Task AChangeAfterAFullReadingLeavesNoUpdateRunning() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        // Built with default settings and a callback that posts work to the UI thread, so Changed
        // is raised where the test counts it.
        var people = new PeopleDirectory(app.Databases, new PersonPageSettings(), a => Dispatcher.UIThread.Post(a));
        var shown = 0;
        people.Changed += (_, _) => shown++;
        // Use starts the full reading. The wait ends once loading has stopped and people are
        // present.
        people.Use();
        await Headless.Until(() => !people.IsLoading && people.All.Count > 0);

        var id = (await app.Databases.FindPersonsAsync("Ivar Aas", 1))[0];
        var before = shown;
        // A new note is a database change that should bring at least one Changed event.
        await app.Databases.AddNoteAsync(id, new NoteInput("general", "A note"), "note");
        await Headless.Until(() => shown > before);
        before = shown;
        // A further Changed event during a second of quiet would mean an update was still running
        // or repeating.
        await Task.Delay(1000);
        Assert.Equal(before, shown);
        // The counts the filters show follow the change rather than falling to nothing.
        Assert.Equal(people.All.Count, people.Counts.Sexes.Values.Sum());
    });

    [Fact]
    public Task AMarriageIsEnteredForAPartnerAddedOnThePage() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var page = await OpenAsync(app, "Ingrid Bakke");
        _ = page.QuickAddCommand.ExecuteAsync(page.QuickActions!.First(a => a.Kind == QuickActionKind.Partner));
        await Headless.Until(() => app.ViewModel.Dialog is AddPersonDialogViewModel);
        var add = (AddPersonDialogViewModel)app.ViewModel.Dialog!;
        add.Name.Given = "Nils";
        add.Name.Surname = "Dahl";
        await Headless.Until(() => add.ConfirmCommand.CanExecute(null));
        add.ConfirmCommand.Execute(null);
        // Waiting for the union means the event dialog will offer the new partner.
        await Headless.Until(() => page.Unions!.Any(u => u.Partner?.Name == "Nils Dahl"));

        _ = page.AddEventCommand.ExecuteAsync(null);
        await Headless.Until(() => app.ViewModel.Dialog is EventDialogViewModel);
        var dialog = (EventDialogViewModel)app.ViewModel.Dialog!;
        // MARR selects the marriage type, which the dialog pairs with a partner.
        dialog.SelectedType = dialog.Types.First(t => t.Type.Code == "MARR");
        dialog.SelectedPartner = dialog.Partners.Single(p => p.Name == "Nils Dahl");
        dialog.Date.Text = "4 June 1950";
        dialog.Place.Text = "Bergen, Norway";
        dialog.ConfirmCommand.Execute(null);

        // The marriage is stored on the couple's family and not on the person, so the couple id is
        // taken from the graph's union with the chosen partner.
        var couple = app.Databases.Graph!.FamilyOf(page.PersonId!.Value).Unions
            .Single(u => u.PartnerId == dialog.SelectedPartner.Partner!.Id).CoupleId!.Value;
        await Headless.Until(() => page.Events!.Any(e => e.Title == "Marriage" && e.Date == "4 Jun 1950"));
        var marriage = (await app.Databases.ReadFamilyAsync(couple))!.Events.Single(e => e.Type == "MARR");
        Assert.Equal("4 JUN 1950", marriage.DateValue);
        // Either the resolved place or the recorded text may carry the name, so the first one that
        // is not null is checked.
        Assert.Contains("Bergen", marriage.Place ?? marriage.PlaceRecorded);
    });
}
