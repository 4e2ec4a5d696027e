/*
 * Builds, in code, one row of the parent-conflict merge view: a label plus two radio buttons
 * choosing between the left and right value, with help text and a look-alike panel underneath.
 * Every binding except the button's command reads from the row's DataContext, which must expose
 * Label, Left, Right, Group, UseLeft, UseRight and LookAlike.
 */
using Solnolio.Core.Localization;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    /// <summary>
    /// Returns an unattached control, so the caller must give it the conflict item as its
    /// DataContext before any binding resolves.
    /// </summary>
    private static Control BuildMergeRow()
    {
        // A 140-pixel label column and two equal star columns for the competing values, with a
        // second grid row for the details.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("140,*,*"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            Margin = new Thickness(0, 0, 0, 10),
        };
        row.Classes.Add("merge-row");

        var label = new TextBlock
        {
            FontWeight = FontWeight.Medium,
            TextWrapping = TextWrapping.Wrap,
            [!TextBlock.TextProperty] = new Binding("Label"),
        };
        label.Classes.Add("merge-warning");
        row.Children.Add(label);

        var firstChoice = new RadioButton
        {
            [!RadioButton.GroupNameProperty] = new Binding("Group"),
            [!ToggleButton.IsCheckedProperty] = new Binding("UseLeft"),
            Content = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                [!TextBlock.TextProperty] = new Binding("Left"),
            },
        };
        Grid.SetColumn(firstChoice, 1);
        row.Children.Add(firstChoice);

        var secondChoice = new RadioButton
        {
            [!RadioButton.GroupNameProperty] = new Binding("Group"),
            [!ToggleButton.IsCheckedProperty] = new Binding("UseRight"),
            Content = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                [!TextBlock.TextProperty] = new Binding("Right"),
            },
        };
        Grid.SetColumn(secondChoice, 2);
        row.Children.Add(secondChoice);

        // Row 1, spanning columns 1 and 2, places the details under both choices and leaves the
        // label column empty.
        var details = new StackPanel { Spacing = 6 };
        Grid.SetRow(details, 1);
        Grid.SetColumn(details, 1);
        Grid.SetColumnSpan(details, 2);
        row.Children.Add(details);

        var help = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            Text = Texts.Merge.DisprovenHelp,
        };
        help.Classes.Add("small");
        help.Classes.Add("muted");
        details.Children.Add(help);

        var lookAlike = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            [!Visual.IsVisibleProperty] = new Binding("LookAlike"),
        };
        details.Children.Add(lookAlike);

        var lookAlikeText = new TextBlock
        {
            Text = Texts.Merge.LookAlike,
            VerticalAlignment = VerticalAlignment.Center,
        };
        lookAlikeText.Classes.Add("small");
        lookAlike.Children.Add(lookAlikeText);

        var mergeParents = new Button
        {
            [!Button.CommandProperty] = new Binding("DataContext.MergeParentsFirstCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl),
                },
            },
            [!Button.CommandParameterProperty] = new Binding(),
            Content = new TextBlock { Text = Texts.Merge.MergeThemFirst },
        };
        mergeParents.Classes.Add("outlined");
        AutomationProperties.SetName(mergeParents, Texts.Merge.MergeParentsFirstName);
        lookAlike.Children.Add(mergeParents);

        return row;
    }
}
