using Solnolio.Core.Localization.Texts;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Solnolio.Core;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Services;
using System;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the person editor as a three-row grid: header, fields and footer. Every binding names
    /// a path on the inherited DataContext, so this only works when that context exposes Title,
    /// SexChoices, LivingChoices, LivingHelp, the button texts and the three commands.
    /// </summary>
    private Grid BuildEditPersonDialog()
    {
        // The middle row is star-sized so the fields take the leftover height and the footer stays
        // pinned to the bottom.
        var dialog = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*,Auto")
        };
        dialog.Classes.Add("dialog");

        // Header
        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);

        // Fields
        var fields = new StackPanel();
        Grid.SetRow(fields, 1);
        fields.Classes.Add("fields");
        dialog.Children.Add(fields);

        var sexField = new StackPanel();
        sexField.Classes.Add("field");
        fields.Children.Add(sexField);

        var sexLabel = new TextBlock { Text = Common.Sex };
        sexLabel.Classes.Add("setting-name");
        sexField.Children.Add(sexLabel);

        var sexList = new ListBox { HorizontalAlignment = HorizontalAlignment.Left };
        sexList.Classes.Add("segmented");
        sexList.Bind(ItemsControl.ItemsSourceProperty, new Binding("SexChoices"));
        // SelectedItem is matched against the items in SexChoices, so the bound value must be one
        // of those instances or nothing shows as selected.
        sexList.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedSex"));
        // Only the sex list gets initial focus; giving it to the living list too would leave two
        // controls competing for focus when the dialog opens.
        FocusOnShow.SetIsEnabled(sexList, true);
        // The list has no visible header of its own, so screen readers take its name from the same
        // text as the label above it.
        AutomationProperties.SetName(sexList, Common.Sex);
        sexList.ItemsPanel = CreateSegmentedItemsPanel();
        sexList.ItemTemplate = CreateTreeOptionTemplate();
        sexField.Children.Add(sexList);

        var livingField = new StackPanel();
        livingField.Classes.Add("field");
        fields.Children.Add(livingField);

        var livingLabel = new TextBlock { Text = Common.Living };
        livingLabel.Classes.Add("setting-name");
        livingField.Children.Add(livingLabel);

        var livingList = new ListBox { HorizontalAlignment = HorizontalAlignment.Left };
        livingList.Classes.Add("segmented");
        livingList.Bind(ItemsControl.ItemsSourceProperty, new Binding("LivingChoices"));
        livingList.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedLiving"));
        AutomationProperties.SetName(livingList, Common.Living);
        livingList.ItemsPanel = CreateSegmentedItemsPanel();
        livingList.ItemTemplate = CreateTreeOptionTemplate();
        livingField.Children.Add(livingList);

        var livingHint = new TextBlock();
        livingHint.Classes.Add("small-help");
        livingHint.Classes.Add("muted");
        livingHint.Bind(TextBlock.TextProperty, new Binding("LivingHelp"));
        // The hint is shown only when LivingHelp is non-null; an empty string still counts as
        // present and leaves a visible blank line.
        livingHint.Bind(Visual.IsVisibleProperty, new Binding("LivingHelp") { Converter = ObjectConverters.IsNotNull });
        livingField.Children.Add(livingHint);

        // Footer
        var footer = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*")
        };
        Grid.SetRow(footer, 2);
        dialog.Children.Add(footer);

        var deleteButton = new Button { VerticalAlignment = VerticalAlignment.Bottom };
        deleteButton.Classes.Add("flat");
        deleteButton.Classes.Add("danger");
        deleteButton.Bind(Button.CommandProperty, new Binding("DeleteCommand"));
        footer.Children.Add(deleteButton);

        var deleteContent = new StackPanel();
        deleteContent.Classes.Add("navitem");
        deleteButton.Content = deleteContent;

        var trashIcon = new Icon { Size = 15 };
        // The icon geometry comes from a resource lookup; if the key is not found, the icon is
        // left without data.
        trashIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Trash"));
        deleteContent.Children.Add(trashIcon);

        deleteContent.Children.Add(new TextBlock
        {
            Text = Edit.DeletePerson,
            Margin = new Thickness(6, 0, 0, 0)
        });

        // Column 1 is star-sized, so the cancel and confirm buttons fill the space to the right of
        // the auto-sized delete button.
        var buttons = new StackPanel();
        Grid.SetColumn(buttons, 1);
        buttons.Classes.Add("dialog-buttons");
        footer.Children.Add(buttons);

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        var confirmButton = new Button();
        confirmButton.Classes.Add("primary");
        confirmButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirmButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirmButton);

        return dialog;
    }

    /// <summary>The row of segments a choice list lays its options in.</summary>
    private static ITemplate<Panel?> CreateSegmentedItemsPanel() =>
        new FuncTemplate<Panel?>(() => new StackPanel { Orientation = Orientation.Horizontal });

    /// <summary>An option shown by its name, with its tip when it has one.</summary>
    private static IDataTemplate CreateTreeOptionTemplate() =>
        new FuncDataTemplate<TreeOption>((_, _) => new TextBlock
        {
            [!TextBlock.TextProperty] = new Binding("Name"),
            [!ToolTip.TipProperty] = new Binding("Tip"),
        });
}
