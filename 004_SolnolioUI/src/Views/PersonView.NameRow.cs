namespace Solnolio.UI.Views;

using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Builds one list row in code; every binding except the edit command resolves against the
    /// row's own DataContext, so the item must expose Id, Name, IsEditable, IsPreferred,
    /// Description and Citations.
    /// </summary>
    private static Control BuildPersonRow()
    {
        var row = new Border();
        row.Classes.Add("person-row");
        // Keys the row by the item's Id so FactHighlight can match it against the focused fact.
        row.Bind(FactHighlight.KeyProperty, new Binding("Id"));

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
        };
        row.Child = grid;

        var details = new StackPanel { Spacing = 1 };
        grid.Children.Add(details);

        var titleLine = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
        };
        details.Children.Add(titleLine);

        var editButton = new Button();
        titleLine.Children.Add(editButton);
        editButton.Classes.Add("title-link");
        editButton.Bind(Visual.IsVisibleProperty, new Binding("IsEditable"));
        // The command lives on the enclosing UserControl's view model, not on the row item, so the
        // binding climbs to the nearest UserControl ancestor.
        editButton.Bind(Button.CommandProperty, new Binding("DataContext.EditNameCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl),
            },
        });
        // An empty binding passes the row item itself as the parameter, so the command receives
        // the name to edit.
        editButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(editButton, Texts.Common.Edit);
        editButton.Bind(AutomationProperties.NameProperty, new Binding("Name")
        {
            Converter = PersonViewTexts.EditName,
        });

        var editTitle = new TextBlock { TextWrapping = TextWrapping.Wrap };
        editTitle.Classes.Add("row-title");
        editTitle.Bind(TextBlock.TextProperty, new Binding("Name"));
        editButton.Content = editTitle;

        // Shown instead of the button when IsEditable is false; exactly one of the two titles is
        // visible at a time because the bindings are negated.
        var readOnlyTitle = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
        titleLine.Children.Add(readOnlyTitle);
        readOnlyTitle.Classes.Add("row-title");
        readOnlyTitle.Bind(TextBlock.TextProperty, new Binding("Name") { Mode = BindingMode.OneWay });
        readOnlyTitle.Bind(Visual.IsVisibleProperty, new Binding("!IsEditable"));

        var preferredBadge = new Border();
        titleLine.Children.Add(preferredBadge);
        preferredBadge.Classes.Add("chip");
        preferredBadge.Classes.Add("badge");
        preferredBadge.Bind(Visual.IsVisibleProperty, new Binding("IsPreferred"));
        ToolTip.SetTip(preferredBadge, Texts.Person.PreferredTip);
        preferredBadge.Child = new TextBlock { Text = Texts.Person.Preferred };

        var summary = new TextBlock { TextWrapping = TextWrapping.Wrap };
        details.Children.Add(summary);
        summary.Classes.Add("muted");
        summary.Classes.Add("small");
        summary.Bind(TextBlock.TextProperty, new Binding("Description"));

        var lifeSpan = new TextBlock();
        grid.Children.Add(lifeSpan);
        // Column 1 is the Auto column, so the life span keeps its natural width while the details
        // take the rest.
        Grid.SetColumn(lifeSpan, 1);
        lifeSpan.Classes.Add("muted");
        lifeSpan.Classes.Add("small");
        lifeSpan.Bind(TextBlock.TextProperty, new Binding("Citations"));

        return row;
    }
}
