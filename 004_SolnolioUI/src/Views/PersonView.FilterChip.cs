/*
 * Adds a code-built filter chip to PersonView. Each chip's visuals bind to properties of its own
 * DataContext item, while its command binds to the enclosing view's view model.
 */
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Builds one removable filter chip: a colour dot, the filter label and a
    /// close icon. Clicking the chip runs the view model's remove command with
    /// the chip's own item as parameter.
    /// </summary>
    private Control BuildFilterChip()
    {
        var chip = new Button();
        chip.Classes.Add("filter-chip");
        // The chip's own DataContext is the filter item, so the binding climbs to the nearest
        // ancestor UserControl and reads that control's DataContext instead. Without the relative
        // source, the path would resolve against the item.
        chip.Bind(Button.CommandProperty, new Binding("DataContext.Filters.RemoveTagCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl),
            },
        });
        // An empty-path binding passes the whole DataContext item as the command parameter.
        chip.Bind(Button.CommandParameterProperty, new Binding());
        chip.Bind(ToolTip.TipProperty, new Binding("ToolTip"));
        // The tooltip text also serves as the accessible name.
        chip.Bind(AutomationProperties.NameProperty, new Binding("ToolTip"));

        var content = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 5,
        };
        chip.Content = content;

        var dot = new Ellipse();
        dot.Classes.Add("tag-dot");
        dot.Bind(Shape.FillProperty, new Binding("Brush"));
        // The dot is hidden when HasColor is false.
        dot.Bind(IsVisibleProperty, new Binding("HasColor"));
        content.Children.Add(dot);

        var label = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
        };
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        content.Children.Add(label);

        var close = new Icon();
        // The icon geometry is looked up by key through this view's resources once, at build time,
        // rather than bound.
        close.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Close"));
        close.Size = 12;
        content.Children.Add(close);

        return chip;
    }
}
