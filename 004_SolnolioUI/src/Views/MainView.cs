/*
 * Builds parts of the main view in code rather than markup: a wrapping items panel, a one-line
 * label template whose tooltip holds a description, and a print settings dialog. The controls take
 * their data only through string binding paths such as Papers, Protect or ConfirmCommand, resolved
 * at runtime against whatever DataContext they inherit, so a renamed property only shows up as an
 * empty or dead control. Look and spacing depend on the style classes added to each control.
 */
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
        // Items panel that lets entries flow onto further lines.
        private static Control BuildWrapItemsPanel()
        {
                // A WrapPanel lays out horizontally by default and starts a new line when the
                // available width runs out.
                return new WrapPanel();
        }

        // A single label whose tooltip carries the longer description.
        private static Control BuildLabelWithTip()
        {
                var text = new TextBlock();
                // Used as an item template, the DataContext here is the item itself, so each
                // PaperOption must expose Label and Description.
                text.Bind(TextBlock.TextProperty, new Binding("Label"));
                text.Bind(ToolTip.TipProperty, new Binding("Description"));
                return text;
        }

        // Print settings dialog: title, scrollable fields and the button row.
        private static Control BuildPrintDialog()
        {
                // The auto rows keep the title and buttons at their natural height while the star
                // row takes the rest, so with many fields only the scroller shrinks and the
                // buttons stay on screen.
                var grid = new Grid
                {
                        RowDefinitions = new RowDefinitions
                        {
                                new RowDefinition(new GridLength(0, GridUnitType.Auto)),
                                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                                new RowDefinition(new GridLength(0, GridUnitType.Auto)),
                        },
                };
                // Style classes work only through selectors that match their names, so renaming
                // one changes the look without any compile error.
                grid.Classes.Add("dialog");

                var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
                title.Classes.Add("h2");
                // The title gets no Grid.SetRow, so it falls into row 0 by default.
                title.Bind(TextBlock.TextProperty, new Binding("Title"));
                grid.Children.Add(title);

                // With horizontal scrolling disabled, the content is measured against the viewport
                // width, which lets the wrapping help texts wrap instead of widening the panel.
                var scroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled };
                Grid.SetRow(scroller, 1);
                scroller.Classes.Add("dialog-fields");
                grid.Children.Add(scroller);

                var fields = new StackPanel();
                fields.Classes.Add("fields");
                scroller.Content = fields;

                var help = new TextBlock
                {
                        Text = Texts.Printing.DialogHelp,
                        TextWrapping = TextWrapping.Wrap,
                };
                help.Classes.Add("small-help");
                help.Classes.Add("muted");
                fields.Children.Add(help);

                var paperField = new StackPanel();
                paperField.Classes.Add("field");
                fields.Children.Add(paperField);

                var paperLabel = new TextBlock { Text = Texts.Printing.Paper };
                paperLabel.Classes.Add("setting-name");
                paperField.Children.Add(paperLabel);

                var paper = new ComboBox { MinWidth = 220 };
                paper.Bind(ItemsControl.ItemsSourceProperty, new Binding("Papers"));
                paper.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedPaper"));
                FocusOnShow.SetIsEnabled(paper, true);
                // The visible Paper label is a separate TextBlock, so the same text is set here to
                // give assistive tools a name for the combo box.
                AutomationProperties.SetName(paper, Texts.Printing.Paper);
                // Each PaperOption is drawn by BuildLabelWithTip; the item and the namescope
                // arguments are ignored, so item content comes from bindings inside that control.
                paper.ItemTemplate = new FuncDataTemplate<PaperOption>((_, _) => BuildLabelWithTip());
                paperField.Children.Add(paper);

                var protectField = new StackPanel();
                protectField.Classes.Add("field");
                fields.Children.Add(protectField);

                var protect = new CheckBox { Content = Texts.Printing.ProtectLiving };
                // The same Protect path also drives the help text's visibility below, so the box
                // and its help stay in step.
                protect.Bind(ToggleButton.IsCheckedProperty, new Binding("Protect"));
                protectField.Children.Add(protect);

                var protectHelp = new TextBlock
                {
                        Text = Texts.Printing.ProtectHelp,
                        TextWrapping = TextWrapping.Wrap,
                };
                protectHelp.Classes.Add("small-help");
                protectHelp.Classes.Add("muted");
                // The help text is shown only while Protect is true; unchecking the box
                // hides it, and a null value also hides it.
                protectHelp.Bind(IsVisibleProperty, new Binding("Protect"));
                protectField.Children.Add(protectHelp);

                var livingWarning = new TextBlock
                {
                        Text = Texts.Printing.LivingWarning,
                        TextWrapping = TextWrapping.Wrap,
                };
                livingWarning.Classes.Add("small-help");
                livingWarning.Classes.Add("print-warning");
                // The warning has its own flag, ShowsWarning, so the view model decides when
                // it appears instead of it following the checkbox directly.
                livingWarning.Bind(IsVisibleProperty, new Binding("ShowsWarning"));
                protectField.Children.Add(livingWarning);

                var buttons = new StackPanel();
                // The button row goes into the last auto row, beneath the scrolling fields.
                Grid.SetRow(buttons, 2);
                buttons.Classes.Add("dialog-buttons");
                grid.Children.Add(buttons);

                // Cancel is added before print, so it comes first in the button panel.
                var cancel = new Button();
                cancel.Classes.Add("outlined");
                cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
                // Bound commands also control whether each button is enabled, through their
                // CanExecute result.
                cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
                buttons.Children.Add(cancel);

                var print = new Button();
                print.Classes.Add("primary");
                print.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
                print.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
                buttons.Children.Add(print);

                // Nothing here sets a DataContext; the dialog shows no data until whoever hosts
                // the returned grid supplies one.
                return grid;
        }
}
