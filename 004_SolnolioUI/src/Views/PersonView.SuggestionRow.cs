/*
 * Builds, in code, the visual for one suggestion in the person view: a grid with wrapping text, an
 * add button and a dismiss button. Text, tooltips and accessible names bind to the suggestion
 * item, while button visibility and commands go through ViewModelBinding with the CanEdit and
 * command paths. Both buttons send the item itself as their command parameter.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// These paths resolve against each row's DataContext, the suggestion item itself, so the item
    /// type must expose Label and Title.
    /// </summary>
    private const string SuggestionTextPath = "Label";
    private const string SuggestionDetailPath = "Title";
    /// <summary>
    /// These three paths are passed to ViewModelBinding instead of a plain Binding on the item.
    /// </summary>
    private const string CanEditPath = "CanEdit";
    private const string AddSuggestionCommandPath = "MakeSuggestionTaskCommand";
    private const string DismissSuggestionCommandPath = "DismissSuggestionCommand";

    /// <summary>Builds one suggestion row: its text, an add button and a dismiss button.</summary>
    private Control BuildSuggestionRow()
    {
        // Column 0 takes the remaining width so long text wraps, and the two Auto columns size to
        // the buttons.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            ColumnSpacing = 4,
        };
        row.Classes.Add("suggestion-row");
        row.Bind(ToolTip.TipProperty, new Binding(SuggestionDetailPath));

        // The TextBlock sets no column, so it stays in column 0.
        var text = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        };
        text.Classes.Add("muted");
        text.Bind(TextBlock.TextProperty, new Binding(SuggestionTextPath));
        row.Children.Add(text);

        var add = new Button();
        Grid.SetColumn(add, 1);
        add.Classes.Add("flat");
        add.Bind(Visual.IsVisibleProperty, ViewModelBinding(CanEditPath));
        add.Bind(Button.CommandProperty, ViewModelBinding(AddSuggestionCommandPath));
        // An empty Binding resolves to the DataContext itself, so the command gets the whole
        // suggestion item, not just its label.
        add.Bind(Button.CommandParameterProperty, new Binding());
        add.Bind(ToolTip.TipProperty, new Binding(SuggestionDetailPath) { Converter = PersonViewTexts.AddSuggestionTip });
        add.Bind(AutomationProperties.NameProperty, new Binding(SuggestionDetailPath) { Converter = PersonViewTexts.AddSuggestion });

        var addContent = new StackPanel();
        addContent.Classes.Add("navitem");
        var plus = new Icon { Size = 14 };
        // FindResource looks up the icon geometry from this view's resources.
        plus.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));
        addContent.Children.Add(plus);
        addContent.Children.Add(new TextBlock
        {
            Text = Texts.Person.TaskButton,
            Margin = new Thickness(4, 0, 0, 0),
        });
        add.Content = addContent;
        row.Children.Add(add);

        var dismiss = new Button();
        Grid.SetColumn(dismiss, 2);
        dismiss.Classes.Add("flat");
        dismiss.Classes.Add("square");
        dismiss.Bind(Visual.IsVisibleProperty, ViewModelBinding(CanEditPath));
        dismiss.Bind(Button.CommandProperty, ViewModelBinding(DismissSuggestionCommandPath));
        dismiss.Bind(Button.CommandParameterProperty, new Binding());
        // The dismiss tooltip is fixed text, but its accessible name is built from Label, whereas
        // the add button's name comes from Title.
        ToolTip.SetTip(dismiss, Texts.Person.DismissTip);
        dismiss.Bind(AutomationProperties.NameProperty, new Binding(SuggestionTextPath) { Converter = PersonViewTexts.Dismiss });

        var close = new Icon { Size = 14 };
        close.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Close"));
        dismiss.Content = close;
        row.Children.Add(dismiss);

        return row;
    }
}
