/*
 * Builds, in code instead of markup, a dialog panel for entering a place name: a title, a
 * segmented picker for the kind of name, a name box, a date editor, a language box and cancel and
 * confirm buttons. None of the bindings name a source, so they all resolve against whatever
 * DataContext the returned panel inherits where the caller places it. The view model drives the
 * whole dialog: IsHistorical and IsTranslation show or hide the date and language sections, and
 * CancelCommand and ConfirmCommand supply the button actions.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Automation;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.ViewModels;
using Solnolio.Core.Places;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Creates a fresh tree on each call and caches nothing, so two calls give two separate
        /// panels that share only their bound DataContext.
        /// </summary>
        private StackPanel BuildPlaceNameDialog()
        {
            var dialog = new StackPanel();
            dialog.Classes.Add("dialog");

            var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
            title.Classes.Add("h2");
            // The heading is bound, not fixed, so its text can change with the view model while
            // the layout stays the same.
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            dialog.Children.Add(title);

            var kindField = new StackPanel();
            kindField.Classes.Add("field");
            var kinds = new ListBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                ItemsPanel = new FuncTemplate<Panel>(() => new WrapPanel()),
                ItemTemplate = LabelWithTipTemplate
            };
            kinds.Classes.Add("segmented");
            // The item template shows each entry's Name, so Kinds must hold TreeOption items.
            kinds.Bind(ItemsControl.ItemsSourceProperty, new Binding("Kinds"));
            // The selection binds straight to SelectedKind. KindHelp and the IsHistorical and
            // IsTranslation flags can only follow the chosen kind if the view model updates them
            // and raises change notifications.
            kinds.Bind(ListBox.SelectedItemProperty, new Binding("SelectedKind"));
            // The list has no visible label above it, so this accessible name is the only thing
            // naming it for screen readers.
            AutomationProperties.SetName(kinds, Texts.Places.KindOfName);
            kindField.Children.Add(kinds);
            var kindHelp = new TextBlock { TextWrapping = TextWrapping.Wrap };
            kindHelp.Classes.Add("small-help");
            kindHelp.Classes.Add("muted");
            kindHelp.Bind(TextBlock.TextProperty, new Binding("KindHelp"));
            kindField.Children.Add(kindHelp);
            dialog.Children.Add(kindField);

            var nameField = new StackPanel();
            nameField.Classes.Add("field");
            var nameLabel = new TextBlock { Text = Texts.Common.Name };
            nameLabel.Classes.Add("setting-name");
            nameField.Children.Add(nameLabel);
            var nameBox = new TextBox();
            nameBox.Bind(TextBox.TextProperty, new Binding("Name"));
            // Only the name box sets the FocusOnShow attached property in this dialog.
            FocusOnShow.SetIsEnabled(nameBox, true);
            AutomationProperties.SetName(nameBox, Texts.Common.Name);
            nameField.Children.Add(nameBox);
            dialog.Children.Add(nameField);

            var dateField = new StackPanel();
            dateField.Classes.Add("field");
            // Hiding the section only changes what is shown; nothing here clears Period on the
            // view model when IsHistorical turns false.
            dateField.Bind(IsVisibleProperty, new Binding("IsHistorical"));
            var dateLabel = new TextBlock { Text = Texts.Places.When };
            dateLabel.Classes.Add("setting-name");
            dateField.Children.Add(dateLabel);
            var date = new DateField();
            // The date editor takes the Period object as its whole DataContext rather than binding a
            // single value. Replacing Period on the view model therefore swaps the editor's source.
            date.Bind(DataContextProperty, new Binding("Period"));
            dateField.Children.Add(date);
            dialog.Children.Add(dateField);

            var languageField = new StackPanel();
            languageField.Classes.Add("field");
            languageField.Bind(IsVisibleProperty, new Binding("IsTranslation"));
            var languageLabel = new TextBlock { Text = Texts.Common.Language };
            languageLabel.Classes.Add("setting-name");
            languageField.Children.Add(languageLabel);
            // The placeholder is a fixed literal hint, unlike the labels, which come from Texts.
            var languageBox = new TextBox { PlaceholderText = "se, fkv, fi …" };
            languageBox.Bind(TextBox.TextProperty, new Binding("Language"));
            AutomationProperties.SetName(languageBox, Texts.Common.Language);
            languageField.Children.Add(languageBox);
            dialog.Children.Add(languageField);

            var buttons = new StackPanel();
            buttons.Classes.Add("dialog-buttons");
            var cancel = new Button();
            cancel.Classes.Add("outlined");
            // Button captions come from the view model, not from Texts, so one dialog can carry
            // different wording.
            cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
            // When the bound command reports that it cannot execute, the button is disabled.
            cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
            buttons.Children.Add(cancel);
            var confirm = new Button();
            confirm.Classes.Add("primary");
            confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
            // Confirm is bound the same way as cancel, so the view model's CanExecute alone
            // decides whether the user can submit.
            confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
            buttons.Children.Add(confirm);
            dialog.Children.Add(buttons);

            // The panel gets no DataContext of its own, so it picks one up only once the caller
            // adds it to the tree.
            return dialog;
        }
    }
}
