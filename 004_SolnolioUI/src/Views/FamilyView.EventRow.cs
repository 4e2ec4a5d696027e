/*
 * Builds, entirely in code, the control tree for one event entry of the family view and returns
 * it. Every binding gives only a path, so each value resolves against the DataContext the row
 * inherits, and that item must expose the property names used here. The row is a bordered vertical
 * stack: a three-column table of title, date and details, then an image strip spanning the full
 * width. Optional parts always stay in the tree and are shown or hidden by their own boolean
 * bindings rather than being added or removed.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class FamilyView : UserControl
{
    /// <summary>
    /// Builds one event row: title and people, date, history or place details, description and images.
    /// </summary>
    private Control BuildEventRow()
    {
        // Row-level classes are toggled by bindings, so styles can mark the whole row for events
        // that are not the person's own, national or global; the national and global flags are
        // repeated on the scope chip further down.
        var row = new Border();
        row.Classes.Add("person-row");
        // The "other" class is set when the event is not the person's own, via the negating "!"
        // binding path; IsOwn itself is not bound anywhere in the row.
        row.BindClass("other", new Binding("!IsOwn"), null);
        row.BindClass("national", new Binding("IsNational"), null);
        row.BindClass("global", new Binding("IsGlobal"), null);
        // The event id is attached to the row as a MapHighlight value and bound like the other
        // properties, so it follows whatever item the row is currently showing.
        row.Bind(MapHighlight.EventIdProperty, new Binding("EventId"));

        var content = new StackPanel();
        row.Child = content;

        // The three columns are declared in the same order in which the title, date and detail
        // stacks are added to the table below: the first has a minimum of 120 and a MaxShare of
        // 0.45, the second no settings, and the third is the Fill column with a minimum of 80.
        var table = new TableRowPanel { ColumnSpacing = 14 };
        table.Columns.Add(new TableColumn { MinWidth = 120, MaxShare = 0.45 });
        table.Columns.Add(new TableColumn());
        table.Columns.Add(new TableColumn { Fill = true, MinWidth = 80 });
        content.Children.Add(table);

        // Title, people and images
        var titleColumn = new StackPanel { Spacing = 1 };
        table.Children.Add(titleColumn);

        var titleLine = new WrapPanel();
        titleColumn.Children.Add(titleLine);

        var title = new TextBlock
        {
            Margin = new Thickness(0, 0, 4, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        title.Classes.Add("row-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        TrimmedText.SetShowsFull(title, true);
        titleLine.Children.Add(title);

        var people = new ItemsControl();
        people.Classes.Add("inline-people");
        people.Bind(ItemsControl.ItemsSourceProperty, new Binding("People"));
        // FindResource searches the resource tree; the as cast leaves ItemTemplate null if the key
        // is missing or holds something other than an IDataTemplate.
        people.ItemTemplate = this.FindResource("Solnolio.Template.FamilyPersonLink") as IDataTemplate;
        // Visibility comes from HasPeople rather than from the People collection itself, so the
        // bound item decides when the inline list shows.
        people.Bind(Visual.IsVisibleProperty, new Binding("HasPeople"));
        titleLine.Children.Add(people);

        var imageMark = new StackPanel { Margin = new Thickness(8, 0, 0, 0) };
        imageMark.Classes.Add("event-image-mark");
        // The binding reaches through Images, so if Images is null the fallback hides the image mark
        // instead of leaving it shown.
        imageMark.Bind(Visual.IsVisibleProperty, new Binding("Images.ShowsMark") { FallbackValue = false });
        imageMark.Bind(ToolTip.TipProperty, new Binding("Images.MoreTip"));
        titleLine.Children.Add(imageMark);

        var mediaIcon = new Icon { Size = 13 };
        // The icon data is set once from resources with SetValue instead of being bound, so it
        // does not follow later changes to that resource entry.
        mediaIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Media"));
        imageMark.Children.Add(mediaIcon);

        var imageCount = new TextBlock();
        imageCount.Classes.Add("muted");
        imageCount.Classes.Add("small");
        imageCount.Bind(TextBlock.TextProperty, new Binding("Images.CountText"));
        imageMark.Children.Add(imageCount);

        // The warning text is fixed from the localized Texts when the row is built; only its
        // visibility follows the event's DidNotHappen flag.
        var didNotHappen = new TextBlock { Text = Texts.Family.DidNotHappen };
        didNotHappen.Classes.Add("small");
        didNotHappen.Classes.Add("relation-label");
        didNotHappen.Classes.Add("warning");
        didNotHappen.Bind(Visual.IsVisibleProperty, new Binding("DidNotHappen"));
        titleColumn.Children.Add(didNotHappen);

        // Date
        var dateColumn = new StackPanel { Spacing = 1 };
        table.Children.Add(dateColumn);

        var date = new TextBlock();
        date.Bind(TextBlock.TextProperty, new Binding("Date"));
        // The numeric date and its words form are hidden separately, so either one can appear
        // alone in the column.
        date.Bind(Visual.IsVisibleProperty, new Binding("HasDate"));
        dateColumn.Children.Add(date);

        var dateWords = new TextBlock();
        dateWords.Classes.Add("date-words");
        dateWords.Bind(TextBlock.TextProperty, new Binding("DateWords"));
        dateWords.Bind(Visual.IsVisibleProperty, new Binding("HasDateWords"));
        dateColumn.Children.Add(dateWords);

        // History scope or place, then description
        var detailColumn = new StackPanel { Spacing = 1 };
        table.Children.Add(detailColumn);

        // A Panel lays all its children in the same area, so the history block and the place block
        // overlap here and their own IsVisible bindings decide which one is seen.
        var detailHost = new Panel();
        detailColumn.Children.Add(detailHost);

        var history = new StackPanel { Spacing = 1 };
        history.Bind(Visual.IsVisibleProperty, new Binding("IsHistorical"));
        detailHost.Children.Add(history);

        var scopeChip = new Border { HorizontalAlignment = HorizontalAlignment.Left };
        scopeChip.Classes.Add("chip");
        scopeChip.Classes.Add("history");
        scopeChip.BindClass("national", new Binding("IsNational"), null);
        scopeChip.BindClass("global", new Binding("IsGlobal"), null);
        history.Children.Add(scopeChip);

        var scopeLabel = new TextBlock();
        scopeLabel.Bind(TextBlock.TextProperty, new Binding("ScopeText"));
        scopeChip.Child = scopeLabel;

        var historyNote = new TextBlock { TextWrapping = TextWrapping.Wrap };
        historyNote.Classes.Add("muted");
        historyNote.Classes.Add("small");
        historyNote.Bind(TextBlock.TextProperty, new Binding("HistoryText"));
        historyNote.Bind(Visual.IsVisibleProperty, new Binding("HasHistoryText"));
        history.Children.Add(historyNote);

        var place = new StackPanel { Spacing = 1 };
        place.Bind(Visual.IsVisibleProperty, new Binding("HasPlace"));
        detailHost.Children.Add(place);

        var placeLine = new DockPanel { HorizontalAlignment = HorizontalAlignment.Left };
        place.Children.Add(placeLine);

        var placeNoteIcon = new Icon
        {
            Size = 13,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(4, 2, 0, 0),
        };
        // DockPanel gives the remaining space to its last child, so the right-docked warning icon
        // must be added before placeText; with the order swapped the icon would become the filling
        // child instead of the text.
        DockPanel.SetDock(placeNoteIcon, Dock.Right);
        placeNoteIcon.Classes.Add("place-note");
        placeNoteIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Warning"));
        placeNoteIcon.Bind(Visual.IsVisibleProperty, new Binding("HasPlaceNote"));
        placeNoteIcon.Bind(ToolTip.TipProperty, new Binding("PlaceNote"));
        placeLine.Children.Add(placeNoteIcon);

        var placeText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        placeText.Classes.Add("muted");
        placeText.Bind(TextBlock.TextProperty, new Binding("Place"));
        placeLine.Children.Add(placeText);

        // PlaceUnion is cut to one line with an ellipsis, unlike the place text above it, which
        // wraps.
        var placeDetail = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        placeDetail.Classes.Add("muted");
        placeDetail.Classes.Add("small");
        placeDetail.Bind(TextBlock.TextProperty, new Binding("PlaceUnion"));
        placeDetail.Bind(Visual.IsVisibleProperty, new Binding("HasPlaceUnion"));
        TrimmedText.SetShowsFull(placeDetail, true);
        place.Children.Add(placeDetail);

        var secondPlace = new DockPanel();
        secondPlace.Bind(Visual.IsVisibleProperty, new Binding("HasPlaceSecond"));
        place.Children.Add(secondPlace);

        var secondPlaceLabel = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0, 0, 4, 0),
        };
        // The label docks left and the text, added last, takes the remaining width, so wrapped
        // lines of PlaceSecond stay to the right of the label.
        DockPanel.SetDock(secondPlaceLabel, Dock.Left);
        secondPlaceLabel.Classes.Add("muted");
        secondPlaceLabel.Classes.Add("small");
        secondPlaceLabel.Bind(TextBlock.TextProperty, new Binding("PlaceSecondLabel"));
        secondPlace.Children.Add(secondPlaceLabel);

        var secondPlaceText = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Top,
        };
        secondPlaceText.Classes.Add("muted");
        secondPlaceText.Classes.Add("small");
        secondPlaceText.Classes.Add("place-second");
        secondPlaceText.Bind(TextBlock.TextProperty, new Binding("PlaceSecond"));
        secondPlace.Children.Add(secondPlaceText);

        var description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        description.Classes.Add("event-description");
        // A missing Description yields no text and, through the next binding, a hidden
        // description rather than an empty wrapped block.
        description.Bind(TextBlock.TextProperty, new Binding("Description.Text") { FallbackValue = null });
        description.Bind(Visual.IsVisibleProperty, new Binding("Description.IsShown") { FallbackValue = false });
        detailColumn.Children.Add(description);

        var images = new EventImageStrip();
        // The strip gets the Images as its own DataContext and sits below the table, across the
        // full row width rather than in a column.
        images.Bind(StyledElement.DataContextProperty, new Binding("Images"));
        content.Children.Add(images);

        // No DataContext is set here; the bindings resolve once the returned row is given one or
        // inherits it from its parent.
        return row;
    }
}
