/*
 * Builds, in code, the row for adding one event to the main view. A top grid holds the event-type
 * combo box, the date and place fields and a remove button. A lower grid holds optional value and
 * descriptor inputs. Every control binds by path to the inherited DataContext, except the date and
 * place fields, which get their own contexts from the Date and Place members.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using System;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the add-event row; every binding is relative to the DataContext inherited from the
    /// host, which must expose TypeMenu, Date, Place, RemoveCommand, Name and the
    /// value/descriptor members.
    /// </summary>
    private Control BuildNewEventEditor()
    {
        var panel = new StackPanel();
        panel.Classes.Add("new-event");

        var mainRow = new Grid();
        mainRow.Classes.Add("new-event-row");
        mainRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        mainRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        mainRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
        // Both grids end in an Auto column in size group "remove", so under a shared-size scope
        // they end at the same width. Both star splits also total 7: the 2 of 2:2:3 matches the 2
        // of 2:5, so detail labels sit under the type box and inputs span the date and place
        // columns.
        mainRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "remove" });
        panel.Children.Add(mainRow);

        var eventTypes = new ComboBox();
        eventTypes.Classes.Add("event-types");
        eventTypes.Bind(ItemsControl.ItemsSourceProperty, new Binding("TypeMenu.Items"));
        eventTypes.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("TypeMenu.Selected"));
        eventTypes.HorizontalAlignment = HorizontalAlignment.Stretch;
        eventTypes.VerticalAlignment = VerticalAlignment.Top;
        eventTypes.PlaceholderText = Texts.Common.Choose;
        // The screen-reader name comes from Name passed through EditorLabels.EventType, not from
        // the placeholder, which disappears once an item is chosen.
        eventTypes.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = EditorLabels.EventType });
        // The factory ignores its arguments, so the heading control from BuildHeadingText must
        // read the EventTypeMenuItem it gets as its DataContext.
        eventTypes.ItemTemplate = new FuncDataTemplate<EventTypeMenuItem>((_, _) => BuildHeadingText());
        mainRow.Children.Add(eventTypes);

        var date = new DateField();
        Grid.SetColumn(date, 1);
        // Rebinding DataContext to Date means the DateField's own bindings resolve against that
        // child object, not the event row.
        date.Bind(StyledElement.DataContextProperty, new Binding("Date"));
        mainRow.Children.Add(date);

        var place = new PlaceField();
        Grid.SetColumn(place, 2);
        place.Bind(StyledElement.DataContextProperty, new Binding("Place"));
        place.VerticalAlignment = VerticalAlignment.Top;
        mainRow.Children.Add(place);

        var remove = new Button();
        Grid.SetColumn(remove, 3);
        remove.Classes.Add("flat");
        remove.Classes.Add("square");
        remove.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
        remove.VerticalAlignment = VerticalAlignment.Top;
        ToolTip.SetTip(remove, Texts.Edit.RemoveEvent);
        remove.Bind(AutomationProperties.NameProperty, new Binding("Name") { Converter = EditorLabels.Remove });
        var closeIcon = new Icon();
        // The icon geometry is looked up once, at build time, through this view's resource chain.
        closeIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Close"));
        closeIcon.Size = 14;
        remove.Content = closeIcon;
        mainRow.Children.Add(remove);

        var detailsRow = new Grid();
        detailsRow.Classes.Add("new-event-row");
        // Hiding this grid hides both detail pairs at once; inside it, ShowsValue and
        // ShowsDescriptor gate each label and box separately.
        detailsRow.Bind(Visual.IsVisibleProperty, new Binding("ShowsDetails"));
        detailsRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        detailsRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
        detailsRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "remove" });
        panel.Children.Add(detailsRow);

        var valueLabel = new TextBlock();
        valueLabel.Classes.Add("muted");
        valueLabel.Classes.Add("small");
        valueLabel.Bind(TextBlock.TextProperty, new Binding("ValueLabel"));
        valueLabel.Bind(Visual.IsVisibleProperty, new Binding("ShowsValue"));
        valueLabel.VerticalAlignment = VerticalAlignment.Center;
        // With no row definitions, the value pair and the descriptor pair share the same two
        // cells, and only their visibility flags decide which one shows.
        detailsRow.Children.Add(valueLabel);

        var value = new TextBox();
        Grid.SetColumn(value, 1);
        value.Bind(TextBox.TextProperty, new Binding("Value"));
        value.Bind(Visual.IsVisibleProperty, new Binding("ShowsValue"));
        // The placeholder and the accessible name both follow ValueLabel, so they change together
        // when the bound label changes.
        value.Bind(TextBox.PlaceholderTextProperty, new Binding("ValueLabel"));
        value.Bind(AutomationProperties.NameProperty, new Binding("ValueLabel"));
        detailsRow.Children.Add(value);

        var descriptorLabel = new TextBlock();
        descriptorLabel.Classes.Add("muted");
        descriptorLabel.Classes.Add("small");
        descriptorLabel.Bind(TextBlock.TextProperty, new Binding("DescriptorLabel"));
        descriptorLabel.Bind(Visual.IsVisibleProperty, new Binding("ShowsDescriptor"));
        descriptorLabel.VerticalAlignment = VerticalAlignment.Center;
        detailsRow.Children.Add(descriptorLabel);

        var descriptor = new TextBox();
        Grid.SetColumn(descriptor, 1);
        descriptor.Bind(TextBox.TextProperty, new Binding("Descriptor"));
        descriptor.Bind(Visual.IsVisibleProperty, new Binding("ShowsDescriptor"));
        // The placeholder here is fixed text, while the accessible name follows DescriptorLabel.
        descriptor.PlaceholderText = Texts.Edit.DescriptorPlaceholder;
        descriptor.Bind(AutomationProperties.NameProperty, new Binding("DescriptorLabel"));
        detailsRow.Children.Add(descriptor);

        // Only the outer panel is returned, and the caller must host it where the inherited
        // DataContext has the members bound above.
        return panel;
    }
}
