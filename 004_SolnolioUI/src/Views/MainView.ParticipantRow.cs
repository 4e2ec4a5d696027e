/*
 * Builds one participant row in code: a bordered five-column grid whose controls all bind by path,
 * with no source set, to whatever data context the row inherits. The columns hold an avatar, the
 * name with its lifespan, a position box, the role, and a remove button. Column 3 holds both a
 * fixed role text and a role combo box. Column 4 holds both the remove button and a lock icon.
 * Visibility bindings decide which control of each pair appears.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Each call creates a fresh control tree, so every row gets its own controls and takes its
    /// data only from the DataContext it receives once placed in the visual tree.
    /// </summary>
    private Control BuildParticipantRow()
    {
        var row = new Border();
        row.Classes.Add("participant-row");

        // The name column is the only star column, so it absorbs spare width. The role column is
        // fixed at 120 and the last column at 30, so those cells keep the same width in every row.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,120,30"),
            ColumnSpacing = 10,
        };
        row.Child = grid;

        var avatar = new Border();
        avatar.Classes.Add("avatar-small");
        var personIcon = new Icon
        {
            Size = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        // The icon geometry is looked up once here and assigned as a plain value, so later changes
        // to that resource are not picked up by an existing row.
        personIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Person"));
        avatar.Child = personIcon;
        grid.Children.Add(avatar);

        var nameLife = new DockPanel { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(nameLife, 1);
        nameLife.Classes.Add("name-life");

        var lifespan = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        // The lifespan is docked right and added before the name, so the name, as the DockPanel's
        // last child, fills whatever width remains.
        DockPanel.SetDock(lifespan, Dock.Right);
        lifespan.Classes.Add("muted");
        lifespan.Classes.Add("small");
        lifespan.Bind(TextBlock.TextProperty, new Binding("Life"));
        // When HasLife is false the lifespan is hidden and takes no space, leaving the name the
        // full cell.
        lifespan.Bind(Visual.IsVisibleProperty, new Binding("HasLife"));
        nameLife.Children.Add(lifespan);

        var name = new NameBlock { VerticalAlignment = VerticalAlignment.Center };
        name.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
        name.Bind(NameBlock.TextProperty, new Binding("Name"));
        nameLife.Children.Add(name);
        grid.Children.Add(nameLife);

        var position = new TextBox
        {
            Width = 110,
            VerticalAlignment = VerticalAlignment.Center,
            PlaceholderText = Texts.Events.Position,
        };
        Grid.SetColumn(position, 2);
        position.Bind(TextBox.TextProperty, new Binding("Position"));
        position.Bind(Visual.IsVisibleProperty, new Binding("ShowsPosition"));
        ToolTip.SetTip(position, Texts.Events.PositionTip);
        // The accessible name is computed from the row's Name through a converter, not from the
        // placeholder text.
        position.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = EditorLabels.PositionOf });
        grid.Children.Add(position);

        var roleText = new TextBlock();
        // This shares column 3 with the combo box below; if ShowsRoleText and ChoosesRole were
        // both true, the two would overlap in one cell.
        Grid.SetColumn(roleText, 3);
        roleText.Classes.Add("participant-role");
        roleText.Bind(TextBlock.TextProperty, new Binding("RoleText"));
        roleText.Bind(Visual.IsVisibleProperty, new Binding("ShowsRoleText"));
        grid.Children.Add(roleText);

        var roleChoice = new ComboBox
        {
            PlaceholderText = Texts.Events.ChooseRole,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
        };
        Grid.SetColumn(roleChoice, 3);
        roleChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("Roles"));
        // SelectedItem binds two-way by default, so a choice made here is written back to
        // SelectedRole.
        roleChoice.Bind(ComboBox.SelectedItemProperty, new Binding("SelectedRole"));
        roleChoice.Bind(Visual.IsVisibleProperty, new Binding("ChoosesRole"));
        roleChoice.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = EditorLabels.RoleOf });
        // Each role entry shows its name.
        roleChoice.ItemTemplate = new FuncDataTemplate<RoleChoice>((_, _) => new TextBlock { [!TextBlock.TextProperty] = new Binding("Name") });
        grid.Children.Add(roleChoice);

        var remove = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        Grid.SetColumn(remove, 4);
        remove.Classes.Add("flat");
        remove.Classes.Add("square");
        // Clicking runs RemoveCommand on the row's data context with no command parameter.
        remove.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
        remove.Bind(Visual.IsVisibleProperty, new Binding("CanRemove"));
        ToolTip.SetTip(remove, Texts.Events.RemoveFromEvent);
        remove.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = EditorLabels.Remove });
        var closeIcon = new Icon { Size = 14 };
        closeIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Close"));
        remove.Content = closeIcon;
        grid.Children.Add(remove);

        var lockIcon = new Icon
        {
            Size = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        // This shares column 4 with the remove button; CanRemove and IsLocked decide which of the
        // two is shown.
        Grid.SetColumn(lockIcon, 4);
        lockIcon.Classes.Add("muted");
        lockIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Lock"));
        lockIcon.Bind(Visual.IsVisibleProperty, new Binding("IsLocked"));
        ToolTip.SetTip(lockIcon, Texts.Events.AlwaysTakesPart);
        grid.Children.Add(lockIcon);

        return row;
    }
}
