/*
 * Opens the built-in sample tree in a fresh TempApp for each test and works the family page, the
 * tree chart and the places page through the active pane of the active tab. A test points the pane
 * at a person with ShowRecord, switches Section and takes the page view model the pane then holds.
 * It either attaches that page or shows it in a headless window. Loading is asynchronous, so each
 * step waits with Headless.Until, and persons are found by full name, which ties these tests to
 * the sample's contents.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.VisualTree;
using Solnolio.Core;
using Solnolio.Graph.Layout;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
using Xunit;

namespace Solnolio.Tests;

public class FamilyTreePlacesTests
{
    /// <summary>
    /// Assert.Single fails the test unless the search yields exactly one id.
    /// </summary>
    private static async Task<Guid> Find(TempApp app, string name) =>
        Assert.Single(await app.Databases.FindPersonsAsync(name, 1));

    [Fact]
    public Task ReorderingChildrenIsStored() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        pane.ShowRecord(await Find(app, "Ivar Aas"));
        pane.Section = AppSection.Family;
        var family = Assert.IsType<FamilyViewModel>(pane.Page);
        // The page is attached before the wait, which holds until the record has loaded with three
        // children.
        family.Attach();
        await Headless.Until(() => family.HasRecord && family.Children.Count == 3);
        // The order before the move, kept to compare against.
        var before = family.Children.Select(c => c.PersonId).ToList();

        // The first child is moved down one place.
        await family.ChildOrder!.MoveDownCommand.ExecuteAsync(before[0]);

        // The page reads the family again once the change is written: the first two have swapped.
        await Headless.Until(() => family.Children[0].PersonId == before[1]);
        Assert.Equal([before[1], before[0], before[2]], family.Children.Select(c => c.PersonId));
        // After an explicit move, the child order counts as recorded.
        Assert.True(family.ChildOrder!.IsRecorded);
    });

    [Fact]
    public Task AClickOnAMatchInThePersonChooserMovesTheChart() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        pane.ShowRecord(await Find(app, "Ivar Aas"));
        pane.Section = AppSection.Tree;
        var tree = Assert.IsType<TreeViewModel>(pane.Page);
        // The view is shown in a headless window, so the flyout, the picker and its rows get real
        // controls and layout that pointer input can hit.
        var view = new Solnolio.UI.Views.TreeView { DataContext = tree };
        var window = new Window { Content = view, Width = 1200, Height = 800 };
        window.Show();
        await Headless.Until(() => tree.ShowsStartSearch);

        var chooser = view.FindControl<Button>("PickerButton")!;
        // The flyout is opened directly, then a partial name is typed into the tree's search.
        chooser.Flyout!.ShowAt(chooser);
        tree.Search.Text = "Ingr";
        Button? row = null;
        // The first visible "menu-row" button in the flyout's picker is searched for. Until keeps
        // retrying while the results load, and the lambda assigns row.
        await Headless.Until(() => (row = view.FindControl<PersonPicker>("FlyoutPicker")!.GetVisualDescendants()
            .OfType<Button>().FirstOrDefault(b => b.Classes.Contains("menu-row") && b.IsEffectivelyVisible)) is not null);
        // The flyout lives in its own top level, so the click point is translated into it and the
        // mouse events are sent there.
        var popup = TopLevel.GetTopLevel(row)!;
        var at = row!.TranslatePoint(new Point(10, 10), popup)!.Value;
        popup.MouseDown(at, MouseButton.Left);
        // A press and a release at the same point make a click.
        popup.MouseUp(at, MouseButton.Left);

        var ingrid = await Find(app, "Ingrid Bakke");
        await Headless.Until(() => tree.Layout?.FocusId == ingrid);
        // Choosing a row also closes the flyout.
        Assert.False(chooser.Flyout.IsOpen);
    });

    [Fact]
    public Task TheChartLaysOutTheHomePersonWithParentsAndChildren() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        var per = await Find(app, "Per Haugen");
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        // Right after the sample opens, the pane's page is asserted to be a person page.
        var person = Assert.IsType<PersonViewModel>(pane.Page);
        person.Attach();
        pane.ShowRecord(per);
        await Headless.Until(() => person.PersonId == per && person.HasRecord);
        // The shown person becomes the home person.
        person.ToggleHomeCommand.Execute(null);
        // Another person is shown, so going home has to move the chart's focus.
        pane.ShowRecord(await Find(app, "Ivar Aas"));

        pane.Section = AppSection.Tree;
        var tree = Assert.IsType<TreeViewModel>(pane.Page);
        tree.Attach();
        // Go home is only enabled once the tree page knows the home person.
        await Headless.Until(() => tree.GoHomeCommand.CanExecute(null));
        tree.GoHomeCommand.Execute(null);
        await Headless.Until(() => tree.Layout?.FocusId == per);

        // Each card carries a role; the home person must be the single focus card, with the named
        // parents among the ancestors and the named children among the descendants.
        var cards = tree.Layout!.Cards;
        Assert.Equal(per, cards.Single(c => c.Role == TreeCardRole.Focus).PersonId);
        var ancestors = cards.Where(c => c.Role == TreeCardRole.Ancestor).Select(c => c.PersonId).ToList();
        Assert.Contains(await Find(app, "Arne Haugen"), ancestors);
        Assert.Contains(await Find(app, "Gunn Aas"), ancestors);
        var descendants = cards.Where(c => c.Role == TreeCardRole.Descendant).Select(c => c.PersonId).ToList();
        Assert.Contains(await Find(app, "Jonas Haugen"), descendants);
        Assert.Contains(await Find(app, "Martin Lie"), descendants);
        Assert.Equal("Per Haugen", tree.FocusName);
    });

    [Fact]
    public Task EditingAPlacesParentMovesItInTheHierarchy() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var shell = app.ViewModel;
        await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
        var pane = shell.Workspace.ActiveTab.ActivePane;
        pane.Section = AppSection.Places;
        var places = Assert.IsType<PlacesViewModel>(pane.Page);
        places.Attach();
        // Waits until the place rows have loaded before selecting one by name.
        await Headless.Until(() => places.Rows.Any(r => r.Name == "Sjøby"));
        places.SelectedPlace = places.Rows.Single(r => r.Name == "Sjøby");
        await Headless.Until(() => places.Details?.Name == "Sjøby");
        // Before the parent is added, the place as it was in that year does not mention the
        // parent.
        places.Details!.ThenYear = "1900";
        Assert.DoesNotContain("Testvik", places.Details.ThenText);

        // The command is started but not awaited, because it waits on the chooser dialog that the
        // next lines fill in and confirm.
        var adding = places.AddParentCommand.ExecuteAsync(null);
        var chooser = Assert.IsType<PlaceChooserDialogViewModel>(shell.Dialog);
        chooser.SearchText = "Testvik";
        chooser.Selected = chooser.Results.Single(r => r.Title == "Testvik");
        // The link is limited to a period, which the year checks below test from both sides.
        chooser.Period!.Text = "from 1838 to 1963";
        chooser.ConfirmCommand.Execute(null);
        await adding;

        // Sjøby now lay within Testvik in that period, and the place as it was then says so.
        await Headless.Until(() => places.Details is { HasParents: true });
        Assert.Contains("Testvik", Assert.Single(places.Details!.Parents).Parent);
        places.Details.ThenYear = "1900";
        Assert.StartsWith("Sjøby, Testvik", places.Details.ThenText);
        // A year outside the period drops the parent again.
        places.Details.ThenYear = "1990";
        Assert.DoesNotContain("Testvik", places.Details.ThenText);
    });
}
