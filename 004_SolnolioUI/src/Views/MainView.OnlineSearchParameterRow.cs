/*
 * Builds, in code, the row for one online search parameter: a label column and an input column
 * whose controls bind by property name to the row's data context. The send-choice combo box has no
 * visibility binding and is always shown. The text box, name-match options, date-format combo box
 * and place-part combo box each appear only while their matching boolean property is true, so one
 * row layout serves every parameter kind. The combo boxes share one item builder that shows each
 * item's Name.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Bindings name a path but no source, so they resolve against whatever DataContext the row
    /// receives, and a misspelt property name is not caught at compile time.
    /// </summary>
    private static Control BuildOnlineSearchParameterRow()
    {
        // The 2*,3* split gives the label two fifths of the width and the inputs three fifths.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("2*,3*"),
            ColumnSpacing = 12,
            Margin = new Thickness(0, 4, 0, 4)
        };

        var label = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            TextWrapping = TextWrapping.Wrap
        };
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        grid.Children.Add(label);

        // Controls hidden through IsVisible take no layout space, so only the inputs for the
        // current parameter kind fill this column.
        var inputs = new StackPanel { Spacing = 6 };
        Grid.SetColumn(inputs, 1);
        grid.Children.Add(inputs);

        var sendChoice = new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            MaxDropDownHeight = 360
        };
        inputs.Children.Add(sendChoice);
        sendChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("Choices"));
        sendChoice.Bind(ComboBox.SelectedItemProperty, new Binding("SelectedChoice"));
        // Using Label as the automation name lets screen readers announce each input with the same
        // text the row shows.
        sendChoice.Bind(AutomationProperties.NameProperty, new Binding("Label"));
        // The builder ignores its arguments; the built TextBlock takes the item as its
        // DataContext, so its Name binding reads from each OnlineSearchSendChoice.
        sendChoice.ItemTemplate = new FuncDataTemplate<OnlineSearchSendChoice>((_, _) => BuildTreeOptionItem());

        var text = new TextBox();
        inputs.Children.Add(text);
        text.Bind(TextBox.TextProperty, new Binding("Text"));
        text.Bind(Visual.IsVisibleProperty, new Binding("IsText"));
        text.Bind(AutomationProperties.NameProperty, new Binding("Label"));

        var textOptions = new WrapPanel();
        inputs.Children.Add(textOptions);
        // Both checkboxes appear or disappear together, only for name facts.
        textOptions.Bind(Visual.IsVisibleProperty, new Binding("IsNameFact"));
        textOptions.ItemSpacing = 12;

        var firstWord = new CheckBox();
        textOptions.Children.Add(firstWord);
        firstWord.Bind(CheckBox.IsCheckedProperty, new Binding("FirstWord"));
        firstWord.Content = Texts.OnlineSearches.OptionFirstWord;

        var wildcard = new CheckBox();
        textOptions.Children.Add(wildcard);
        wildcard.Bind(CheckBox.IsCheckedProperty, new Binding("Wildcard"));
        wildcard.Content = Texts.OnlineSearches.OptionWildcard;

        var treeChoice = new ComboBox();
        inputs.Children.Add(treeChoice);
        treeChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("DateFormats"));
        treeChoice.Bind(ComboBox.SelectedItemProperty, new Binding("SelectedDateFormat"));
        treeChoice.Bind(Visual.IsVisibleProperty, new Binding("IsDateFact"));
        treeChoice.HorizontalAlignment = HorizontalAlignment.Stretch;
        treeChoice.Bind(AutomationProperties.NameProperty, new Binding("Label"));
        treeChoice.ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => BuildTreeOptionItem());

        var secondaryTreeChoice = new ComboBox();
        inputs.Children.Add(secondaryTreeChoice);
        secondaryTreeChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("PlaceParts"));
        secondaryTreeChoice.Bind(ComboBox.SelectedItemProperty, new Binding("SelectedPlacePart"));
        secondaryTreeChoice.Bind(Visual.IsVisibleProperty, new Binding("IsPlaceFact"));
        secondaryTreeChoice.HorizontalAlignment = HorizontalAlignment.Stretch;
        secondaryTreeChoice.Bind(AutomationProperties.NameProperty, new Binding("Label"));
        secondaryTreeChoice.ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => BuildTreeOptionItem());

        return grid;
    }

    /// <summary>
    /// Works for any item type with a Name property, here OnlineSearchSendChoice and TreeOption.
    /// </summary>
    private static Control BuildTreeOptionItem()
    {
        var name = new TextBlock();
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        return name;
    }
}
