/*
 * Builds the main view's add-person dialog in code as a three-row grid: a title, a scrolling stack
 * of fields, and a footer of commands. None of the controls get a data object directly; each binds
 * by property path against the DataContext the dialog inherits. That context must therefore expose
 * every path used here, such as Title, Name, Duplicates, SexChoices, Events, Relationships, Note
 * and the commands. Two item templates build one row per duplicate candidate and one editor per
 * new event. The duplicate rows reach back up to the dialog's context for their commands.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Each call creates a new, independent control tree. The returned grid sets no DataContext of
    /// its own, so its bindings resolve against wherever it is placed.
    /// </summary>
    private Control BuildPersonDialog()
    {
        // Title and footer rows take their natural height and the middle row takes the rest, so
        // the footer buttons stay in view however long the form grows.
        var dialog = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
        dialog.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);

        var fields = new StackPanel();
        fields.Classes.Add("fields");

        // With horizontal scrolling disabled, the fields are measured to the scroller's width, so
        // wrapping text wraps instead of widening the dialog.
        var scroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = fields,
        };
        scroller.Classes.Add("dialog-fields");
        // Row 1 is the star row, so only this part scrolls.
        Grid.SetRow(scroller, 1);
        dialog.Children.Add(scroller);

        // Group headings use the "field-group" class, while single-field captions use
        // "setting-name".
        fields.Children.Add(Label(Texts.Edit.NameHeading, "field-group"));

        var nameFields = new NameFields();
        // Rebinds the DataContext so NameFields binds relative to the Name object, and
        // "Name.Preview" below reads the same object from the dialog's context.
        nameFields.Bind(StyledElement.DataContextProperty, new Binding("Name"));
        fields.Children.Add(nameFields);

        var nameHint = new TextBlock();
        nameHint.Classes.Add("small-help");
        nameHint.Classes.Add("muted");
        nameHint.Bind(TextBlock.TextProperty, new Binding("Name.Preview"));
        // Hidden while Name.Preview is null; an empty string still counts as not null and shows an
        // empty line.
        nameHint.Bind(Visual.IsVisibleProperty, new Binding("Name.Preview") { Converter = ObjectConverters.IsNotNull });
        fields.Children.Add(nameHint);

        var duplicatesHeading = new TextBlock();
        duplicatesHeading.Classes.Add("duplicates-heading");
        duplicatesHeading.Classes.Add("small-help");
        duplicatesHeading.Bind(TextBlock.TextProperty, new Binding("DuplicatesHeading"));

        // The template ignores both of its arguments, so every row is built the same way. Each
        // row's bindings read from the DuplicateCandidate that the ItemsControl sets as that row's
        // DataContext.
        var duplicateList = new ItemsControl { ItemTemplate = new FuncDataTemplate<DuplicateCandidate>((_, _) => BuildDuplicateRow()) };
        duplicateList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Duplicates"));
        AutomationProperties.SetName(duplicateList, Texts.Edit.PossibleDuplicates);

        var duplicatesPanel = new StackPanel { Spacing = 6 };
        duplicatesPanel.Children.Add(duplicatesHeading);
        duplicatesPanel.Children.Add(duplicateList);

        var duplicates = new Border { Child = duplicatesPanel };
        duplicates.Classes.Add("duplicates");
        // Visibility depends only on HasDuplicates and not on the list itself, so the two must
        // agree. If HasDuplicates is true while Duplicates is empty, only the heading shows.
        duplicates.Bind(Visual.IsVisibleProperty, new Binding("HasDuplicates"));
        fields.Children.Add(duplicates);

        var sexField = new StackPanel();
        sexField.Classes.Add("field");
        sexField.Children.Add(Label(Texts.Common.Sex, "setting-name"));

        var sexChoice = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemsPanel = CreateSegmentedItemsPanel(),
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        sexChoice.Classes.Add("segmented");
        sexChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("SexChoices"));
        // SelectedSex must be one of the SexChoices instances; a value that no item equals leaves
        // no segment selected.
        sexChoice.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedSex"));
        AutomationProperties.SetName(sexChoice, Texts.Common.Sex);
        sexField.Children.Add(sexChoice);

        // The text is fixed when the dialog is built; only its visibility follows the view model.
        var sexGuessed = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            Text = Texts.Edit.SexGuessed,
        };
        sexGuessed.Classes.Add("small-help");
        sexGuessed.Classes.Add("muted");
        sexGuessed.Bind(Visual.IsVisibleProperty, new Binding("SexIsGuessed"));
        sexField.Children.Add(sexGuessed);
        fields.Children.Add(sexField);

        var livingField = new StackPanel();
        livingField.Classes.Add("field");
        livingField.Children.Add(Label(Texts.Common.Living, "setting-name"));

        var livingChoice = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemsPanel = CreateSegmentedItemsPanel(),
            ItemTemplate = CreateTreeOptionTemplate(),
        };
        livingChoice.Classes.Add("segmented");
        livingChoice.Bind(ItemsControl.ItemsSourceProperty, new Binding("LivingChoices"));
        // The same rule as for sex applies: SelectedLiving must match an item from LivingChoices.
        livingChoice.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedLiving"));
        AutomationProperties.SetName(livingChoice, Texts.Common.Living);
        livingField.Children.Add(livingChoice);

        var livingHint = new TextBlock();
        livingHint.Classes.Add("small-help");
        livingHint.Classes.Add("muted");
        livingHint.Bind(TextBlock.TextProperty, new Binding("LivingHelp"));
        // Same rule as the name hint: visible for any non-null LivingHelp, including an empty one.
        livingHint.Bind(Visual.IsVisibleProperty, new Binding("LivingHelp") { Converter = ObjectConverters.IsNotNull });
        livingField.Children.Add(livingHint);
        fields.Children.Add(livingField);

        fields.Children.Add(Label(Texts.Edit.EventsHeading, "field-group"));

        var newEvents = new StackPanel();
        newEvents.Classes.Add("new-events");
        // Any Grid inside this panel whose column names the "remove" group shares that column's
        // width with the others. This keeps the header's empty fourth column as wide as the widest
        // such column below it, so the star columns line up.
        Grid.SetIsSharedSizeScope(newEvents, true);

        var eventHeader = new Grid();
        eventHeader.Classes.Add("new-event-row");
        // The star weights split the width left after the auto column in the ratio 2:2:3. For
        // example, with 700 pixels left, event and date get 200 each and place gets 300.
        eventHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        eventHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        eventHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
        eventHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "remove" });

        // No column is set here, so the event caption sits in column 0. The fourth column has no
        // caption.
        eventHeader.Children.Add(Label(Texts.Common.Event, "setting-name"));
        var dateLabel = Label(Texts.Common.Date, "setting-name");
        Grid.SetColumn(dateLabel, 1);
        eventHeader.Children.Add(dateLabel);
        var placeLabel = Label(Texts.Common.Place, "setting-name");
        Grid.SetColumn(placeLabel, 2);
        eventHeader.Children.Add(placeLabel);
        newEvents.Children.Add(eventHeader);

        // As with the duplicates, the template ignores its arguments, and each editor binds
        // against its NewEventRow.
        var eventRows = new ItemsControl { ItemTemplate = new FuncDataTemplate<NewEventRow>((_, _) => BuildNewEventEditor()) };
        eventRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Events"));
        AutomationProperties.SetName(eventRows, Texts.Common.Events);
        newEvents.Children.Add(eventRows);

        var plusIcon = new Icon { Size = 14 };
        // The icon geometry is looked up once, at build time, from this view upward through its
        // resources. It is stored as a plain value rather than a dynamic reference.
        plusIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Plus"));

        var addEventContent = new StackPanel();
        addEventContent.Classes.Add("navitem");
        addEventContent.Children.Add(plusIcon);
        addEventContent.Children.Add(new TextBlock
        {
            Text = Texts.Edit.AddEvent,
            Margin = new Thickness(6, 0, 0, 0),
        });

        var addEvent = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Content = addEventContent,
        };
        addEvent.Classes.Add("outlined");
        addEvent.Bind(Button.CommandProperty, new Binding("AddEventCommand"));
        AutomationProperties.SetName(addEvent, Texts.Edit.AddEventName);
        ToolTip.SetTip(addEvent, Texts.Edit.AddEventTip);
        newEvents.Children.Add(addEvent);
        fields.Children.Add(newEvents);

        var relationshipsHeading = Label(Texts.Edit.RelationshipsHeading, "field-group");
        // The heading and the content each bind ShowsRelations, so both must keep the same path
        // to appear and disappear together.
        relationshipsHeading.Bind(Visual.IsVisibleProperty, new Binding("ShowsRelations"));
        fields.Children.Add(relationshipsHeading);

        // The panel shares the dialog's context and reads the Relationships path from it.
        var relationships = RelationTemplates.BuildNewRelationsPanel(new Binding("Relationships"));
        relationships.Bind(Visual.IsVisibleProperty, new Binding("ShowsRelations"));
        fields.Children.Add(relationships);

        var noteField = new StackPanel();
        noteField.Classes.Add("field");
        noteField.Children.Add(Label(Texts.Common.Note, "setting-name"));

        var note = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
        };
        note.Classes.Add("multiline");
        note.Bind(TextBox.TextProperty, new Binding("Note"));
        AutomationProperties.SetName(note, Texts.Common.Note);
        noteField.Children.Add(note);
        fields.Children.Add(noteField);

        // The save-and-add-another button takes its natural width on the left, and the cancel and
        // confirm stack gets the remaining width.
        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetRow(footer, 2);
        dialog.Children.Add(footer);

        var saveAndAddAnother = new Button
        {
            Content = Texts.Edit.SaveAndAddAnother,
            VerticalAlignment = VerticalAlignment.Bottom,
        };
        saveAndAddAnother.Classes.Add("outlined");
        saveAndAddAnother.Bind(Button.CommandProperty, new Binding("SaveAndAddAnotherCommand"));
        ToolTip.SetTip(saveAndAddAnother, Texts.Edit.SaveAndAddAnotherTip);
        footer.Children.Add(saveAndAddAnother);

        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        Grid.SetColumn(buttons, 1);

        var cancel = new Button();
        cancel.Classes.Add("outlined");
        // Cancel and confirm labels come from the view model, so the same dialog can show
        // different wording without being rebuilt.
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancel);

        var confirm = new Button();
        confirm.Classes.Add("primary");
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirm);
        footer.Children.Add(buttons);

        return dialog;
    }

    /// <summary>
    /// Builds a caption from text read once at build time. The text is not bound, so it does not
    /// follow later changes to the Texts values.
    /// </summary>
    private static TextBlock Label(string text, string cssClass)
    {
        var label = new TextBlock { Text = text };
        label.Classes.Add(cssClass);
        return label;
    }

    /// <summary>
    /// One person already in the tree who may be the one entered, with the ways to take them
    /// instead; the commands sit on the dialog, so they are reached through the dialog's context.
    /// </summary>
    private static Control BuildDuplicateRow()
    {
        // The name column stretches, while the two buttons keep their natural widths with 6 pixels
        // between the columns.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"), ColumnSpacing = 6 };
        var name = new DockPanel { VerticalAlignment = VerticalAlignment.Center };
        var life = new TextBlock { Margin = new Thickness(8, 0, 0, 0), [!TextBlock.TextProperty] = new Binding("Life") };
        life.Classes.Add("muted");
        life.Classes.Add("small");
        // The life text is docked right and added before the name. The name, added last, then
        // fills the remaining width as the DockPanel's last child.
        DockPanel.SetDock(life, Dock.Right);
        name.Children.Add(life);
        name.Children.Add(new NameBlock { [!NameBlock.PersonNameProperty] = new Binding("Parts"), [!NameBlock.TextProperty] = new Binding("Name") });
        grid.Children.Add(name);
        // Open has no visibility condition. Use This Person is shown only while the dialog's
        // CanUseExisting is true.
        grid.Children.Add(DialogCommand(1, Texts.Edit.Open, Texts.Edit.OpenInsteadTip, "OpenExistingCommand", EditorLabels.OpenInstead, null));
        grid.Children.Add(DialogCommand(2, Texts.Edit.UseThisPerson, Texts.Edit.UseInsteadTip, "UseExistingCommand", EditorLabels.UseInstead, "CanUseExisting"));
        return grid;

        // Creates one command button for a duplicate row. The command and the optional visibility
        // flag are looked up on the dialog's context, while the parameter and accessible name come
        // from the row's own candidate.
        static Button DialogCommand(int column, string text, string tip, string command, IValueConverter label, string? shownWhen)
        {
            var button = new Button
            {
                Content = text,
                [!Button.CommandProperty] = new Binding("DataContext." + command)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ItemsControl), AncestorLevel = 1 },
                },
                [!Button.CommandParameterProperty] = new Binding(),
                [!AutomationProperties.NameProperty] = new Binding("Name") { Converter = label },
            };
            button.Classes.Add("flat");
            ToolTip.SetTip(button, tip);
            // A null condition leaves the button always visible. Otherwise visibility uses the
            // same ancestor lookup as the command.
            if (shownWhen is not null)
                button.Bind(Visual.IsVisibleProperty, new Binding("DataContext." + shownWhen)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ItemsControl), AncestorLevel = 1 },
                });
            // The column number comes from the caller: 1 for Open and 2 for Use This Person, next
            // to the star column holding the name.
            Grid.SetColumn(button, column);
            return button;
        }
    }
}
