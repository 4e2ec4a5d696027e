/*
 * Builds a dialog in code for choosing which fixes to apply, binding every control by property
 * name to whatever data context the dialog receives at runtime. The grid holds a title, an intro
 * message, a list of choices and a cancel/confirm button row whose text and commands come from
 * that context. Each list entry is a row built by the item method for a ProblemFixChoice. The row
 * shows a checkbox, a name, the old value and the new value, which is either editable or
 * read-only.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static Control BuildFixListDialog()
    {
        var dialog = new Grid();
        dialog.Classes.Add("dialog");
        // Only the list row is star-sized, so a long list of choices takes the leftover height
        // while the title, message and buttons keep their natural size.
        dialog.RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto");

        var title = new TextBlock();
        // The title needs no Grid.SetRow because row 0 is the default.
        dialog.Children.Add(title);
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextWrapping = TextWrapping.Wrap;

        var intro = new TextBlock();
        dialog.Children.Add(intro);
        Grid.SetRow(intro, 1);
        intro.Classes.Add("muted");
        intro.Classes.Add("small-help");
        intro.Bind(TextBlock.TextProperty, new Binding("Message"));
        intro.TextWrapping = TextWrapping.Wrap;

        var choices = new ListBox();
        dialog.Children.Add(choices);
        Grid.SetRow(choices, 2);
        choices.Margin = new Thickness(0, 8, 0, 8);
        choices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Choices"));
        AutomationProperties.SetName(choices, Texts.Problems.FixAllList);
        // The template ignores both lambda arguments. Each generated row binds against the
        // ProblemFixChoice the ListBox assigns as that item's data context.
        choices.ItemTemplate = new FuncDataTemplate<ProblemFixChoice>((_, _) => BuildFixChoiceItem());

        var buttons = new StackPanel();
        dialog.Children.Add(buttons);
        Grid.SetRow(buttons, 3);
        buttons.Classes.Add("dialog-buttons");

        var cancelButton = new Button();
        buttons.Children.Add(cancelButton);
        cancelButton.Classes.Add("outlined");
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));

        var confirmButton = new Button();
        buttons.Children.Add(confirmButton);
        confirmButton.Classes.Add("primary");
        confirmButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirmButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        FocusOnShow.SetIsEnabled(confirmButton, true);

        return dialog;
    }

    private static Control BuildFixChoiceItem()
    {
        var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        var chosen = new CheckBox();
        chosen.Bind(ToggleButton.IsCheckedProperty, new Binding("IsChosen"));
        AutomationProperties.SetName(chosen, Texts.Problems.FixChoiceName);
        row.Children.Add(chosen);
        // The lower-case unknown text is set as Text before PersonName is bound to Name.
        var name = new NameBlock { Text = Texts.Common.UnknownLower, VerticalAlignment = VerticalAlignment.Center };
        name.Bind(NameBlock.PersonNameProperty, new Binding("Name"));
        row.Children.Add(name);
        var from = new TextBlock { Classes = { "muted" }, VerticalAlignment = VerticalAlignment.Center };
        from.Bind(TextBlock.TextProperty, new Binding("From"));
        row.Children.Add(from);
        row.Children.Add(new TextBlock { Text = "→", VerticalAlignment = VerticalAlignment.Center });
        // TextBox.Text binds two-way by default in Avalonia, so typing here writes back to the
        // choice's To.
        var to = new TextBox { MinWidth = 160 };
        to.Bind(TextBox.TextProperty, new Binding("To"));
        to.Bind(IsVisibleProperty, new Binding("IsEditable"));
        AutomationProperties.SetName(to, Texts.Problems.FixToName);
        row.Children.Add(to);
        // The same To value also appears as plain text, controlled by IsFixed instead of
        // IsEditable. The two flags are independent, so a row can show both the box and the text,
        // or neither.
        var fixedTo = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        fixedTo.Bind(TextBlock.TextProperty, new Binding("To"));
        fixedTo.Bind(IsVisibleProperty, new Binding("IsFixed"));
        row.Children.Add(fixedTo);
        return row;
    }
}
