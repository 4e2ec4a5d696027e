/*
 * Builds the editor dialog for one online search entry entirely in code, binding every control by
 * property name to whatever DataContext the returned tree later receives. The root grid stacks a
 * title, a scrolling stack of labelled fields and a button row. CreateField wraps each input, or
 * group of inputs, under a caption so all fields share one layout and style classes. Validation,
 * the option lists and the save and cancel actions all come from bound view model properties and
 * commands.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Solnolio.UI.ViewModels;
using Avalonia.LogicalTree;
using Solnolio.UI.Services;
using Avalonia.Automation;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the editor dialog for a single online search entry.
    /// </summary>
    private static Control BuildOnlineSearchEditor()
    {
        // The Auto rows take the title and buttons at their natural height and the star row gets
        // the rest, so only the fields scroll while the buttons stay in view.
        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        root.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        root.Children.Add(title);

        var fields = new StackPanel();
        fields.Classes.Add("fields");

        var scroll = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = fields,
        };
        scroll.Classes.Add("dialog-fields");
        Grid.SetRow(scroll, 1);
        root.Children.Add(scroll);

        var intro = new TextBlock { TextWrapping = TextWrapping.Wrap };
        intro.Classes.Add("muted");
        intro.Classes.Add("small-help");
        intro.Bind(TextBlock.TextProperty, new Binding("Help"));
        fields.Children.Add(intro);

        // Name
        var nameBox = new TextBox();
        nameBox.Bind(TextBox.TextProperty, new Binding("SearchName"));
        FocusOnShow.SetIsEnabled(nameBox, true);
        // The visible caption is a separate sibling TextBlock not linked to the box, so the
        // accessible name is set to the same text here.
        AutomationProperties.SetName(nameBox, Texts.OnlineSearches.NameLabel);
        fields.Children.Add(CreateField(Texts.OnlineSearches.NameLabel, nameBox));

        // Address, with a warning shown while it is invalid
        var addressBox = new TextBox { TextWrapping = TextWrapping.Wrap };
        addressBox.Bind(TextBox.TextProperty, new Binding("Address"));
        AutomationProperties.SetName(addressBox, Texts.OnlineSearches.AddressLabel);

        var addressWarning = new TextBlock
        {
            Text = Texts.OnlineSearches.AddressInvalid,
            TextWrapping = TextWrapping.Wrap,
        };
        addressWarning.Classes.Add("small-help");
        addressWarning.Classes.Add("warning");
        // The warning text is fixed; only its visibility follows ShowsAddressError, so the view
        // model alone decides when the address counts as invalid.
        addressWarning.Bind(Visual.IsVisibleProperty, new Binding("ShowsAddressError"));
        fields.Children.Add(CreateField(Texts.OnlineSearches.AddressLabel, addressBox, addressWarning));

        // Margin and encoding side by side
        var fieldRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*") };
        fieldRow.Classes.Add("field-row");

        var marginCombo = new ComboBox { HorizontalAlignment = HorizontalAlignment.Stretch };
        marginCombo.Bind(ItemsControl.ItemsSourceProperty, new Binding("Margins"));
        marginCombo.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("YearMargin"));
        AutomationProperties.SetName(marginCombo, Texts.OnlineSearches.MarginLabel);
        ToolTip.SetTip(marginCombo, Texts.OnlineSearches.MarginHelp);
        fieldRow.Children.Add(CreateField(Texts.OnlineSearches.MarginLabel, marginCombo));

        var encodingCombo = new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => BuildTreeOptionItem()),
        };
        encodingCombo.Bind(ItemsControl.ItemsSourceProperty, new Binding("Encodings"));
        encodingCombo.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedEncoding"));
        AutomationProperties.SetName(encodingCombo, Texts.OnlineSearches.EncodingLabel);

        var encodingField = CreateField(Texts.OnlineSearches.EncodingLabel, encodingCombo);
        // The margin field sets no column and so sits in column 0; this puts encoding in the right
        // half of the two equal columns.
        Grid.SetColumn(encodingField, 1);
        fieldRow.Children.Add(encodingField);

        fields.Children.Add(fieldRow);

        // Search fields
        var fieldsEmpty = new TextBlock
        {
            Text = Texts.OnlineSearches.FieldsEmpty,
            TextWrapping = TextWrapping.Wrap,
        };
        fieldsEmpty.Classes.Add("small-help");
        fieldsEmpty.Classes.Add("muted");
        fieldsEmpty.Bind(Visual.IsVisibleProperty, new Binding("ShowsNoFields"));

        var fieldList = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<OnlineSearchFieldRow>((_, _) => BuildOnlineSearchParameterRow()),
        };
        fieldList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Fields"));
        // The empty notice and the list use separate flags, ShowsNoFields and HasFields, so
        // showing exactly one of them depends on the view model keeping both in step.
        fieldList.Bind(Visual.IsVisibleProperty, new Binding("HasFields"));
        AutomationProperties.SetName(fieldList, Texts.OnlineSearches.FieldsLabel);

        fields.Children.Add(CreateField(Texts.OnlineSearches.FieldsLabel, fieldsEmpty, fieldList));

        // Buttons
        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        Grid.SetRow(buttons, 2);

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        // Button captions are bound rather than taken from Texts, so the view model can set both
        // labels.
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        var saveButton = new Button();
        saveButton.Classes.Add("primary");
        saveButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        saveButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(saveButton);

        root.Children.Add(buttons);

        return root;
    }

    /// <summary>
    /// Adds a caption first and then each given control in argument order; with no controls passed
    /// the field holds only the caption. For the address this yields caption, text box, warning.
    /// </summary>
    private static StackPanel CreateField(string label, params Control[] content)
    {
        var field = new StackPanel();
        field.Classes.Add("field");

        var name = new TextBlock { Text = label };
        name.Classes.Add("setting-name");
        field.Children.Add(name);

        foreach (var control in content)
        {
            field.Children.Add(control);
        }

        return field;
    }
}
