/*
 * Builds in code the two row templates the sources view uses, one for a person and one for a
 * source. Each method creates a new TableRowPanel, declares its columns, and then adds one child
 * per column in the order the columns were declared. Each child is a TextBlock bound by property
 * path to the row's inherited DataContext and tagged with style classes. Nothing is shared between
 * calls, so every call returns a separate control tree.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class SourcesView : UserControl
{
    /// <summary>
    /// Row template for a person: name with an optional life span
    /// underneath, followed by two detail columns.
    /// </summary>
    private static Control BuildPersonRow()
    {
        // Three columns are declared, and exactly three children follow in the same order: the
        // name stack, the profile text and the status text.
        var grid = new Solnolio.UI.Controls.TableRowPanel
        {
            ColumnSpacing = 10,
            Columns =
            {
                new Solnolio.UI.Controls.TableColumn { Fill = true,      MinWidth = 140 },
                new Solnolio.UI.Controls.TableColumn { MinWidth = 70,    MaxShare = 0.30 },
                new Solnolio.UI.Controls.TableColumn(),
            }
        };

        // -- Person column --
        var nameBlock = new StackPanel { Spacing = 1 };
        // Bindings resolve against whatever DataContext the row inherits, so each row item needs
        // to expose DisplayName, PeopleLifeSpan, HasPeopleLifeSpan, ProfileUrl and Status.
        var mainName = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("DisplayName"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis
        };
        mainName.Classes.Add("row-title");
        nameBlock.Children.Add(mainName);

        var lifeBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("PeopleLifeSpan"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis
        };
        // HasPeopleLifeSpan controls visibility separately from the text, so when it is false the
        // second line takes no space and the name stands alone in the column.
        lifeBlock[!Avalonia.Visual.IsVisibleProperty] = new Binding("HasPeopleLifeSpan");
        lifeBlock.Classes.Add("people-life");
        nameBlock.Children.Add(lifeBlock);

        // The whole stack is added as a single child, so the name and the life span share the
        // first column instead of taking two.
        grid.Children.Add(nameBlock);

        // -- Profile URL --
        var profileBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("ProfileUrl"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The "small" class here and on the later detail cells lets styles set these cells apart
        // from the "row-title" name.
        profileBlock.Classes.Add("small");
        grid.Children.Add(profileBlock);

        // -- Status --
        var statusBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Status"),
            VerticalAlignment = VerticalAlignment.Center
        };
        // Status is the only cell in this row with no trimming, so long status text is not cut off
        // with an ellipsis.
        statusBlock.Classes.Add("small");
        grid.Children.Add(statusBlock);

        // A new tree is built on every call, so rows never share controls.
        return grid;
    }

    /// <summary>
    /// Row template for a source: title followed by four detail columns.
    /// </summary>
    private static Control BuildSourceRow()
    {
        // Five columns are declared, matching the five TextBlocks added below in the same order:
        // title, type, strength, the tooltip cell and status.
        var grid = new Solnolio.UI.Controls.TableRowPanel
        {
            ColumnSpacing = 10,
            Columns =
            {
                new Solnolio.UI.Controls.TableColumn { Fill = true,      MinWidth = 120 },
                new Solnolio.UI.Controls.TableColumn { MinWidth = 70,    MaxShare = 0.25 },
                new Solnolio.UI.Controls.TableColumn(),
                new Solnolio.UI.Controls.TableColumn { MinWidth = 100,   MaxShare = 0.35 },
                new Solnolio.UI.Controls.TableColumn(),
            }
        };

        // -- Title --
        var mainName = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("DisplayName"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        mainName.Classes.Add("row-title");
        grid.Children.Add(mainName);

        // -- Type --
        var typeBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Type"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        typeBlock.Classes.Add("small");
        grid.Children.Add(typeBlock);

        // -- Strength --
        var strengthBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Strength"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        strengthBlock.Classes.Add("small");
        grid.Children.Add(strengthBlock);

        // -- Weakness (full text in the tooltip) --
        var weaknessBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Weakness"),
            [!Avalonia.Controls.ToolTip.TipProperty] = new Binding("Weakness"),
            TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The text and the tooltip bind the same path, so when trimming shortens the cell,
        // hovering still shows the whole value.
        weaknessBlock.Classes.Add("small");
        grid.Children.Add(weaknessBlock);

        // -- Status --
        var statusBlock = new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Status"),
            VerticalAlignment = VerticalAlignment.Center
        };
        // As in the person row, status is left untrimmed.
        statusBlock.Classes.Add("small");
        grid.Children.Add(statusBlock);

        return grid;
    }
}
