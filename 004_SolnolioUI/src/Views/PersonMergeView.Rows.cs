/*
 * Builds the row controls that the person-merge view shows for compared fields, names, events and
 * relatives, plus single note lines, in code rather than markup. Each builder creates a fresh
 * control tree whose bindings use string paths, so they resolve against whatever item the row gets
 * as its data context. Field and name rows pick a side with radio buttons grouped by the item's
 * Group value. Event and relative rows show both sides' values and take a decision from a combo
 * box spanning those two columns. Every row except the note line carries the merge-row style
 * class.
 */
using Solnolio.Graph;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    /// <summary>
    /// Both template arguments are ignored, so each realised item gets a newly built row, and the
    /// item reaches the controls only through data context bindings.
    /// </summary>
    public static FuncDataTemplate<object> FieldRowTemplate { get; } = new((_, _) => BuildFieldRow());

    public static FuncDataTemplate<object> NoteLineTemplate { get; } = new((_, _) => BuildNoteLine());

    private static Control BuildFieldRow()
    {
        // The label column is fixed at 140 pixels and the two value columns split what remains
        // equally; in a 540-pixel-wide row each side gets 200.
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

        // Both choices bind the same Group value, so checking one side unchecks the other. UseLeft
        // and UseRight receive the checked state back because IsChecked binds two-way by default.
        row.Children.Add(BuildChoice(1, "UseLeft", "Left"));
        row.Children.Add(BuildChoice(2, "UseRight", "Right"));

        return row;
    }

    /// <summary>
    /// column selects the grid slot, checkedPath names the boolean that tracks selection, and
    /// valuePath names the text shown as the button's content.
    /// </summary>
    private static RadioButton BuildChoice(int column, string checkedPath, string valuePath)
    {
        var choice = new RadioButton();
        Grid.SetColumn(choice, column);
        choice.Bind(RadioButton.GroupNameProperty, new Binding("Group"));
        choice.Bind(RadioButton.IsCheckedProperty, new Binding(checkedPath));

        // Wrapping the value in its own TextBlock lets long values wrap inside the star-sized
        // column.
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
        // A binding with no path targets the data context itself, so each item of the note list is
        // shown as its own text.
        note.Bind(TextBlock.TextProperty, new Binding());
        return note;
    }

    /// <summary>
    /// Two columns only: the preferred radio button sits in the 140-pixel column and the name with
    /// its detail line fills the rest. Rows whose items share a Group value act as one exclusive
    /// choice.
    /// </summary>
    private static Control BuildNameRow()
    {
        var row = new Grid { ColumnDefinitions = new ColumnDefinitions("140,*"), Margin = new Thickness(0, 0, 0, 4) };
        row.Classes.Add("merge-row");

        var option = new RadioButton { Content = new TextBlock { Classes = { "small" }, Text = Texts.Merge.Preferred } };
        option.Bind(RadioButton.GroupNameProperty, new Binding("Group"));
        option.Bind(RadioButton.IsCheckedProperty, new Binding("IsPreferred"));
        // The visible content is only a short caption, so an accessible name is set separately for
        // screen readers.
        AutomationProperties.SetName(option, Texts.Merge.PreferredName);
        row.Children.Add(option);

        var details = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(details, 1);
        var name = new NameBlock { Text = Texts.Common.NoName };
        name.Bind(NameBlock.PersonNameProperty, new Binding("Name"));
        details.Children.Add(name);
        var note = new TextBlock { Classes = { "small", "muted" } };
        note.Bind(TextBlock.TextProperty, new Binding("Detail"));
        details.Children.Add(note);
        row.Children.Add(details);
        return row;
    }

    private static Control BuildEventRow()
    {
        // Column 0 holds the label stack across both grid rows. Row 0 shows the left and right
        // values, and row 1 holds the action picker spanning both value columns.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("140,*,*"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            Margin = new Thickness(0, 0, 0, 12),
        };
        row.Classes.Add("merge-row");

        var labels = new StackPanel { Spacing = 4 };
        Grid.SetRowSpan(labels, 2);
        var label = new TextBlock { FontWeight = FontWeight.Medium, TextWrapping = TextWrapping.Wrap };
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        labels.Children.Add(label);
        var badge = new Border { Classes = { "chip", "merge-differs" }, HorizontalAlignment = HorizontalAlignment.Left };
        // Both classes switch on while Differs is true, layering on top of the fixed chip and
        // merge-differs classes. The badge as a whole is hidden unless the item is a pair.
        badge.BindClass("badge", new Binding("Differs"), null!);
        badge.BindClass("warning", new Binding("Differs"), null!);
        badge.Bind(IsVisibleProperty, new Binding("IsPair"));
        var badgeText = new TextBlock();
        badgeText.Bind(TextBlock.TextProperty, new Binding("MatchText"));
        badge.Child = badgeText;
        labels.Children.Add(badge);
        var note = new TextBlock { Classes = { "small", "muted" }, TextWrapping = TextWrapping.Wrap };
        note.Bind(TextBlock.TextProperty, new Binding("Note"));
        // The note is hidden when Note is null or empty, so it takes no space in the stack under
        // the badge.
        note.Bind(IsVisibleProperty, new Binding("Note") { Converter = StringConverters.IsNotNullOrEmpty });
        labels.Children.Add(note);
        row.Children.Add(labels);

        var left = new TextBlock { TextWrapping = TextWrapping.Wrap };
        Grid.SetColumn(left, 1);
        left.Bind(TextBlock.TextProperty, new Binding("Left"));
        row.Children.Add(left);
        var right = new TextBlock { TextWrapping = TextWrapping.Wrap };
        Grid.SetColumn(right, 2);
        right.Bind(TextBlock.TextProperty, new Binding("Right"));
        row.Children.Add(right);

        // SelectedAction is bound to SelectedIndex, so it holds a position in ActionNames, written
        // back as the user picks. Like the badge, the picker only appears for pairs.
        var action = new ComboBox { MinWidth = 240, ItemsSource = MergeEventRowViewModel.ActionNames };
        Grid.SetRow(action, 1);
        Grid.SetColumn(action, 1);
        Grid.SetColumnSpan(action, 2);
        action.Bind(IsVisibleProperty, new Binding("IsPair"));
        action.Bind(ComboBox.SelectedIndexProperty, new Binding("SelectedAction"));
        AutomationProperties.SetName(action, Texts.Merge.EventsActionName);
        row.Children.Add(action);
        return row;
    }

    /// <summary>
    /// Uses the same two-row layout as the event row. The role and a strength chip fill the label
    /// column, and each side's relative fills a value column.
    /// </summary>
    private static Control BuildRelativeRow()
    {
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("140,*,*"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            Margin = new Thickness(0, 0, 0, 12),
        };
        row.Classes.Add("merge-row");

        var labels = new StackPanel { Spacing = 4 };
        Grid.SetRowSpan(labels, 2);
        var role = new TextBlock { FontWeight = FontWeight.Medium };
        role.Bind(TextBlock.TextProperty, new Binding("Role"));
        labels.Children.Add(role);
        var strength = new TextBlock();
        strength.Bind(TextBlock.TextProperty, new Binding("StrengthText"));
        labels.Children.Add(new Border { Classes = { "chip" }, HorizontalAlignment = HorizontalAlignment.Left, Child = strength });
        row.Children.Add(labels);

        row.Children.Add(BuildRelative(1, "Left", "LeftLife"));
        row.Children.Add(BuildRelative(2, "Right", "RightLife"));

        // Decision likewise holds an index into DecisionNames rather than the name itself.
        var decision = new ComboBox { MinWidth = 240, ItemsSource = MergeRelativeRow.DecisionNames };
        Grid.SetRow(decision, 1);
        Grid.SetColumn(decision, 1);
        Grid.SetColumnSpan(decision, 2);
        decision.Bind(ComboBox.SelectedIndexProperty, new Binding("Decision"));
        AutomationProperties.SetName(decision, Texts.Merge.RelativesActionName);
        row.Children.Add(decision);
        return row;
    }

    /// <summary>
    /// Serves both sides of a relative row. The name block starts with the lower-case unknown text
    /// before PersonName is bound, and the life text sits beneath it in small muted type.
    /// </summary>
    private static StackPanel BuildRelative(int column, string namePath, string lifePath)
    {
        var person = new StackPanel();
        Grid.SetColumn(person, column);
        var name = new NameBlock { Text = Texts.Common.UnknownLower };
        name.Bind(NameBlock.PersonNameProperty, new Binding(namePath));
        person.Children.Add(name);
        var life = new TextBlock { Classes = { "small", "muted" } };
        life.Bind(TextBlock.TextProperty, new Binding(lifePath));
        person.Children.Add(life);
        return person;
    }
}
