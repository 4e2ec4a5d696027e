/*
 * Builds the event editor dialog in code as a three-row grid: a heading, a scrolling stack of
 * fields and a button bar. Every control binds by property path to the dialog's DataContext, so
 * one view model supplies the values, the commands and the flags that hide optional fields. Fields
 * are added to the stack in the order they appear on screen. Local static helpers build the
 * repeated pieces: labelled field blocks, blocks whose visibility follows a bound flag,
 * Enter-to-save key bindings, read-only coordinate boxes and resource-backed icons.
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
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
namespace Solnolio.UI.Views;
/// <summary>
/// Hosts the modal dialog grid, drops shipped recordings onto the open person, keeps the
/// gender background overlays in sync with the edited person, and mediates the editor modals.
/// </summary>
public partial class MainView : UserControl
{
    /// <summary>The event editor dialog: heading, the scrolling field list and the button bar.</summary>
    internal Control BuildEventEditorDialog ()
    {
        // The Auto rows size the heading and the button bar to their content, and the star row
        // gives the rest of the height to the scroller. A long field list therefore scrolls
        // instead of pushing the buttons out of the dialog.
        var dialog = new Grid { Classes = { "dialog" }, RowDefinitions = new RowDefinitions ("Auto,*,Auto") };

        // The heading gets no Grid.SetRow call, so it sits in row 0.
        dialog.Children.Add (new TextBlock
        {
            Classes = { "h2" },
            [!TextBlock.TextProperty] = new Binding ("Title"),
            TextWrapping = TextWrapping.Wrap,
        });

        // The scroller placed in row 1 wraps this stack, and the stack's child order is the
        // on-screen order of the fields.
        var fields = new StackPanel { Classes = { "fields" } };

        // Type
        var typeBox = new ComboBox
        {
            Classes = { "event-types" },
            [!ItemsControl.ItemsSourceProperty] = new Binding ("TypeMenu.Items"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding ("TypeMenu.Selected"),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = new FuncDataTemplate<EventTypeMenuItem> ((_, _) => BuildHeadingText ()),
        };
        FocusOnShow.SetIsEnabled (typeBox, true);
        AutomationProperties.SetName (typeBox, Texts.Common.Type);
        // Field stacks its children top to bottom, here the label above the combo box.
        fields.Children.Add (Field (SettingName (Texts.Common.Type), typeBox));

        // Value, with its research-task button
        fields.Children.Add (ShownField (
            "ShowsValue",
            BoundSettingName ("ValueLabel"),
            SaveOnEnter (new TextBox
            {
                [!TextBox.TextProperty] = new Binding ("Value"),
                [!AutomationProperties.NameProperty] = new Binding ("ValueLabel"),
                InnerRightContent = new FieldTaskButton { [!StyledElement.DataContextProperty] = new Binding ("ValueResearchTask") },
            })));

        // Descriptor
        var descriptor = SaveOnEnter (new TextBox
        {
            [!TextBox.TextProperty] = new Binding ("Descriptor"),
            [!AutomationProperties.NameProperty] = new Binding ("DescriptorLabel"),
        });
        // The descriptor block is shown only while ShowsDescriptor is true, and its label text
        // comes from DescriptorLabel rather than a fixed string.
        ToolTip.SetTip (descriptor, Texts.Events.DescriptorTip);
        fields.Children.Add (ShownField ("ShowsDescriptor", BoundSettingName ("DescriptorLabel"), descriptor));

        // Date and place
        var datePlace = new Grid { Classes = { "field-row" }, ColumnDefinitions = new ColumnDefinitions ("2*,3*") };
        // With columns of 2* and 3*, date and place split the width 2:3. A 500 px row gives 200 px
        // to the date and 300 px to the place.
        datePlace.Children.Add (Field (
            SettingName (Texts.Common.Date),
            new DateField { [!StyledElement.DataContextProperty] = new Binding ("Date") }));
        var place = Field (
            SettingName (Texts.Common.Place),
            new PlaceField { [!StyledElement.DataContextProperty] = new Binding ("Place") });
        // The place block goes in column 1, and top alignment keeps it from stretching to the row
        // height when the date block is taller.
        Grid.SetColumn (place, 1);
        place.VerticalAlignment = VerticalAlignment.Top;
        datePlace.Children.Add (place);
        fields.Children.Add (datePlace);

        // Coordinates and their lookup
        var coordinates = new Grid { Classes = { "field-row" }, ColumnDefinitions = new ColumnDefinitions ("*,*,*") };
        // The three equal star columns give a 600 px row 200 px per column: latitude, longitude,
        // then the lookup button.
        coordinates.Children.Add (Field (SettingName (Texts.Common.Latitude), Coordinate ("Latitude", Texts.Common.Latitude)));
        var longitude = Field (SettingName (Texts.Common.Longitude), Coordinate ("Longitude", Texts.Common.Longitude));
        Grid.SetColumn (longitude, 1);
        coordinates.Children.Add (longitude);
        // Left and bottom alignment keep the button at its natural size beside the bottom edge of
        // the coordinate boxes instead of filling the third column.
        var lookup = new Button
        {
            Classes = { "outlined", "square" },
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Bottom,
            [!Button.CommandProperty] = new Binding ("LookUpCoordinatesCommand"),
            [!Visual.IsVisibleProperty] = new Binding ("OffersLookup"),
            Content = Glyph ("Solnolio.Icon.Globe"),
        };
        Grid.SetColumn (lookup, 2);
        ToolTip.SetTip (lookup, Texts.Events.LookupCoordinatesTip);
        // The tooltip still appears when the bound command has disabled the button.
        ToolTip.SetShowOnDisabled (lookup, true);
        AutomationProperties.SetName (lookup, Texts.Places.LookupTip);
        coordinates.Children.Add (lookup);
        // The coordinates grid takes the place of a label in this block, and the bound help text
        // sits under it.
        fields.Children.Add (Field (
            coordinates,
            new TextBlock
            {
                Classes = { "small-help", "muted" },
                [!TextBlock.TextProperty] = new Binding ("CoordinatesHelp"),
            }));

        // Description
        var description = new TextBox
        {
            Classes = { "multiline" },
            [!TextBox.TextProperty] = new Binding ("Description"),
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            PlaceholderText = Texts.Events.DescriptionPlaceholder,
        };
        AutomationProperties.SetName (description, Texts.Common.Description);
        fields.Children.Add (Field (SettingName (Texts.Common.Description), description));

        // Participants
        var participants = new StackPanel { Spacing = 8 };
        // The header row sets the section title beside a chip that shows ParticipationText.
        var participantsHeader = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        var participantsTitle = SettingName (Texts.Events.Participants);
        participantsTitle.VerticalAlignment = VerticalAlignment.Center;
        participantsHeader.Children.Add (participantsTitle);
        participantsHeader.Children.Add (new Border
        {
            Classes = { "chip" },
            Margin = new Thickness (0),
            Child = new TextBlock { [!TextBlock.TextProperty] = new Binding ("ParticipationText") },
        });
        participants.Children.Add (participantsHeader);

        // One row is built by BuildParticipantRow for each item in Participants.
        var participantRows = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding ("Participants"),
            ItemTemplate = new FuncDataTemplate<EventParticipantRow> ((_, _) => BuildParticipantRow ()),
        };
        AutomationProperties.SetName (participantRows, Texts.Events.Participants);
        participants.Children.Add (participantRows);

        // The partner choice is shown only while ShowsPartnerChoice is true, and the combo box
        // renders each PartnerChoice by its Name.
        var partner = new ComboBox
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding ("Partners"),
            [!SelectingItemsControl.SelectedItemProperty] = new Binding ("SelectedPartner"),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            [!Visual.IsVisibleProperty] = new Binding ("ShowsPartnerChoice"),
            PlaceholderText = Texts.Events.ChooseRecordedPartner,
            ItemTemplate = new FuncDataTemplate<PartnerChoice> ((_, _) => new TextBlock { [!TextBlock.TextProperty] = new Binding ("Name") }),
        };
        AutomationProperties.SetName (partner, Texts.Events.Partner);
        participants.Children.Add (partner);

        // The visibility binding sits on a host panel because the picker's own DataContext is
        // rebound to ParticipantSearch. A binding on the picker would look for CanAddParticipants
        // there and not on the editor's view model.
        var pickerHost = new Panel { [!Visual.IsVisibleProperty] = new Binding ("CanAddParticipants") };
        pickerHost.Children.Add (new PersonPicker { [!StyledElement.DataContextProperty] = new Binding ("ParticipantSearch") });
        participants.Children.Add (pickerHost);

        var participantHint = new TextBlock
        {
            Classes = { "small-help", "date-preview" },
            [!TextBlock.TextProperty] = new Binding ("ParticipationHelp"),
            [!Visual.IsVisibleProperty] = new Binding ("HasParticipationHelp"),
        };
        // BindClass sets the "warning" class on the hint while ParticipationHelpIsWarning is true.
        participantHint.BindClass ("warning", new Binding ("ParticipationHelpIsWarning"), null!);
        participants.Children.Add (participantHint);

        fields.Children.Add (new Border { Classes = { "participants" }, Child = participants });

        // Citations
        var citations = new Panel { [!Visual.IsVisibleProperty] = new Binding ("HasCitations") };
        citations.Children.Add (new FactCitationsView { [!StyledElement.DataContextProperty] = new Binding ("Citations") });
        fields.Children.Add (citations);

        // Media
        fields.Children.Add (ShownField (
            "HasMedia",
            SettingName (Texts.Common.Media),
            new EditorMediaStrip { [!StyledElement.DataContextProperty] = new Binding ("Media") }));

        // Place detail
        var placeDetail = SaveOnEnter (new TextBox
        {
            [!TextBox.TextProperty] = new Binding ("PlaceDetail"),
            PlaceholderText = Texts.Events.PlaceDetailPlaceholder,
        });
        AutomationProperties.SetName (placeDetail, Texts.Events.PlaceDetail);
        // Each ShownField here and below hides its label together with its input when the named
        // flag is false.
        fields.Children.Add (ShownField ("ShowsPlaceDetail", SettingName (Texts.Events.PlaceDetail), placeDetail));

        // Age
        var age = SaveOnEnter (new TextBox
        {
            [!TextBox.TextProperty] = new Binding ("Age"),
            PlaceholderText = Texts.Events.AgePlaceholder,
        });
        AutomationProperties.SetName (age, Texts.Events.Age);
        fields.Children.Add (ShownField ("ShowsAge", SettingName (Texts.Events.Age), age));

        // Cause
        var cause = SaveOnEnter (new TextBox { [!TextBox.TextProperty] = new Binding ("Cause") });
        AutomationProperties.SetName (cause, Texts.Events.Cause);
        fields.Children.Add (ShownField ("ShowsCause", SettingName (Texts.Events.Cause), cause));

        // Did not happen
        var didNotHappen = new CheckBox
        {
            [!ToggleButton.IsCheckedProperty] = new Binding ("DidNotHappen"),
            Content = Texts.Events.DidNotHappen,
            [!Visual.IsVisibleProperty] = new Binding ("ShowsNotHappened"),
        };
        // The checkbox carries its own text as content, so it is added without a Field wrapper and
        // has only its own visibility binding.
        ToolTip.SetTip (didNotHappen, Texts.Events.DidNotHappenTip);
        fields.Children.Add (didNotHappen);

        // Disabling horizontal scrolling constrains the fields to the dialog width, so wrapping
        // text and stretched controls fit the width instead of scrolling sideways.
        var scroller = new ScrollViewer
        {
            Classes = { "dialog-fields" },
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = fields,
        };
        Grid.SetRow (scroller, 1);
        dialog.Children.Add (scroller);

        // Button bar
        var buttons = new Grid { ColumnDefinitions = new ColumnDefinitions ("Auto,Auto,*") };
        // Delete and Add task take their natural widths in the two Auto columns, and the star
        // column holds Cancel and Save.
        Grid.SetRow (buttons, 2);

        // Delete appears only while IsEdit is true.
        buttons.Children.Add (new Button
        {
            Classes = { "flat", "danger" },
            [!Button.CommandProperty] = new Binding ("DeleteCommand"),
            [!Visual.IsVisibleProperty] = new Binding ("IsEdit"),
            VerticalAlignment = VerticalAlignment.Bottom,
            Content = NavItem ("Solnolio.Icon.Trash", Texts.Common.DeleteEllipsis),
        });

        // Add task appears only while CanAddTask is true and sits in the second column.
        var addTask = new Button
        {
            Classes = { "flat" },
            [!Button.CommandProperty] = new Binding ("AddResearchTaskCommand"),
            [!Visual.IsVisibleProperty] = new Binding ("CanAddTask"),
            VerticalAlignment = VerticalAlignment.Bottom,
            Content = NavItem ("Solnolio.Icon.Research", Texts.Events.AddTask),
        };
        Grid.SetColumn (addTask, 1);
        ToolTip.SetTip (addTask, Texts.Events.AddTaskTip);
        buttons.Children.Add (addTask);

        var dialogButtons = new StackPanel { Classes = { "dialog-buttons" } };
        Grid.SetColumn (dialogButtons, 2);
        // The Cancel and Save captions come from CancelText and ConfirmText rather than fixed
        // strings.
        dialogButtons.Children.Add (new Button
        {
            Classes = { "outlined" },
            [!ContentControl.ContentProperty] = new Binding ("CancelText"),
            [!Button.CommandProperty] = new Binding ("CancelCommand"),
        });
        dialogButtons.Children.Add (new Button
        {
            Classes = { "primary" },
            [!ContentControl.ContentProperty] = new Binding ("ConfirmText"),
            [!Button.CommandProperty] = new Binding ("ConfirmCommand"),
        });
        buttons.Children.Add (dialogButtons);

        dialog.Children.Add (buttons);
        return dialog;

        // Collects any number of controls, usually a label followed by an input, into one stack
        // with the "field" class.
        static StackPanel Field (params Control[] children)
        {
            var field = new StackPanel { Classes = { "field" } };
            field.Children.AddRange (children);
            return field;
        }

        // Wraps the controls with Field and binds the whole block's IsVisible to the given path.
        // The label therefore disappears with its input.
        static StackPanel ShownField (string shownWhen, params Control[] children)
        {
            var field = Field (children);
            field[!Visual.IsVisibleProperty] = new Binding (shownWhen);
            return field;
        }

        // The label text is fixed when the block is built.
        static TextBlock SettingName (string text) => new () { Classes = { "setting-name" }, Text = text };

        // The label text follows the bound path, so it can change while the dialog is open.
        static TextBlock BoundSettingName (string path) =>
            new () { Classes = { "setting-name" }, [!TextBlock.TextProperty] = new Binding (path) };

        // Enter runs the same ConfirmCommand as the Save button, so single-line fields can be saved
        // without moving to the button bar.
        static TextBox SaveOnEnter (TextBox box)
        {
            // The binding's source is the box, and its path goes through the box's DataContext.
            // The command is found on whatever view model the box currently has, because a
            // KeyBinding gets no DataContext of its own.
            box.KeyBindings.Add (new KeyBinding
            {
                Gesture = KeyGesture.Parse ("Enter"),
                [!KeyBinding.CommandProperty] = new Binding ("DataContext.ConfirmCommand") { Source = box },
            });
            return box;
        }

        // The one-way binding and IsReadOnly let the value flow only from the view model into the
        // box, so the user cannot type a coordinate here.
        static TextBox Coordinate (string path, string name)
        {
            var box = new TextBox
            {
                Classes = { "readonly" },
                [!TextBox.TextProperty] = new Binding (path) { Mode = BindingMode.OneWay },
                IsReadOnly = true,
            };
            AutomationProperties.SetName (box, name);
            return box;
        }

        static Icon Glyph (string key)
        {
            var glyph = new Icon ();
            // When no application is running, the conditional access yields null, and the icon
            // gets null data.
            glyph.SetValue (Icon.DataProperty, Application.Current?.FindResource (key));
            return glyph;
        }

        // Builds button content from a 15 px icon and a label set 6 px to its right.
        static StackPanel NavItem (string iconKey, string text)
        {
            var item = new StackPanel { Classes = { "navitem" } };
            var glyph = Glyph (iconKey);
            glyph.Size = 15;
            item.Children.Add (glyph);
            item.Children.Add (new TextBlock { Text = text, Margin = new Thickness (6, 0, 0, 0) });
            return item;
        }
    }
}
