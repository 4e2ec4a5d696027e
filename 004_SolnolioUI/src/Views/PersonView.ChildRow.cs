using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    // ───────────────── XAML-backed row containers ─────────────────

    /// <summary>
    /// One child row. It holds the relation template, the link-edit template and a grip
    /// button. The grip's flyout moves the child up or down or sorts the children by
    /// birth date.
    /// </summary>
    private Control BuildChildRow()
    {
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
        };
        // The child-row class lets styles target these rows.
        row.Classes.Add("child-row");

        var relation = new ContentControl();
        row.Children.Add(relation);
        // An empty Binding passes the row's own DataContext through, so the Relative template
        // receives the whole row item.
        relation.Bind(ContentControl.ContentProperty, new Binding());
        relation.ContentTemplate = this.FindResource("Relative") as IDataTemplate;

        var linkEdit = new ContentControl();
        row.Children.Add(linkEdit);
        // Grid.Column 0 is the default, so the relation fills the star column and needs no
        // explicit setter.
        Grid.SetColumn(linkEdit, 1);
        linkEdit.Bind(ContentControl.ContentProperty, new Binding());
        linkEdit.ContentTemplate = this.FindResource("LinkEdit") as IDataTemplate;
        linkEdit.VerticalAlignment = VerticalAlignment.Center;

        var grip = new Button();
        row.Children.Add(grip);
        Grid.SetColumn(grip, 2);
        grip.Classes.Add("flat");
        grip.Classes.Add("square");
        grip.Classes.Add("child-grip");
        // Rows whose item reports CanReorder false show no grip, and so offer no way to open the
        // menu.
        grip.Bind(Visual.IsVisibleProperty, new Binding("CanReorder"));
        grip.VerticalAlignment = VerticalAlignment.Center;
        ToolTip.SetTip(grip, Texts.Person.ReorderChildTip);
        // The screen-reader name is built from the child's Name through the MoveNamed
        // converter, so each grip is told apart from the others.
        grip.Bind(AutomationProperties.NameProperty, new Binding("Name")
        {
            Converter = PersonViewTexts.MoveNamed,
        });

        var menu = new MenuFlyout
        {
            Placement = PlacementMode.BottomEdgeAlignedRight,
        };

        var moveUp = new MenuItem { Header = Texts.Person.MoveUp };
        menu.Items.Add(moveUp);
        // The command lives on the children's order, reached through the row's Order property;
        // FallbackValue null leaves the item without a command while Order is missing.
        moveUp.Bind(MenuItem.CommandProperty, new Binding("Order.MoveUpCommand") { FallbackValue = null });
        // The child's id is the parameter, so the order's command knows which entry to move.
        moveUp.Bind(MenuItem.CommandParameterProperty, new Binding("PersonId"));

        var moveDown = new MenuItem { Header = Texts.Person.MoveDown };
        menu.Items.Add(moveDown);
        moveDown.Bind(MenuItem.CommandProperty, new Binding("Order.MoveDownCommand") { FallbackValue = null });
        moveDown.Bind(MenuItem.CommandParameterProperty, new Binding("PersonId"));

        var separator = new Separator();
        menu.Items.Add(separator);
        // The separator follows the same flag as the sort item, so it never shows above an absent
        // entry.
        separator.Bind(Visual.IsVisibleProperty, new Binding("Order.IsRecorded") { FallbackValue = false });

        var sortByBirthDate = new MenuItem { Header = Texts.Person.SortByBirthDate };
        menu.Items.Add(sortByBirthDate);
        sortByBirthDate.Bind(MenuItem.CommandProperty, new Binding("Order.SortByBirthCommand") { FallbackValue = null });
        sortByBirthDate.Bind(Visual.IsVisibleProperty, new Binding("Order.IsRecorded") { FallbackValue = false });

        grip.Flyout = menu;

        var gripIcon = new Icon();
        grip.Content = gripIcon;
        gripIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Grip"));
        gripIcon.Size = 14;

        return row;
    }
}
