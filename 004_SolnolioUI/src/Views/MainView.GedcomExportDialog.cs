/*
 * Builds the export dialog's visual tree in code as a three-row grid: a bound title, a scrollable
 * column of option fields, and a row of buttons. The controls are wired by name-based bindings to
 * the inherited DataContext, so the view keeps no state of its own. Selections, toggles and typed
 * text move to and from properties such as SelectedVersion, ProtectLiving and SubmitterName on
 * whatever object is set as the context. The static factory methods at the end supply the item
 * templates and the horizontal items panel. The help lines under each option are either bound or
 * fixed localized strings.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Layout of the genealogy-file export dialog: title, the scrollable
        /// export options and the cancel/export buttons.
        /// </summary>
        private Control BuildGedcomExportDialog()
        {
            // With rows "Auto,*,Auto", the title and buttons take their natural height and the
            // middle row gets the rest. When the dialog is short, only the options area shrinks.
            var dialog = new Grid
            {
                Classes = { "dialog" },
                RowDefinitions = new RowDefinitions("Auto,*,Auto"),
            };

            // No row is set on the title, so it stays in the default row 0.
            dialog.Children.Add(new TextBlock
            {
                Classes = { "h2" },
                [!TextBlock.TextProperty] = new Binding("Title"),
            });

            // Every option field is stacked in this panel, which is later placed inside the scroll
            // viewer.
            var fields = new StackPanel { Classes = { "fields" } };

            // Format version
            var versionList = new ListBox
            {
                Classes = { "segmented" },
                HorizontalAlignment = HorizontalAlignment.Left,
                ItemsPanel = new FuncTemplate<Panel?>(BuildSegmentedItemsPanel),
                ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => BuildVersionItem()),
                [!ItemsControl.ItemsSourceProperty] = new Binding("Versions"),
                [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedVersion"),
            };
            // The visible "Version" caption is a separate TextBlock and is not tied to the list,
            // so the list gets its accessible name here.
            AutomationProperties.SetName(versionList, Texts.Gedcom.VersionName);

            fields.Children.Add(new StackPanel
            {
                Classes = { "field" },
                Children =
                {
                    new TextBlock { Classes = { "setting-name" }, Text = Texts.Gedcom.Version },
                    versionList,
                    new TextBlock
                    {
                        Classes = { "small-help", "muted" },
                        TextWrapping = TextWrapping.Wrap,
                        [!TextBlock.TextProperty] = new Binding("VersionHelp"),
                    },
                },
            });

            // Living people
            var protectLiving = new CheckBox
            {
                Content = Texts.Gedcom.ProtectLiving,
                [!ToggleButton.IsCheckedProperty] = new Binding("ProtectLiving"),
            };
            // This checkbox is the only control in this dialog flagged through the FocusOnShow
            // attached setting.
            FocusOnShow.SetIsEnabled(protectLiving, true);

            fields.Children.Add(new StackPanel
            {
                Classes = { "field" },
                Children =
                {
                    protectLiving,
                    new TextBlock
                    {
                        Classes = { "small-help", "muted" },
                        TextWrapping = TextWrapping.Wrap,
                        [!TextBlock.TextProperty] = new Binding("PrivacyHelp"),
                    },
                },
            });

            // Place format
            var placeForms = new ComboBox
            {
                MinWidth = 240,
                ItemTemplate = new FuncDataTemplate<PlaceFormOption>((_, _) => BuildPlaceFormItem()),
                [!ItemsControl.ItemsSourceProperty] = new Binding("PlaceForms"),
                [!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedPlaceForm"),
            };
            // The combo box's automation name is the same localized text as its visible caption,
            // because the caption TextBlock is not linked to the control.
            AutomationProperties.SetName(placeForms, Texts.Common.Places);

            fields.Children.Add(new StackPanel
            {
                Classes = { "field" },
                Children =
                {
                    new TextBlock { Classes = { "setting-name" }, Text = Texts.Common.Places },
                    placeForms,
                    new TextBlock
                    {
                        Classes = { "small-help", "muted" },
                        TextWrapping = TextWrapping.Wrap,
                        Text = Texts.Gedcom.PlacesHelp,
                    },
                },
            });

            // Media
            fields.Children.Add(new StackPanel
            {
                Classes = { "field" },
                Children =
                {
                    new CheckBox
                    {
                        // This checkbox is not kept in a variable because nothing later refers to
                        // it. Its Content text is its label.
                        Content = Texts.Gedcom.IncludeMedia,
                        [!ToggleButton.IsCheckedProperty] = new Binding("IncludeMediaFiles"),
                    },
                    new TextBlock
                    {
                        Classes = { "small-help", "muted" },
                        TextWrapping = TextWrapping.Wrap,
                        [!TextBlock.TextProperty] = new Binding("MediaHelp"),
                    },
                },
            });

            // Submitter
            fields.Children.Add(new TextBlock
            {
                Classes = { "field-group" },
                Text = Texts.Gedcom.SubmitterHeading,
            });
            // This help text sits between the heading and both submitter boxes, so it covers the
            // name and the email alike.
            fields.Children.Add(new TextBlock
            {
                Classes = { "small-help", "muted" },
                TextWrapping = TextWrapping.Wrap,
                Text = Texts.Gedcom.SubmitterHelp,
            });

            // A TextBox has no caption of its own, so its automation name is set separately from
            // the TextBlock shown above it.
            var submitterName = new TextBox
            {
                [!TextBox.TextProperty] = new Binding("SubmitterName"),
            };
            AutomationProperties.SetName(submitterName, Texts.Gedcom.SubmitterName);

            var submitterEmail = new TextBox
            {
                [!TextBox.TextProperty] = new Binding("SubmitterEmail"),
            };
            AutomationProperties.SetName(submitterEmail, Texts.Gedcom.SubmitterEmail);

            var emailField = new StackPanel
            {
                Classes = { "field" },
                Children =
                {
                    new TextBlock { Classes = { "setting-name" }, Text = Texts.Gedcom.SubmitterEmailLabel },
                    submitterEmail,
                },
            };
            // Only the email field is moved to column 1, and the name field stays in the default
            // column 0. With "*,*" and a spacing of 12, a row 500 wide gives each box (500 − 12) /
            // 2 = 244.
            Grid.SetColumn(emailField, 1);

            fields.Children.Add(new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,*"),
                ColumnSpacing = 12,
                Children =
                {
                    new StackPanel
                    {
                        Classes = { "field" },
                        Children =
                        {
                            new TextBlock { Classes = { "setting-name" }, Text = Texts.Common.Name },
                            submitterName,
                        },
                    },
                    emailField,
                },
            });

            // Horizontal scrolling is disabled so the content is measured to the viewport's width.
            // The wrapping help texts then break lines instead of stretching the panel sideways.
            var scroller = new ScrollViewer
            {
                Classes = { "dialog-fields" },
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Content = fields,
            };
            // Row 1 is the star row, so the scroller takes all the height left over by the title
            // and buttons.
            Grid.SetRow(scroller, 1);
            dialog.Children.Add(scroller);

            // Buttons
            var buttons = new StackPanel
            {
                Classes = { "dialog-buttons" },
                Children =
                {
                    new Button
                    {
                        // Both buttons get their text and command from the context. A bound
                        // command whose CanExecute returns false disables its button.
                        Classes = { "outlined" },
                        [!ContentControl.ContentProperty] = new Binding("CancelText"),
                        [!Button.CommandProperty] = new Binding("CancelCommand"),
                    },
                    new Button
                    {
                        Classes = { "primary" },
                        [!ContentControl.ContentProperty] = new Binding("ConfirmText"),
                        [!Button.CommandProperty] = new Binding("ConfirmCommand"),
                    },
                },
            };
            // Row 2 keeps the buttons below the scroller at all times, so they stay visible
            // however long the option list becomes.
            Grid.SetRow(buttons, 2);
            dialog.Children.Add(buttons);

            return dialog;
        }

        /// <summary>
        /// This replaces the ListBox's default vertical panel so the version choices sit side by
        /// side. The FuncTemplate calls it each time it needs a panel.
        /// </summary>
        private static Panel? BuildSegmentedItemsPanel() => new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>
        /// Both template arguments are ignored. The returned TextBlock shows the Name of the
        /// version item, which becomes its data context.
        /// </summary>
        private static Control BuildVersionItem() => new TextBlock { [!TextBlock.TextProperty] = new Binding("Name") };

        /// <summary>
        /// As with the version items, each place-form entry binds to its item's Label through the
        /// data context.
        /// </summary>
        private static Control BuildPlaceFormItem() => new TextBlock { [!TextBlock.TextProperty] = new Binding("Label") };
    }
}
