/*
 * Builds the source dialog's control tree in code, binding each control by property name to the
 * view model in DataContext. InitializeComponent lays out a three-row grid: a heading, a
 * vertically scrolling stack of fields, and a footer with delete, cancel and confirm buttons. The
 * static helpers wrap controls in styled labels, field stacks, two-column rows and icon buttons.
 * Single-line text boxes made by SavingTextBox run ConfirmCommand when Enter is pressed.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Icon = Solnolio.UI.Controls.Icon;

namespace Solnolio.UI.Views;

public partial class SourceDialogView : UserControl
{
    /// <summary>
    /// Several parts show or hide with view model flags: the note field appears only while adding
    /// (IsAdd), and the delete button only while editing (IsEdit).
    /// </summary>
    private void InitializeComponent()
    {
        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        root.Classes.Add("dialog");

        var heading = new TextBlock { TextWrapping = TextWrapping.Wrap };
        heading.Classes.Add("h2");
        heading.Bind(TextBlock.TextProperty, new Binding("Title"));
        root.Children.Add(heading);

        var fields = new StackPanel();
        fields.Classes.Add("fields");

        var title = SavingTextBox("SourceTitle", Texts.Common.Title, Texts.SourceDialogs.TitlePlaceholder);
        FocusOnShow.SetIsEnabled(title, true);
        fields.Children.Add(Field(Label(Texts.Common.Title), title));

        fields.Children.Add(FieldRow(
            Field(Label(Texts.Sources.FieldShortTitle),
                SavingTextBox("ShortTitle", Texts.Sources.FieldShortTitle, Texts.SourceDialogs.ShortTitlePlaceholder)),
            Field(Label(Texts.Sources.FieldAuthor),
                SavingTextBox("Author", Texts.Sources.FieldAuthor, Texts.SourceDialogs.AuthorPlaceholder))));

        var type = new AutoCompleteBox
        {
            FilterMode = AutoCompleteFilterMode.ContainsOrdinal,
            MinimumPrefixLength = 0,
            PlaceholderText = Texts.SourceDialogs.TypePlaceholder
        };
        type.Bind(AutoCompleteBox.TextProperty, new Binding("Type"));
        type.Bind(AutoCompleteBox.ItemsSourceProperty, new Binding("KnownTypes"));
        AutomationProperties.SetName(type, Texts.Common.Type);

        var classification = new ComboBox { HorizontalAlignment = HorizontalAlignment.Stretch };
        classification.Bind(ItemsControl.ItemsSourceProperty, new Binding("Classifications"));
        classification.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedClassification"));
        AutomationProperties.SetName(classification, Texts.Sources.FieldClassification);
        classification.ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => CreateOptionText());

        fields.Children.Add(FieldRow(
            Field(Label(Texts.Common.Type), type),
            Field(Label(Texts.Sources.FieldClassification), classification)));

        var classificationHelp = HelpText();
        classificationHelp.Bind(TextBlock.TextProperty, new Binding("ClassificationHelp"));
        fields.Children.Add(classificationHelp);

        fields.Children.Add(Field(Label(Texts.Sources.FieldPublication),
            SavingTextBox("Publication", Texts.Sources.FieldPublication, Texts.SourceDialogs.PublicationPlaceholder)));

        var publisherField = Field(Label(Texts.Sources.FieldPublisher),
            SavingTextBox("Publisher", Texts.Sources.FieldPublisher, null));
        publisherField.Bind(Visual.IsVisibleProperty, new Binding("ShowsPublisher"));
        fields.Children.Add(publisherField);

        var repository = new ComboBox { HorizontalAlignment = HorizontalAlignment.Stretch };
        repository.Bind(ItemsControl.ItemsSourceProperty, new Binding("Repositories"));
        repository.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedRepository"));
        AutomationProperties.SetName(repository, Texts.Common.Repository);
        repository.ItemTemplate = new FuncDataTemplate<RepositoryChoice>((_, _) => CreateOptionText());

        var callNumber = SavingTextBox("CallNumber", Texts.SourceDialogs.CallNumber, Texts.SourceDialogs.CallNumberPlaceholder);
        callNumber.Bind(InputElement.IsEnabledProperty, new Binding("HasRepository"));

        fields.Children.Add(FieldRow(
            Field(Label(Texts.Common.Repository), repository),
            Field(Label(Texts.SourceDialogs.CallNumber), callNumber)));

        var callNumberHelp = HelpText();
        callNumberHelp.Bind(TextBlock.TextProperty, new Binding("OtherHoldingsText"));
        callNumberHelp.Bind(Visual.IsVisibleProperty, new Binding("HasOtherHoldings"));
        fields.Children.Add(callNumberHelp);

        var coverage = new ItemsControl();
        coverage.Bind(ItemsControl.ItemsSourceProperty, new Binding("Coverage"));
        AutomationProperties.SetName(coverage, Texts.SourceDialogs.WhatItRecords);
        coverage.ItemTemplate = new FuncDataTemplate<SourceCoverageRow>((_, _) => (Control)CoverageRowTemplates.BuildCoverageRow(null!));
        fields.Children.Add(Field(Label(Texts.SourceDialogs.WhatItRecords),
            EditorRows(coverage, AddButton("AddCoverageCommand", Texts.SourceDialogs.AddRecordsCovered))));

        fields.Children.Add(Field(Label(Texts.SourceDialogs.ResponsibleAgency),
            SavingTextBox("Agency", Texts.SourceDialogs.ResponsibleAgency, Texts.SourceDialogs.AgencyPlaceholder)));

        var links = new ItemsControl();
        links.Bind(ItemsControl.ItemsSourceProperty, new Binding("Links"));
        AutomationProperties.SetName(links, Texts.Common.Links);
        links.ItemTemplate = new FuncDataTemplate<WebLinkRow>((_, _) => CreateLinkRow());
        fields.Children.Add(Field(Label(Texts.Common.Links),
            EditorRows(links, AddButton("AddLinkCommand", Texts.SourceDialogs.AddLink))));

        var collections = new ItemsControl();
        collections.Bind(ItemsControl.ItemsSourceProperty, new Binding("Collections"));
        AutomationProperties.SetName(collections, Texts.Common.Collections);
        collections.ItemsPanel = ChipsPanelTemplate;
        collections.ItemTemplate = new FuncDataTemplate<CollectionChoice>((_, _) => CreateChip());

        var addToCollection = new ComboBox
        {
            PlaceholderText = Texts.SourceDialogs.AddToCollectionPlaceholder,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        addToCollection.Bind(ItemsControl.ItemsSourceProperty, new Binding("AvailableCollections"));
        addToCollection.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("CollectionToAdd"));
        addToCollection.Bind(Visual.IsVisibleProperty, new Binding("HasAnyCollection"));
        AutomationProperties.SetName(addToCollection, Texts.SourceDialogs.AddToCollection);
        addToCollection.ItemTemplate = new FuncDataTemplate<CollectionChoice>((_, _) => CreateOptionText());

        var noCollectionsHelp = HelpText();
        noCollectionsHelp.Text = Texts.SourceDialogs.NoCollectionsHelp;
        noCollectionsHelp.Bind(Visual.IsVisibleProperty, new Binding("!HasAnyCollection"));

        fields.Children.Add(Field(Label(Texts.Common.Collections), collections, addToCollection, noCollectionsHelp));

        var note = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap
        };
        note.Classes.Add("multiline");
        note.Bind(TextBox.TextProperty, new Binding("Note"));
        AutomationProperties.SetName(note, Texts.Common.Note);

        var noteField = Field(Label(Texts.Common.Note), note);
        noteField.Bind(Visual.IsVisibleProperty, new Binding("IsAdd"));
        fields.Children.Add(noteField);

        var scroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = fields
        };
        scroller.Classes.Add("dialog-fields");
        Grid.SetRow(scroller, 1);
        root.Children.Add(scroller);

        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetRow(footer, 2);

        var delete = new Button
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            Content = IconLabel("Solnolio.Icon.Trash", 15, Texts.Common.DeleteEllipsis)
        };
        delete.Classes.Add("flat");
        delete.Classes.Add("danger");
        delete.Bind(Button.CommandProperty, new Binding("DeleteCommand"));
        delete.Bind(Visual.IsVisibleProperty, new Binding("IsEdit"));
        footer.Children.Add(delete);

        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        Grid.SetColumn(buttons, 1);

        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancel);

        var save = new Button();
        save.Classes.Add("primary");
        save.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        save.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(save);

        footer.Children.Add(buttons);
        root.Children.Add(footer);

        Content = root;
    }

    private static TextBlock Label(string text)
    {
        var label = new TextBlock { Text = text };
        label.Classes.Add("setting-name");
        return label;
    }

    /// <summary>
    /// Children stack vertically in the order given, so the label passed first sits above its
    /// editors.
    /// </summary>
    private static StackPanel Field(params Control[] children)
    {
        var field = new StackPanel();
        field.Classes.Add("field");
        field.Children.AddRange(children);
        return field;
    }

    private static Grid FieldRow(Control left, Control right)
    {
        var row = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*") };
        row.Classes.Add("field-row");
        // Left stays in column 0 by default, and the two star columns split the width equally.
        Grid.SetColumn(right, 1);
        row.Children.Add(left);
        row.Children.Add(right);
        return row;
    }

    private static TextBlock HelpText()
    {
        var help = new TextBlock { TextWrapping = TextWrapping.Wrap };
        help.Classes.Add("small-help");
        help.Classes.Add("muted");
        return help;
    }

    /// <summary>
    /// A null placeholder leaves PlaceholderText unset.
    /// </summary>
    private TextBox SavingTextBox(string path, string name, string? placeholder)
    {
        var box = new TextBox();
        box.Bind(TextBox.TextProperty, new Binding(path));
        AutomationProperties.SetName(box, name);
        if (placeholder != null)
            box.PlaceholderText = placeholder;
        box.KeyBindings.Add(SaveOnEnter());
        return box;
    }

    private KeyBinding SaveOnEnter()
    {
        var binding = new KeyBinding { Gesture = KeyGesture.Parse("Enter") };
        // The binding's source is the view itself, so the path follows whichever view model is
        // currently its DataContext.
        binding.Bind(KeyBinding.CommandProperty, new Binding("DataContext.ConfirmCommand") { Source = this });
        return binding;
    }

    private static Border EditorRows(Control items, Control addButton)
    {
        var rows = new StackPanel();
        rows.Children.Add(items);
        rows.Children.Add(addButton);

        var border = new Border { Child = rows };
        border.Classes.Add("editor-rows");
        return border;
    }

    private static Button AddButton(string commandPath, string text)
    {
        var button = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Content = IconLabel("Solnolio.Icon.Plus", 14, text)
        };
        button.Classes.Add("flat");
        button.Bind(Button.CommandProperty, new Binding(commandPath));
        return button;
    }

    private static StackPanel IconLabel(string iconKey, double iconSize, string text)
    {
        var icon = new Icon { Size = iconSize };
        // With no running Application the lookup yields null, and the icon gets no data.
        icon.SetValue(Icon.DataProperty, Application.Current?.FindResource(iconKey));

        var content = new StackPanel();
        content.Classes.Add("navitem");
        content.Children.Add(icon);
        content.Children.Add(new TextBlock { Text = text, Margin = new Thickness(6, 0, 0, 0) });
        return content;
    }
}
