/*
 * Builds parts of the person view in code instead of markup: a card with a header bar and a
 * collapsible event map, a filter row, and a wrap panel for item lists. Every binding here has no
 * source, so it resolves against the DataContext each control inherits. The card's header and its
 * map share state through `IsCollapsed` and `Page.Map`.
 */
using Avalonia.Automation;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>Builds the person card: header bar (section grip, title,
    /// collapse control, path toggle) and the collapsible event map.</summary>
    private Border BuildPathCard()
    {
        var card = new Border { Classes = { "card", "person-card" } };
        // The "collapsed" class follows `IsCollapsed` on the DataContext, so styles can change the
        // card's look when the section collapses.
        card.BindClass("collapsed", new Binding("IsCollapsed"), null);

        var body = new StackPanel();
        card.Child = body;

        var header = new HeaderBar { Classes = { "card-header" } };
        body.Children.Add(header);

        var titleRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
        header.Children.Add(titleRow);

        var grip = new ContentControl();
        // A binding with no path passes the whole DataContext as the content, so the section grip
        // template receives the section object itself.
        grip.Bind(ContentControl.ContentProperty, new Binding());
        // If the resource is missing or is not an `IDataTemplate`, the `as` cast gives null and no
        // explicit template is set.
        grip.ContentTemplate = this.FindResource("Solnolio.Template.SectionGrip") as IDataTemplate;
        titleRow.Children.Add(grip);

        var title = new TextBlock { Classes = { "card-title" } };
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleRow.Children.Add(title);

        var collapse = new ContentControl();
        collapse.Bind(ContentControl.ContentProperty, new Binding());
        collapse.ContentTemplate = this.FindResource("Solnolio.Template.SectionCollapse") as IDataTemplate;
        titleRow.Children.Add(collapse);

        var pathToggle = new ToggleButton { Classes = { "flat" } };
        // `ShowPath` belongs to the same `Page.Map` object that the `EventMapView` below uses as
        // its DataContext, so the toggle and the map share one value. `IsChecked` binds two-way by
        // default.
        pathToggle.Bind(ToggleButton.IsCheckedProperty, new Binding("Page.Map.ShowPath"));
        // The leading "!" negates the value, so the toggle hides while the card is collapsed,
        // matching the map host below.
        pathToggle.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        ToolTip.SetTip(pathToggle, Texts.Person.PathTip);
        AutomationProperties.SetName(pathToggle, Texts.Person.PathName);
        header.Children.Add(pathToggle);

        var toggleContent = new StackPanel { Orientation = Orientation.Horizontal };
        pathToggle.Content = toggleContent;

        var iconHost = new Panel { Classes = { "fit-icon" } };
        var icon = new Icon();
        icon[Icon.DataProperty] = this.FindResource("Solnolio.Icon.Timeline");
        iconHost.Children.Add(icon);
        toggleContent.Children.Add(iconHost);

        var label = new Collapser { Classes = { "fit-label" } };
        label.Child = new TextBlock { Text = Texts.Person.Path };
        toggleContent.Children.Add(label);

        var mapHost = new Panel();
        mapHost.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
        Motion.SetReveal(mapHost, MotionKind.Down);
        // The "map-tall" class is on only while Page.AlwaysCompact is false.
        mapHost.BindClass("map-tall", new Binding("!Page.AlwaysCompact"), null);
        body.Children.Add(mapHost);

        var eventMap = new EventMapView();
        // Inside the map, bindings resolve against `Page.Map` rather than against the person
        // section.
        eventMap.Bind(StyledElement.DataContextProperty, new Binding("Page.Map"));
        mapHost.Children.Add(eventMap);

        return card;
    }

    /// <summary>Builds the filter row:
    /// Grid { CheckBox, TextBlock(filter count) }.</summary>
    private Grid BuildFilterRow()
    {
        // The star column gives all remaining width to the checkbox, and the auto column sizes
        // itself to the count text.
        var row = new Grid { Classes = { "filter-row" },
            ColumnDefinitions = new ColumnDefinitions
            {
                new() { Width = new GridLength(1, GridUnitType.Star) },
                new() { Width = new GridLength(0, GridUnitType.Auto) },
            },
        };
        var filterCheck = new CheckBox();
        filterCheck.Bind(ContentControl.ContentProperty, new Binding("Label"));
        filterCheck.Bind(ToggleButton.IsCheckedProperty, new Binding("IsActive"));
        row.Children.Add(filterCheck);

        // Filter count — read-only text.
        var filterCount = new TextBlock { Classes = { "filter-count" } };
        // The checkbox has no column set, so it stays in column 0.
        Grid.SetColumn(filterCount, 1);
        filterCount.Bind(TextBlock.TextProperty, new Binding("FilterCountText"));
        row.Children.Add(filterCount);

        return row;
    }

    /// <summary>Items panel for wrapped item lists.</summary>
    private static WrapPanel BuildWrapPanel()
    {
        // Each call returns a new panel, because a control can have only one parent and so one
        // panel cannot be shared between lists.
        return new WrapPanel();
    }
}
