/*
 * Builds the media-link dialog as a control tree in code. Its text, lists, visibility and commands
 * all come from bindings against the DataContext the grid is given or inherits. The grid stacks
 * five rows: a title, the records chosen for linking, a picker for the kind of link, a row holding
 * a person pane and a source pane, and the cancel and confirm buttons. The event, source and
 * citation lists build their rows with BuildLinkChoiceItem. Each row walks up to its ListBox to
 * reach the dialog's pick command and passes its own item to it.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Solnolio.Core;
using Solnolio.Graph;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Controls;



namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Sets no DataContext of its own, so every path below (Title, HasChosen, Kinds and so on)
    /// resolves against whatever DataContext reaches the returned grid. A fresh tree and name scope
    /// are built on each call.
    /// </summary>
    private Control BuildMediaLinkDialog()
    {
        // Local helper for a field caption. The "setting-name" class gives it its styling.
        static TextBlock SettingName(string text)
        {
            var label = new TextBlock { Text = text };
            label.Classes.Add("setting-name");
            return label;
        }

        // Returns an empty text block with the "muted" and "small" classes. Each caller sets or
        // binds its text and visibility.
        static TextBlock MutedNote()
        {
            var note = new TextBlock();
            note.Classes.Add("muted");
            note.Classes.Add("small");
            return note;
        }

        // Five Auto rows. Later children are placed in rows 1 to 4 with Grid.SetRow, and the title
        // keeps the default row 0.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto"),
        };
        grid.Classes.Add("dialog");
        // A scope owned by this grid, so the source search box registered further down can be
        // found by name inside this dialog. Because each call creates a new scope, building the
        // dialog again does not clash on that name.
        var names = new NameScope();
        NameScope.SetNameScope(grid, names);

        var title = new TextBlock();
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.TextWrapping = TextWrapping.Wrap;
        grid.Children.Add(title);

        var chosenField = new StackPanel();
        Grid.SetRow(chosenField, 1);
        chosenField.Classes.Add("field");
        chosenField.Children.Add(SettingName(Texts.MediaDialogs.LinkTo));
        var chosenBorder = new Border();
        chosenBorder.Classes.Add("editor-rows");
        var chosenRows = new StackPanel();
        // The list is capped at 200 pixels and scrolls past that. It shows on HasChosen while the
        // note below binds to "!HasChosen", so exactly one of the two is visible at a time.
        var chosenScroll = new ScrollViewer { MaxHeight = 200 };
        chosenScroll.Bind(IsVisibleProperty, new Binding("HasChosen"));
        var chosenList = new ItemsControl();
        chosenList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Chosen"));
        AutomationProperties.SetName(chosenList, Texts.MediaDialogs.RecordsToLinkTo);
        // The template lambda ignores the item and name-scope arguments. Every row is built the
        // same way and gets its values from bindings against the item the ItemsControl gives it as
        // DataContext.
        chosenList.ItemTemplate = new FuncDataTemplate<MediaLinkChosen>((_, _) => MediaLinkTemplates.BuildLinkedPersonRow(null));
        chosenScroll.Content = chosenList;
        chosenRows.Children.Add(chosenScroll);
        var nothingChosen = MutedNote();
        nothingChosen.Text = Texts.MediaDialogs.NothingChosen;
        nothingChosen.TextWrapping = TextWrapping.Wrap;
        nothingChosen.Bind(IsVisibleProperty, new Binding("!HasChosen"));
        chosenRows.Children.Add(nothingChosen);
        chosenBorder.Child = chosenRows;
        chosenField.Children.Add(chosenBorder);
        grid.Children.Add(chosenField);

        var kindField = new StackPanel();
        Grid.SetRow(kindField, 2);
        kindField.Classes.Add("field");
        kindField.Children.Add(SettingName(Texts.MediaDialogs.AddLabel));
        var kindBox = new ComboBox();
        kindBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("Kinds"));
        // Ties the combo box's selection to SelectedKind through the shared SelectedItem property
        // helper at the end of the class.
        kindBox.Bind(SelectingItemsControlSelectedItem(), new Binding("SelectedKind"));
        kindBox.HorizontalAlignment = HorizontalAlignment.Stretch;
        AutomationProperties.SetName(kindBox, Texts.MediaDialogs.KindToAdd);
        kindBox.ItemTemplate = new FuncDataTemplate<MediaChoice>((_, _) => MediaLinkTemplates.BuildHeaderText(null));
        kindField.Children.Add(kindBox);
        grid.Children.Add(kindField);

        // The person and source panes share one row. Their visibility comes from NeedsPerson and
        // NeedsSource, so the view model has to keep those two flags from being true at the same
        // time, or both panes stack up.
        var pickers = new StackPanel { Spacing = 10 };
        Grid.SetRow(pickers, 3);

        var personPane = new StackPanel { Spacing = 8 };
        personPane.Bind(IsVisibleProperty, new Binding("NeedsPerson"));

        var presetField = new StackPanel();
        presetField.Classes.Add("field");
        // The field for already linked persons appears only while ShowsLinkedPersons is true. It
        // is still nested in the person pane, so NeedsPerson must also be true.
        presetField.Bind(IsVisibleProperty, new Binding("ShowsLinkedPersons"));
        var presetLabel = new TextBlock();
        presetLabel.Classes.Add("setting-name");
        presetLabel.Bind(TextBlock.TextProperty, new Binding("LinkedPersonsHeading"));
        presetField.Children.Add(presetLabel);
        var presetList = new ItemsControl();
        presetList.Bind(ItemsControl.ItemsSourceProperty, new Binding("LinkedPersons"));
        // The list's accessible name uses the same heading text as the visible label, so both
        // change together.
        presetList.Bind(AutomationProperties.NameProperty, new Binding("LinkedPersonsHeading"));
        presetList.ItemTemplate = new FuncDataTemplate<PersonOption>((_, _) => MediaLinkTemplates.BuildPersonChoiceRow(null));
        presetField.Children.Add(presetList);
        personPane.Children.Add(presetField);

        var picker = new PersonPicker();
        picker.Bind(DataContextProperty, new Binding("PersonSearch"));
        // The picker's own DataContext is rebound to PersonSearch, so a plain path here would
        // resolve against the picker's view model. Walking up to the enclosing StackPanel reaches
        // the dialog view model, which is where ShowsPersonPicker lives.
        picker.Bind(IsVisibleProperty, new Binding("DataContext.ShowsPersonPicker")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(StackPanel) },
        });
        FocusOnShow.SetIsEnabled(picker, true);
        personPane.Children.Add(picker);

        var personRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 10,
        };
        // The row and the events field further down both bind to ShowsPerson, so the chosen person
        // and their events appear and disappear together.
        personRow.Bind(IsVisibleProperty, new Binding("ShowsPerson"));
        var personText = new StackPanel { Spacing = 1 };
        var personName = new TextBlock();
        personName.Classes.Add("row-title");
        // The fallback keeps the text empty while Person is null, since a failed path
        // would otherwise show nothing useful.
        personName.Bind(TextBlock.TextProperty, new Binding("Person.Name") { FallbackValue = "" });
        personName.TextWrapping = TextWrapping.Wrap;
        personText.Children.Add(personName);
        var personDetails = MutedNote();
        // Same empty fallback as the name, for when Person is null.
        personDetails.Bind(TextBlock.TextProperty, new Binding("Person.Life") { FallbackValue = "" });
        personText.Children.Add(personDetails);
        personRow.Children.Add(personText);
        var changePerson = new Button();
        Grid.SetColumn(changePerson, 1);
        changePerson.Classes.Add("link");
        // The "another person" link runs ChangePersonCommand from the dialog view model. It has no
        // CommandParameter.
        changePerson.Bind(Button.CommandProperty, new Binding("ChangePersonCommand"));
        changePerson.VerticalAlignment = VerticalAlignment.Top;
        changePerson.Content = new TextBlock { Text = Texts.MediaDialogs.AnotherPerson };
        personRow.Children.Add(changePerson);
        personPane.Children.Add(personRow);

        var eventsField = new StackPanel();
        eventsField.Classes.Add("field");
        eventsField.Bind(IsVisibleProperty, new Binding("ShowsPerson"));
        eventsField.Children.Add(SettingName(Texts.Common.Events));
        var eventKindBox = new ComboBox();
        eventKindBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("EventTypes"));
        eventKindBox.Bind(SelectingItemsControlSelectedItem(), new Binding("SelectedEventType"));
        eventKindBox.HorizontalAlignment = HorizontalAlignment.Stretch;
        // The event-type filter has its own switch, ShowsEventTypes, so the event list can show
        // without it.
        eventKindBox.Bind(IsVisibleProperty, new Binding("ShowsEventTypes"));
        AutomationProperties.SetName(eventKindBox, Texts.MediaDialogs.EventTypeFilter);
        eventKindBox.ItemTemplate = new FuncDataTemplate<MediaChoice>((_, _) => MediaLinkTemplates.BuildChoiceHeaderText(null));
        eventsField.Children.Add(eventKindBox);
        var eventList = new ListBox();
        eventList.Classes.Add("person-results");
        eventList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Events"));
        AutomationProperties.SetName(eventList, Texts.Common.Events);
        // The command name is joined into the path "DataContext.PickEventCommand". If the view
        // model's command is renamed, this string must change too, or the binding finds nothing
        // and the rows get no command.
        eventList.ItemTemplate = new FuncDataTemplate<MediaLinkChoice>((_, _) => BuildLinkChoiceItem("PickEventCommand"));
        eventsField.Children.Add(eventList);
        var eventsNote = MutedNote();
        eventsNote.Bind(TextBlock.TextProperty, new Binding("EventsNotice"));
        // The note is hidden whenever EventsNotice is null. An empty string still counts as not
        // null, so it leaves a blank, visible line.
        eventsNote.Bind(IsVisibleProperty, new Binding("EventsNotice") { Converter = ObjectConverters.IsNotNull });
        eventsField.Children.Add(eventsNote);
        personPane.Children.Add(eventsField);

        pickers.Children.Add(personPane);

        var sourcePane = new StackPanel { Spacing = 8 };
        sourcePane.Bind(IsVisibleProperty, new Binding("NeedsSource"));

        var sourceSearchPane = new StackPanel { Spacing = 6 };
        sourceSearchPane.Bind(IsVisibleProperty, new Binding("ShowsSourcePicker"));
        // The Name is set on the box and the box is registered in the grid's scope from above.
        // Lookups by "MediaLinkSourceSearch" therefore resolve within this dialog.
        var sourceSearch = new TextBox { Name = "MediaLinkSourceSearch" };
        names.Register("MediaLinkSourceSearch", sourceSearch);
        sourceSearch.Classes.Add("search");
        // Typing in the box updates SourceText, which is the text the view model uses for the
        // Sources list bound below.
        sourceSearch.Bind(TextBox.TextProperty, new Binding("SourceText"));
        sourceSearch.PlaceholderText = Texts.MediaDialogs.FindSourcePlaceholder;
        AutomationProperties.SetName(sourceSearch, Texts.MediaDialogs.FindSource);
        var searchIcon = new Icon();
        // The icon geometry is looked up from this MainView upward through its resources. The key
        // must be reachable from there when the dialog is built.
        searchIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Search"));
        searchIcon.Size = 14;
        searchIcon.Margin = new Thickness(10, 0, 0, 0);
        sourceSearch.InnerLeftContent = searchIcon;
        sourceSearchPane.Children.Add(sourceSearch);
        var sourceResults = new ListBox();
        sourceResults.Classes.Add("person-results");
        sourceResults.Bind(ItemsControl.ItemsSourceProperty, new Binding("Sources"));
        AutomationProperties.SetName(sourceResults, Texts.Common.Sources);
        // The attached FocusAfterPick target is given the search box object itself. This is why
        // the box is created before the results list.
        sourceResults.SetValue(FocusAfterPick.TargetProperty, sourceSearch);
        // Source rows run PickSourceCommand with the clicked choice, using the same ListBox walk
        // as the event rows.
        sourceResults.ItemTemplate = new FuncDataTemplate<MediaLinkChoice>((_, _) => BuildLinkChoiceItem("PickSourceCommand"));
        sourceSearchPane.Children.Add(sourceResults);
        sourcePane.Children.Add(sourceSearchPane);

        var sourceRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 10,
        };
        // This row and the citations field share ShowsSource, so the chosen source and its
        // citations show together.
        sourceRow.Bind(IsVisibleProperty, new Binding("ShowsSource"));
        var sourceTitle = new TextBlock();
        sourceTitle.Classes.Add("row-title");
        // The fallback keeps the title empty while Source is null.
        sourceTitle.Bind(TextBlock.TextProperty, new Binding("Source.Text") { FallbackValue = "" });
        sourceTitle.TextWrapping = TextWrapping.Wrap;
        sourceRow.Children.Add(sourceTitle);
        var changeSource = new Button();
        Grid.SetColumn(changeSource, 1);
        changeSource.Classes.Add("link");
        changeSource.Bind(Button.CommandProperty, new Binding("ChangeSourceCommand"));
        changeSource.VerticalAlignment = VerticalAlignment.Top;
        changeSource.Content = new TextBlock { Text = Texts.MediaDialogs.AnotherSource };
        sourceRow.Children.Add(changeSource);
        sourcePane.Children.Add(sourceRow);

        var citationsField = new StackPanel();
        citationsField.Classes.Add("field");
        citationsField.Bind(IsVisibleProperty, new Binding("ShowsSource"));
        citationsField.Children.Add(SettingName(Texts.Common.Citations));
        var citationList = new ListBox();
        citationList.Classes.Add("person-results");
        citationList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Citations"));
        AutomationProperties.SetName(citationList, Texts.Common.Citations);
        // Citation rows run PickCitationCommand through the same row builder.
        citationList.ItemTemplate = new FuncDataTemplate<MediaLinkChoice>((_, _) => BuildLinkChoiceItem("PickCitationCommand"));
        citationsField.Children.Add(citationList);
        var noCitations = MutedNote();
        noCitations.Text = Texts.MediaDialogs.NoCitations;
        noCitations.TextWrapping = TextWrapping.Wrap;
        // The "!" operator turns Count into a boolean and negates it. With Count 0 the value is
        // false, negated to true, so the note shows. With Count 3 it is true, negated to false, so
        // the note hides.
        noCitations.Bind(IsVisibleProperty, new Binding("!Citations.Count"));
        citationsField.Children.Add(noCitations);
        sourcePane.Children.Add(citationsField);

        var citationsNote = MutedNote();
        citationsNote.Bind(TextBlock.TextProperty, new Binding("SourcesNotice"));
        // The same null test as the events note applies here. This note sits outside
        // citationsField, so it can show even when ShowsSource is false.
        citationsNote.Bind(IsVisibleProperty, new Binding("SourcesNotice") { Converter = ObjectConverters.IsNotNull });
        sourcePane.Children.Add(citationsNote);

        pickers.Children.Add(sourcePane);
        grid.Children.Add(pickers);

        var buttons = new StackPanel();
        // The cancel and confirm buttons go in the last row, 4.
        Grid.SetRow(buttons, 4);
        buttons.Classes.Add("dialog-buttons");
        var cancel = new Button();
        cancel.Classes.Add("outlined");
        // Both captions are bound, so the view model decides the wording of each button.
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancel);
        var confirm = new Button();
        confirm.Classes.Add("primary");
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        // Confirm runs ConfirmCommand with no parameter. The view model works from its own
        // selected state.
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirm);
        grid.Children.Add(buttons);

        return grid;
    }

    /// <summary>
    /// A person, event, source or citation to link to: a click runs the dialog's pick command with it,
    /// and a chosen one stays marked.
    /// </summary>
    private static Control BuildLinkChoiceItem(string command)
    {
        // The button stretches across the list width, so the whole row is clickable and not just
        // its text.
        var button = new Button { HorizontalAlignment = HorizontalAlignment.Stretch };
        button.Classes.Add("menu-row");
        // The "selected" class is applied while the item's IsChosen is true and removed when it
        // turns false. This keeps a picked row marked.
        button.BindClass("selected", new Binding("IsChosen"), null);
        // Inside a ListBox row the DataContext is the choice item, not the dialog. Walking up to
        // the ListBox reaches the dialog's DataContext. For example, command "PickSourceCommand"
        // becomes the path "DataContext.PickSourceCommand" on that ListBox.
        button.Bind(Button.CommandProperty, new Binding("DataContext." + command)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBox) },
        });
        // A Binding with no path yields the row's DataContext itself, so the pick command receives
        // the clicked choice item as its parameter.
        button.Bind(Button.CommandParameterProperty, new Binding());
        var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
        text.Bind(TextBlock.TextProperty, new Binding("Text"));
        var detail = new TextBlock();
        detail.Classes.Add("muted");
        detail.Classes.Add("small");
        detail.Bind(TextBlock.TextProperty, new Binding("Detail"));
        // The detail line hides when HasDetail is false, so rows without details take up only one
        // line.
        detail.Bind(IsVisibleProperty, new Binding("HasDetail"));
        button.Content = new StackPanel { Spacing = 1, Children = { text, detail } };
        return button;
    }

    /// <summary>
    /// Returns the SelectedItem property of SelectingItemsControl. Both combo boxes in the dialog
    /// bind their selection through it.
    /// </summary>
    private static AvaloniaProperty SelectingItemsControlSelectedItem() =>
        Avalonia.Controls.Primitives.SelectingItemsControl.SelectedItemProperty;
}
