using Solnolio.Graph;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    public PersonMergeView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Templates ignore the item and build a fresh control tree each time; values come from
    /// bindings against the row's DataContext.
    /// </summary>
    public static FuncDataTemplate<object> FieldRowTemplate { get; } = new((_, _) => BuildFieldRow());

    public static FuncDataTemplate<object> NoteLineTemplate { get; } = new((_, _) => BuildNoteLine());

    private static Control BuildFieldRow()
    {
        // Fixed 140-pixel label column keeps names aligned; the two value columns split the rest
        // evenly.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(140, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
            },
            Margin = new Thickness(0, 0, 0, 6),
        };
        row.Classes.Add("merge-row");

        var label = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        };
        label.Classes.Add("muted");
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        row.Children.Add(label);

        row.Children.Add(BuildChoice(1, "UseLeft", "LeftValue"));
        row.Children.Add(BuildChoice(2, "UseRight", "RightValue"));

        return row;
    }

    private static RadioButton BuildChoice(int column, string checkedPath, string valuePath)
    {
        var choice = new RadioButton();
        Grid.SetColumn(choice, column);
        // Each row binds its own GroupName so the two buttons of one row exclude each other
        // without unchecking choices in other rows.
        choice.Bind(RadioButton.GroupNameProperty, new Binding("GroupName"));
        // IsChecked binds two-way, so picking one side writes true to its property on the row's
        // item.
        choice.Bind(RadioButton.IsCheckedProperty, new Binding(checkedPath));

        var value = new TextBlock { TextWrapping = TextWrapping.Wrap };
        value.Bind(TextBlock.TextProperty, new Binding(valuePath));
        choice.Content = value;

        return choice;
    }

    private static Control BuildNoteLine()
    {
        var note = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 0, 0, 2),
        };
        note.Classes.Add("small");
        // An empty Binding binds to the DataContext itself, so each note item is shown as its text
        // directly.
        note.Bind(TextBlock.TextProperty, new Binding());
        return note;
    }
}
