using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class WorkspaceBar : UserControl
{
    public WorkspaceBar()
    {
        this.InitializeComponent();
    }

    /// <summary>The row shown for each saved template.</summary>
    public IDataTemplate TemplateRowTemplate => new FuncDataTemplate<object>((_, _) => BuildTemplateRow());

    /// <summary>
    /// A saved template's row: a button that picks it by its name and
    /// sections, and a button on the right that deletes it.
    /// </summary>
    private Control BuildTemplateRow()
    {
        // Each row is a dock panel: the delete button docks right, and the pick button, added
        // last, fills what is left.
        var row = new DockPanel();
        row.Classes.Add("all-tabs-row");

        // The delete button is added before the pick button because a dock panel fills with its
        // last child, so this order keeps the pick button widest.
        var delete = new Button();
        row.Children.Add(delete);
        DockPanel.SetDock(delete, Dock.Right);
        delete.Classes.Add("tab-close");
        delete.Margin = new Thickness(4, 0, 0, 0);
        delete.VerticalAlignment = VerticalAlignment.Center;
        // Rows whose item reports CanDelete as false keep the pick button but show no delete
        // button.
        delete.Bind(Visual.IsVisibleProperty, new Binding("CanDelete"));
        ToolTip.SetTip(delete, Texts.Workspace.DeleteTemplate);
        AutomationProperties.SetName(delete, Texts.Workspace.DeleteTemplate);
        // Both commands live on the workspace, not the row's item, so they are looked up on the
        // nearest ItemsControl's data context; the row's item itself goes as the parameter.
        delete.Bind(Button.CommandProperty, ListCommand("DeleteTemplateCommand"));
        delete.Bind(Button.CommandParameterProperty, new Binding());

        var trash = new Solnolio.UI.Controls.Icon();
        delete.Content = trash;
        trash[Solnolio.UI.Controls.Icon.DataProperty] = this.FindResource("Solnolio.Icon.Trash");
        trash.Size = 12;

        var pick = new Button();
        row.Children.Add(pick);
        pick.Classes.Add("menu-row");
        // The pick button's content is two text lines, so screen readers get the template's name
        // from this binding instead.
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
        sections.Bind(TextBlock.TextProperty, new Binding("SectionsText"));

        return row;
    }

    /// <summary>A command of the workspace that holds the list.</summary>
    private static Binding ListCommand(string command) =>
        new($"DataContext.{command}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ItemsControl) },
        };
}
