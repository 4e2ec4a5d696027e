/*
 * Builds, in code, the control trees for the sources view's list items and table rows. Each static
 * builder returns a new control whose text, check state, visibility and tooltip are bound by
 * property name to whatever object becomes its data context. Nothing is shared between calls, so
 * every item gets its own controls.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.Models;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class SourcesView : UserControl
{
    /// <summary>
    /// Returns a check box whose content is a horizontal pair of texts, so the bound name and life
    /// text sit inside the check box itself.
    /// </summary>
    private static Control BuildSourceRowItem()
    {
        var checkBox = new CheckBox();
        checkBox.Bind(ToggleButton.IsCheckedProperty, new Binding("IsEnabled"));

        var stackPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6.0
        };
        // The panel is the check box's content, so clicking either text toggles the box as well as
        // clicking the box.
        checkBox.Content = stackPanel;

        var nameText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        nameText.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        stackPanel.Children.Add(nameText);

        var lifeText = new TextBlock();
        lifeText.Classes.Add("people-life");
        lifeText.Bind(TextBlock.TextProperty, new Binding("LifeText"));
        stackPanel.Children.Add(lifeText);

        return checkBox;
    }

    private static Control BuildCandidateItem()
    {
        // Character ellipsis trimming cuts a long name with "…" once the available width runs out,
        // instead of letting it overflow.
        var textBlock = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        textBlock.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        return textBlock;
    }

    private static Control BuildCandidateSelectionItem()
    {
        var textBlock = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        textBlock.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        return textBlock;
    }

    /// <summary>
    /// Returns a five-column row. The columns are declared first, then five children are added in
    /// this order: title stack, languages, franchises, status and scanned time.
    /// </summary>
    private static Control BuildSourcesTableRow()
    {
        var rowPanel = new TableRowPanel { ColumnSpacing = 10.0 };
        rowPanel.Columns.Add(new TableColumn
        {
            Fill = true,
            MinWidth = 140.0
        });
        rowPanel.Columns.Add(new TableColumn
        {
            MinWidth = 70.0,
            MaxShare = 0.25
        });
        rowPanel.Columns.Add(new TableColumn());
        rowPanel.Columns.Add(new TableColumn
        {
            MinWidth = 80.0,
            MaxShare = 0.3
        });
        rowPanel.Columns.Add(new TableColumn());

        // Stacks the title above the people line in the first column, with one unit of spacing
        // between them.
        var titleStack = new StackPanel { Spacing = 1.0 };
        rowPanel.Children.Add(titleStack);

        var titleText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        titleText.Classes.Add("row-title");
        titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleStack.Children.Add(titleText);

        var peopleText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        peopleText.Classes.Add("people-life");
        peopleText.Bind(TextBlock.TextProperty, new Binding("PeopleText"));
        // When HasPeople is false the people line is hidden, and a hidden control takes no space
        // in the stack, so the title stands alone.
        peopleText.Bind(Visual.IsVisibleProperty, new Binding("HasPeople"));
        titleStack.Children.Add(peopleText);

        var languagesText = new TextBlock
        {
            TextTrimming = TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        languagesText.Classes.Add("small");
        languagesText.Bind(TextBlock.TextProperty, new Binding("LanguagesText"));
        rowPanel.Children.Add(languagesText);

        var franchisesText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        franchisesText.Classes.Add("small");
        franchisesText.Bind(TextBlock.TextProperty, new Binding("FranchisesText"));
        rowPanel.Children.Add(franchisesText);

        var statusText = new TextBlock
        {
            TextTrimming = TextTrimming.CharacterEllipsis,
            VerticalAlignment = VerticalAlignment.Center
        };
        statusText.Classes.Add("small");
        statusText.Bind(TextBlock.TextProperty, new Binding("StatusText"));
        rowPanel.Children.Add(statusText);

        var scannedText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        scannedText.Classes.Add("small");
        scannedText.Bind(TextBlock.TextProperty, new Binding("ScannedAgoText"));
        // Hovering the scanned text shows the ScannedAtText value, while the cell itself shows
        // ScannedAgoText.
        scannedText.Bind(ToolTip.TipProperty, new Binding("ScannedAtText"));
        rowPanel.Children.Add(scannedText);

        return rowPanel;
    }
}
