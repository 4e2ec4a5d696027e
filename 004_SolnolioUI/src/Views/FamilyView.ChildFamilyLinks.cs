/*
 * Builds the controls that link to a family's child families: a spaced stack panel to hold the
 * links, and one flat button per link that reads its link item through bindings. Clicking the
 * button runs the enclosing UserControl's OpenFamilyCommand with the item as parameter. The button
 * shows a family icon, the name text and, when HasCount is true, a count chip.
 */
using System;

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;

using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia.VisualTree;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

#pragma warning disable CA1001
public partial class FamilyView : UserControl
#pragma warning restore CA1001
{
    private static Panel BuildChildFamiliesPanel()
    {
        return new StackPanel { Spacing = 4 };
    }

    private Control BuildChildFamilyLink()
    {
        var button = new Button();
        button.Classes.Add("flat");
        button.Classes.Add("child-family-link");
        // The command comes from the nearest UserControl ancestor's DataContext, because the
        // button's own DataContext is the link item.
        button.Bind(Button.CommandProperty, new Binding("DataContext.OpenFamilyCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // A binding with an empty path passes the whole link item as the parameter.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(AutomationProperties.NameProperty, new Binding("ToolTip"));

        // Column 0 holds the icon, column 1 stretches for the name, and column 2 holds the count
        // chip.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
        button.Content = grid;

        var icon = new Icon { Size = 14 };
        icon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Family"));
        icon.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
        grid.Children.Add(icon);

        var name = new NameBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(name, 1);
        name.Classes.Add("child-family-name");
        name.Bind(NameBlock.PersonNameProperty, new Binding("Name"));
        name.Bind(NameBlock.TextProperty, new Binding("Text"));
        grid.Children.Add(name);

        var chip = new Border();
        Grid.SetColumn(chip, 2);
        chip.Classes.Add("chip");
        chip.Bind(Visual.IsVisibleProperty, new Binding("HasCount"));
        ToolTip.SetTip(chip, Texts.Family.ChildCountTip);
        var count = new TextBlock();
        count.Bind(TextBlock.TextProperty, new Binding("Count"));
        chip.Child = count;
        grid.Children.Add(chip);

        return button;
    }
}
