/*
 * Builds the copy-note dialog as a five-row grid: a title, help text, a search box, a list area
 * and a button row. Every piece of data comes from bindings against the dialog's DataContext.
 * Pressing Enter in the search box runs the same ConfirmCommand as the confirm button.
 * FindSearchIcon supplies the search box's icon by looking up a shared resource.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the copy-note dialog's visual tree. Every binding is relative, so the result only
    /// works once its DataContext exposes Title, SearchText, Tasks, Selected, EmptyText,
    /// IsEmpty and the cancel and confirm texts and commands.
    /// </summary>
    private Control BuildCopyNoteDialog()
    {
        // The three Auto rows hold the title, help and search box, the star row gives the list
        // area all remaining height, and the last Auto row holds the buttons.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,*,Auto")
        };
        grid.Classes.Add("dialog");

        var title = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap
        };
        title.Classes.Add("h2");
        // The title has no Grid.SetRow call, so it stays in row 0.
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        grid.Children.Add(title);

        var help = new TextBlock
        {
            Text = Texts.Research.CopyNoteHelp,
            TextWrapping = TextWrapping.Wrap
        };
        help.Classes.Add("muted");
        Grid.SetRow(help, 1);
        grid.Children.Add(help);

        var search = new TextBox
        {
            PlaceholderText = Texts.Research.SearchPlaceholder
        };
        search.Classes.Add("search");
        Grid.SetRow(search, 2);
        search.Bind(TextBox.TextProperty, new Binding("SearchText"));
        FocusOnShow.SetIsEnabled(search, true);
        AutomationProperties.SetName(search, Texts.Research.Search);

        var searchIcon = new Icon();
        // FindSearchIcon can return null when the resource is not found.
        searchIcon.SetValue(Icon.DataProperty, FindSearchIcon());
        searchIcon.Size = 14.0;
        searchIcon.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
        search.InnerLeftContent = searchIcon;

        var confirmOnEnter = new KeyBinding
        {
            Gesture = KeyGesture.Parse("Enter")
        };
        // A KeyBinding has no DataContext of its own, so the binding uses the search box as its
        // Source and reads ConfirmCommand through that box's DataContext.
        confirmOnEnter.Bind(KeyBinding.CommandProperty, new Binding("DataContext.ConfirmCommand") { Source = search });
        search.KeyBindings.Add(confirmOnEnter);
        grid.Children.Add(search);

        // A Panel overlays its children, so the empty message draws on top of the list. MinHeight
        // keeps the area usable even when there are few or no items.
        var listArea = new Panel
        {
            MinHeight = 240.0
        };
        Grid.SetRow(listArea, 3);

        var tasks = new ListBox();
        tasks.Classes.Add("people-list");
        tasks.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tasks"));
        // ListBox.SelectedItem binds two-way by default, so clicking a row writes the choice back
        // to Selected.
        tasks.Bind(ListBox.SelectedItemProperty, new Binding("Selected"));
        AutomationProperties.SetName(tasks, Texts.Research.CopyNoteTasks);
        // Each CopyNoteTaskChoice shows the status on the right and the title filling the rest of
        // the line. An optional About line below it is hidden when HasAbout is false.
        tasks.ItemTemplate = new FuncDataTemplate<CopyNoteTaskChoice>((_, _) =>
        {
            var status = new TextBlock { [!TextBlock.TextProperty] = new Binding("Status") };
            status.Classes.Add("muted");
            status.Classes.Add("small");
            // Status must be added before the title, because a DockPanel stretches its last child
            // over the space left.
            DockPanel.SetDock(status, Dock.Right);
            var about = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, [!TextBlock.TextProperty] = new Binding("About"), [!Visual.IsVisibleProperty] = new Binding("HasAbout") };
            about.Classes.Add("muted");
            about.Classes.Add("small");
            return new StackPanel
            {
                Spacing = 1,
                Children = { new DockPanel { Children = { status, new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, [!TextBlock.TextProperty] = new Binding("Title") } } }, about },
            };
        });
        listArea.Children.Add(tasks);

        var emptyMessage = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(4.0, 8.0, 4.0, 8.0)
        };
        emptyMessage.Classes.Add("muted");
        emptyMessage.Bind(TextBlock.TextProperty, new Binding("EmptyText"));
        // Only the message's visibility follows IsEmpty, and the ListBox stays in place beneath
        // it.
        emptyMessage.Bind(Visual.IsVisibleProperty, new Binding("IsEmpty"));
        listArea.Children.Add(emptyMessage);
        grid.Children.Add(listArea);

        var buttons = new StackPanel();
        Grid.SetRow(buttons, 4);
        buttons.Classes.Add("dialog-buttons");

        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancel);

        var confirm = new Button();
        confirm.Classes.Add("primary");
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirm);
        grid.Children.Add(buttons);

        return grid;
    }

    /// <summary>
    /// Searches this control's resource scope first, then the application directly. Returns null
    /// when there is no application or neither has the key.
    /// </summary>
    private object? FindSearchIcon()
    {
        if (this.TryFindResource("Solnolio.Icon.Search", out var icon))
        {
            return icon;
        }

        return Application.Current?.FindResource("Solnolio.Icon.Search");
    }
}
