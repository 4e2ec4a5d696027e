using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static Control BuildChoicePair()
    {
        var panel = new StackPanel
        {
            Spacing = 4,
            Margin = new Thickness(0, 0, 0, 10)
        };

        var caption = new TextBlock();
        caption.Classes.Add("small");
        caption.Classes.Add("muted");
        // Paths resolve against the inherited data context, which must supply Label, both texts
        // and both selection flags.
        caption.Bind(TextBlock.TextProperty, new Binding("Label"));
        panel.Children.Add(caption);

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*"),
            ColumnSpacing = 16
        };
        grid.Children.Add(CreateChoice("TakesFirst", "First", 0));
        grid.Children.Add(CreateChoice("TakesSecond", "Second", 1));
        panel.Children.Add(grid);

        return panel;
    }

    private static RadioButton CreateChoice(string checkedPath, string textPath, int column)
    {
        // Keeps both radio marks level when one text wraps to more lines than the other.
        var choice = new RadioButton
        {
            VerticalAlignment = VerticalAlignment.Top
        };
        Grid.SetColumn(choice, column);
        choice.Bind(RadioButton.IsCheckedProperty, new Binding(checkedPath));
        // Grouping by caption keeps both choices mutually exclusive; another pair with the same
        // Label on this screen would join this group.
        choice.Bind(RadioButton.GroupNameProperty, new Binding("Label"));

        var text = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap
        };
        text.Bind(TextBlock.TextProperty, new Binding(textPath));
        choice.Content = text;

        return choice;
    }
}
