/*
 * Builds the dialog's list item visuals in code: option check boxes, editable link rows, a
 * wrapping panel for chips, and removable chips. Each factory creates fresh controls and binds
 * them by property name to whatever item becomes their data context, so item view models must
 * expose those names. The link row and chip share the close icon builder, and visible or spoken
 * labels come from localized texts.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Solnolio.UI.Views
{
    public partial class SourceDialogView : UserControl
    {
        /// <summary>
        /// The templates are static and shared by every dialog instance; the builders ignore the
        /// item and parameter they receive, so all data reaches the controls through bindings.
        /// </summary>
        private static readonly IDataTemplate OptionCheckTemplate =
            new FuncDataTemplate<object>((_, _) => CreateOptionCheckBox());

        private static readonly IDataTemplate LinkRowTemplate =
            new FuncDataTemplate<object>((_, _) => CreateLinkRow());

        /// <summary>
        /// Chips flow into a wrap panel, so a long collection list breaks onto new lines.
        /// </summary>
        private static readonly ITemplate<Panel?> ChipsPanelTemplate =
            new FuncTemplate<Panel?>(() => new WrapPanel());

        private static readonly IDataTemplate ChipTemplate =
            new FuncDataTemplate<object>((_, _) => CreateChip());

        private static Control CreateOptionCheckBox()
        {
            var checkBox = new CheckBox();
            checkBox.Bind(CheckBox.IsCheckedProperty, new Binding("IsChecked"));
            checkBox.Bind(ContentControl.ContentProperty, new Binding("Name"));
            return checkBox;
        }

        private static Control CreateLinkRow()
        {
            var row = new Border();
            row.Classes.Add("editor-row");

            // Kind gets a fixed 140 pixels and the button its natural width; the rest splits 2:1,
            // e.g. 300 spare pixels give the address 200 and the label 100.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("140,2*,*,Auto"),
                ColumnSpacing = 8
            };
            row.Child = grid;

            // The kind list shows each TreeOption by its Name through the shared text builder.
            var kind = new ComboBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => CreateOptionText())
            };
            kind.Bind(ComboBox.ItemsSourceProperty, new Binding("Kinds"));
            kind.Bind(ComboBox.SelectedItemProperty, new Binding("SelectedType"));
            AutomationProperties.SetName(kind, Texts.Common.KindOfLink);
            grid.Children.Add(kind);

            // The kind box stays in column 0 by default, so only the later cells set a column.
            var address = new TextBox { PlaceholderText = "https://…" };
            Grid.SetColumn(address, 1);
            address.Bind(TextBox.TextProperty, new Binding("Url"));
            AutomationProperties.SetName(address, Texts.SourceDialogs.WebAddress);
            grid.Children.Add(address);

            var label = new TextBox { PlaceholderText = Texts.SourceDialogs.LabelPlaceholder };
            Grid.SetColumn(label, 2);
            label.Bind(TextBox.TextProperty, new Binding("Label"));
            AutomationProperties.SetName(label, Texts.SourceDialogs.Label);
            grid.Children.Add(label);

            var remove = new Button();
            Grid.SetColumn(remove, 3);
            remove.Classes.Add("flat");
            remove.Classes.Add("square");
            // The row's remove command comes from the row item itself, unlike the chip's command.
            remove.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
            ToolTip.SetTip(remove, Texts.Common.RemoveLink);
            AutomationProperties.SetName(remove, Texts.Common.RemoveLink);
            remove.Content = CreateCloseIcon(14);
            grid.Children.Add(remove);

            return row;
        }

        private static Control CreateOptionText()
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            return text;
        }

        private static Control CreateChip()
        {
            var chip = new Border();
            chip.Classes.Add("chip");
            chip.Classes.Add("tag");

            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4
            };
            chip.Child = panel;

            var name = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            name.Bind(TextBlock.TextProperty, new Binding("Name"));
            panel.Children.Add(name);

            var remove = new Button
            {
                Padding = new Thickness(2),
                VerticalAlignment = VerticalAlignment.Center
            };
            remove.Classes.Add("flat");
            remove.Classes.Add("square");
            // Binds the command from the nearest UserControl ancestor's data context, so one
            // dialog-level command serves every chip.
            remove.Bind(Button.CommandProperty, new Binding("DataContext.RemoveCollectionCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl)
                }
            });
            // An empty binding passes the chip's own item as the command parameter, telling the
            // shared command which collection to remove.
            remove.Bind(Button.CommandParameterProperty, new Binding());
            ToolTip.SetTip(remove, Texts.SourceDialogs.TakeOutOfCollection);
            // The tooltip is one fixed text, but the automation name is bound per item so screen
            // readers can tell the chips' remove buttons apart.
            remove.Bind(AutomationProperties.NameProperty, new Binding("RemoveName"));
            remove.Content = CreateCloseIcon(11);
            panel.Children.Add(remove);

            return chip;
        }

        /// <summary>
        /// The icon follows the "Solnolio.Icon.Close" resource through an observable, so its data
        /// updates when that resource changes; rows use size 14, chips 11.
        /// </summary>
        private static Icon CreateCloseIcon(double size)
        {
            var icon = new Icon { Size = size };
            icon.Bind(Icon.DataProperty, icon.GetResourceObservable("Solnolio.Icon.Close"));
            return icon;
        }
    }
}
