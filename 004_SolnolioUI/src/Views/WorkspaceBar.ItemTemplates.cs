/*
 * Builds, in code, the controls the workspace bar shows for saved templates and open tabs, and the
 * panels that hold them. Each row's DataContext is its item, and an empty binding passes that item
 * as the command parameter. The commands themselves come from the DataContext of an enclosing
 * list, found through ListCommand or BuildCloseButton. Tabs in the strip and rows of the "all
 * tabs" list share BuildTabName and BuildCloseButton. They differ only in which ancestor type
 * supplies the close command.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class WorkspaceBar : UserControl
{
    /// <summary>The row shown for each saved template.</summary>
    public IDataTemplate TemplateRowTemplate => new FuncDataTemplate<object>((_, _) => BuildTemplateRow());

    /// <summary>
    /// A saved template's row: a button that picks it by its name and
    /// sections, and a button on the right that deletes it.
    /// </summary>
    private Control BuildTemplateRow()
    {
        // The delete button is added first and docked right, so the pick button, added last, fills
        // the rest of the row as the DockPanel's last child. Adding them in the other order would
        // let the delete button take the spare width.
        var row = new DockPanel();
        row.Classes.Add("all-tabs-row");

        var delete = new Button();
        row.Children.Add(delete);
        DockPanel.SetDock(delete, Dock.Right);
        delete.Classes.Add("tab-close");
        delete.Margin = new Thickness(4, 0, 0, 0);
        delete.VerticalAlignment = VerticalAlignment.Center;
        // Rows whose item reports IsOwn as false keep the pick button but show no delete
        // button.
        delete.Bind(Visual.IsVisibleProperty, new Binding("IsOwn"));
        ToolTip.SetTip(delete, Texts.Workspace.DeleteTemplate);
        AutomationProperties.SetName(delete, Texts.Workspace.DeleteTemplate);
        delete.Bind(Button.CommandProperty, ListCommand("DeleteTemplateCommand"));
        // An empty binding passes the template item itself, so DeleteTemplateCommand receives the
        // whole template rather than its name or index.
        delete.Bind(Button.CommandParameterProperty, new Binding());

        var trash = new Solnolio.UI.Controls.Icon();
        delete.Content = trash;
        // FindResource reads the icon once when the row is built, unlike the tab strip panel's
        // resource bindings, which keep following changes.
        trash[Solnolio.UI.Controls.Icon.DataProperty] = this.FindResource("Solnolio.Icon.Trash");
        trash.Size = 12;

        var pick = new Button();
        row.Children.Add(pick);
        pick.Classes.Add("menu-row");
        pick.Bind(AutomationProperties.NameProperty, new Binding("Name"));
        pick.Bind(Button.CommandProperty, ListCommand("ApplyTemplateCommand"));
        pick.Bind(Button.CommandParameterProperty, new Binding());

        var lines = new StackPanel();
        pick.Content = lines;

        var name = new TextBlock();
        lines.Children.Add(name);
        name.Classes.Add("template-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));

        var sections = new TextBlock();
        lines.Children.Add(sections);
        sections.Classes.Add("template-sections");
        sections.Bind(TextBlock.TextProperty, new Binding("Sections"));

        return row;
    }

    /// <summary>
    /// Both list panels are plain vertical stacks that share the "all-tabs" style class.
    /// </summary>
    private static Panel BuildTemplatesPanel() => new StackPanel { Classes = { "all-tabs" } };

    private static Panel BuildAllTabsPanel() => new StackPanel { Classes = { "all-tabs" } };

    /// <summary>The strip's panel: tabs share the width and hide what doesn't fit.</summary>
    private Panel BuildTabListPanel()
    {
        var panel = new Solnolio.UI.Controls.TabStripPanel { Spacing = 4 };
        // Each property is bound to a resource observable instead of being read once, so the
        // minimum tab width, hover brush and corner radius follow any later change to those
        // resources.
        panel[!Solnolio.UI.Controls.TabStripPanel.MinItemWidthProperty] = panel.GetResourceObservable("Solnolio.Size.WorkspaceTabMinWidth").ToBinding();
        panel[!Solnolio.UI.Controls.TabStripPanel.HoverBrushProperty] = panel.GetResourceObservable("Solnolio.Brush.Surface").ToBinding();
        panel[!Solnolio.UI.Controls.TabStripPanel.HoverCornerRadiusProperty] = panel.GetResourceObservable("Solnolio.Radius.Control").ToBinding();
        return panel;
    }

    /// <summary>A tab in the strip: its section's icon, the name(s) it shows and a close button.</summary>
    private Control BuildTabItem(WorkspaceTabViewModel tab)
    {
        var row = new DockPanel();
        row.Bind(ToolTip.TipProperty, new Binding("Title"));

        var icon = new Solnolio.UI.Controls.SectionIcon { VerticalAlignment = VerticalAlignment.Center };
        DockPanel.SetDock(icon, Dock.Left);
        icon.Bind(Solnolio.UI.Controls.SectionIcon.SectionProperty, new Binding("Left.Section"));
        row.Children.Add(icon);

        // The order matters: the icon is docked left, BuildCloseButton docks the close button
        // right, and the name is added last so it fills the space between them.
        row.Children.Add(BuildCloseButton(typeof(ListBox)));
        row.Children.Add(BuildTabName("tab-title"));
        return row;
    }

    /// <summary>A row of the "all tabs" list: pick the tab, or close it.</summary>
    private Control BuildAllTabsRow(WorkspaceTabViewModel tab)
    {
        var row = new DockPanel();
        row.Classes.Add("all-tabs-row");
        // This row looks for CloseTabCommand on the nearest ItemsControl ancestor, while a strip
        // tab passes ListBox and so looks for the nearest ListBox instead.
        row.Children.Add(BuildCloseButton(typeof(ItemsControl)));

        var pick = new Button();
        pick.Classes.Add("menu-row");
        pick.Classes.Add("pick-tab");
        // The "current" class is on while the tab's IsSelected is true, marking the selected tab
        // in the list.
        pick.BindClass("current", new Binding("IsSelected"), null);
        pick.Bind(AutomationProperties.NameProperty, new Binding("Title"));
        pick.Bind(Button.CommandProperty, ListCommand("SelectTabCommand"));
        pick.Bind(Button.CommandParameterProperty, new Binding());
        var content = new DockPanel();
        var icon = new Solnolio.UI.Controls.SectionIcon { VerticalAlignment = VerticalAlignment.Center };
        DockPanel.SetDock(icon, Dock.Left);
        icon.Bind(Solnolio.UI.Controls.SectionIcon.SectionProperty, new Binding("Left.Section"));
        content.Children.Add(icon);
        content.Children.Add(BuildTabName(null));
        pick.Content = content;
        row.Children.Add(pick);
        return row;
    }

    private static Solnolio.UI.Controls.NameBlock BuildTabName(string? style)
    {
        var name = new Solnolio.UI.Controls.NameBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(7, 0, 7, 0) };
        // All-tabs rows pass null and get no extra class, while strip tabs pass "tab-title".
        if (style is not null) name.Classes.Add(style);
        name.Bind(Solnolio.UI.Controls.NameBlock.PersonNameProperty, new Binding("Left.RecordName"));
        // When a tab has no Right side the path cannot resolve, and the null fallback leaves the
        // second name and text empty, so only the left record's name shows.
        name.Bind(Solnolio.UI.Controls.NameBlock.SecondNameProperty, new Binding("Right.RecordName") { FallbackValue = null });
        name.Bind(Solnolio.UI.Controls.NameBlock.JoinerProperty, new Binding("TitleJoiner"));
        name.Bind(Solnolio.UI.Controls.NameBlock.FirstTextProperty, new Binding("Left.Title"));
        name.Bind(Solnolio.UI.Controls.NameBlock.SecondTextProperty, new Binding("Right.Title") { FallbackValue = null });
        name.Bind(Solnolio.UI.Controls.NameBlock.TextProperty, new Binding("Title"));
        return name;
    }

    /// <summary>
    /// The list argument is the ancestor type whose DataContext holds CloseTabCommand. The tooltip
    /// comes from the enclosing MainView's DataContext and falls back to the plain close text when
    /// it cannot be resolved, while the automation name always stays that fixed text.
    /// </summary>
    private Button BuildCloseButton(Type list)
    {
        var close = new Button { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
        DockPanel.SetDock(close, Dock.Right);
        close.Classes.Add("tab-close");
        close.Bind(ToolTip.TipProperty, new Binding("DataContext.CloseTabToolTip")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(MainView) },
            FallbackValue = Texts.Workspace.CloseTab,
        });
        AutomationProperties.SetName(close, Texts.Workspace.CloseTab);
        close.Bind(Button.CommandProperty, new Binding("DataContext.CloseTabCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = list },
        });
        close.Bind(Button.CommandParameterProperty, new Binding());
        var glyph = new Solnolio.UI.Controls.Icon { Size = 12 };
        glyph[Solnolio.UI.Controls.Icon.DataProperty] = this.FindResource("Solnolio.Icon.Close");
        close.Content = glyph;
        return close;
    }

    /// <summary>A command of the workspace that holds the list.</summary>
    private static Binding ListCommand(string command) =>
        new($"DataContext.{command}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ItemsControl) },
        };
}
