/*
 * Builds, in code, a confirmation dialog that lists loose couples as checkboxes, plus factories
 * for the citation, source and repository dialogs. All bindings are by property name against the
 * dialog's data context, so that object must expose Title, Text, Couples, HasCouples, CancelText,
 * CancelCommand, IsDestructive, ConfirmText and ConfirmCommand. Each item of Couples is drawn by
 * BuildLooseCoupleChoice, whose bindings resolve against that item instead.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private static Control BuildLooseCouplesDialog()
    {
        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));

        var message = new TextBlock { TextWrapping = TextWrapping.Wrap };
        message.Bind(TextBlock.TextProperty, new Binding("Text"));

        // The template builds a fresh checkbox for every LooseCoupleChoice; its arguments are
        // ignored because the item arrives as the data context.
        var choices = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<LooseCoupleChoice>((_, _) => BuildLooseCoupleChoice())
        };
        choices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Couples"));
        // When HasCouples is false the whole list is hidden, leaving only the title, message and
        // buttons.
        choices.Bind(Visual.IsVisibleProperty, new Binding("HasCouples"));
        AutomationProperties.SetName(choices, Texts.Links.CouplesToRemove);

        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));

        var confirm = new Button();
        confirm.Classes.Add("primary");
        // Adds the "danger" style class to the confirm button only while IsDestructive is true, on
        // top of "primary".
        confirm.BindClass("danger", new Binding("IsDestructive"), null);
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        FocusOnShow.SetIsEnabled(confirm, true);

        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        buttons.Children.Add(cancel);
        buttons.Children.Add(confirm);

        // Children are stacked in insertion order, so title, message, choices and buttons appear
        // top to bottom.
        var panel = new StackPanel();
        panel.Classes.Add("dialog");
        panel.Children.Add(title);
        panel.Children.Add(message);
        panel.Children.Add(choices);
        panel.Children.Add(buttons);
        return panel;
    }

    private static Control BuildLooseCoupleChoice()
    {
        var label = new TextBlock { TextWrapping = TextWrapping.Wrap };
        // This "Text" is the choice's own text, not the dialog's message, since the data context
        // here is the item.
        label.Bind(TextBlock.TextProperty, new Binding("Text"));

        var checkBox = new CheckBox { Content = label };
        // IsChecked binds two-way by default, so ticking a box writes IsChecked back onto its
        // choice.
        checkBox.Bind(CheckBox.IsCheckedProperty, new Binding("IsChecked"));
        return checkBox;
    }

    /// <summary>
    /// Each call returns a new view instance rather than a shared one.
    /// </summary>
    private static Control BuildCitationDialog() => new CitationDialogView();

    private static Control BuildSourceDialog() => new SourceDialogView();

    private static Control BuildRepositoryDialog() => new RepositoryDialogView();
}
