/*
 * Drives the application shell through TempApp. One test opens the sample, shows a person in the
 * active pane, and checks that the pane title follows the loaded name. Another adds a person
 * straight through the databases with a history text. It then walks undo and redo, checking that
 * the record disappears and comes back. The last shows a MainView and makes three tabs. Ctrl+Tab
 * and Ctrl+Shift+Tab must cycle tabs with wrap-around, while plain Tab must move only the focus.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
using Xunit;

namespace Solnolio.Tests;

public class ShellTests
{
    [Fact]
    public Task TheSampleOpensOnThePersonPage() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        var ole = Assert.Single(await app.Databases.FindPersonsAsync("Ole Haugen", 1));

        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        var page = Assert.IsType<PersonViewModel>(pane.Page);
        page.Attach();
        pane.ShowRecord(ole);
        // ShowRecord is not awaited, so both the id and HasRecord are polled before the name is
        // read.
        await Headless.Until(() => page.PersonId == ole && page.HasRecord);

        Assert.Contains("Haugen", page.Name);
        Assert.Equal(page.Name, pane.Title);
    });

    [Fact]
    public Task AnEditIsUndoneAndRedone() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var shell = app.ViewModel;
        await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
        // Opening the sample must leave no step to undo.
        Assert.False(shell.CanUndo);

        var id = await app.Databases.AddPersonAsync(new PersonInput("F", null,
            new NameInput(NameTypes.Birth.Type, NameTypes.Birth.Phrase, new NameParts(Given: "Ingrid", Surname: "Lien")), null, null, null),
            Texts.ShellHistory.AddedPerson("Ingrid Lien"));
        // The add goes through the databases, not the shell, so undo becomes available only later
        // and is polled.
        await Headless.Until(() => shell.UndoCommand.CanExecute(null));

        await shell.UndoCommand.ExecuteAsync(null);
        Assert.Null(await app.Databases.ReadPersonAsync(id));
        await Headless.Until(() => shell.RedoCommand.CanExecute(null));

        await shell.RedoCommand.ExecuteAsync(null);
        Assert.NotNull(await app.Databases.ReadPersonAsync(id));
        // After redo, the undo tooltip names the history text that was passed with the add.
        Assert.Contains("Ingrid Lien", shell.UndoToolTip);
    });

    [Fact]
    public Task CtrlTabSwitchesTabsAndTabMovesTheFocus() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var workspace = app.ViewModel.Workspace;
        var window = new Window { Content = new MainView(), DataContext = app.ViewModel };
        window.Show();
        workspace.NewTabCommand.Execute(null);
        workspace.NewTabCommand.Execute(null);
        var tabs = workspace.Tabs;
        // Two new tabs plus the starting one make three, and the newest becomes active.
        Assert.Equal(3, tabs.Count);
        Assert.Same(tabs[2], workspace.ActiveTab);

        window.KeyPress(Key.Tab, RawInputModifiers.Control, PhysicalKey.Tab, null);
        // Ctrl+Tab from the last tab wraps to the first, and Ctrl+Shift+Tab from the first wraps
        // back to the last.
        Assert.Same(tabs[0], workspace.ActiveTab);
        window.KeyPress(Key.Tab, RawInputModifiers.Control | RawInputModifiers.Shift, PhysicalKey.Tab, null);
        Assert.Same(tabs[2], workspace.ActiveTab);
        // The focused element is kept so the plain Tab press can be shown to move focus while the
        // active tab stays the same.
        var focused = window.FocusManager!.GetFocusedElement();
        window.KeyPress(Key.Tab, RawInputModifiers.None, PhysicalKey.Tab, null);
        Assert.Same(tabs[2], workspace.ActiveTab);
        Assert.NotSame(focused, window.FocusManager.GetFocusedElement());
    });
}
