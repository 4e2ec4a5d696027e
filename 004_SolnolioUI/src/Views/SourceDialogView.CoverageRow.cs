/*
 * Builds, in code instead of markup, the Avalonia controls for rows in the source dialog: two text
 * blocks bound to Label and Summary, and an editable coverage row. All bindings are relative to
 * the row's DataContext, so each built control reads from and writes to whatever item the template
 * is applied to. BuildCoverageRow builds a two-column grid: the fields fill the first column and
 * the remove button sits in the second. The event-type picker opens a flyout that lists EventTypes
 * with CreateOptionCheckBox, and the shared CreateIcon helper supplies both of the row's glyphs.
 */
#pragma warning disable 1591

namespace Solnolio.UI.Views {
    using global::System;
    using global::Avalonia;
    using global::Avalonia.Automation;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Controls.Templates;
    using global::Avalonia.Data;
    using global::Avalonia.Layout;
    using global::Avalonia.Media;
    using global::Solnolio.Core.Localization;
    using global::Solnolio.UI.ViewModels;
    using Icon = global::Solnolio.UI.Controls.Icon;
    
    
    public partial class SourceDialogView : UserControl {
        
        private partial class CoverageRowTemplates {
            
            public static object BuildLabelText(IServiceProvider serviceProvider) {
                TextBlock text = new TextBlock();
                text.Bind(TextBlock.TextProperty, new Binding("Label"));
                return text;
            }
            
            /// <summary>
            /// Trimming with an ellipsis keeps a long summary to one visible line instead of
            /// letting it push the layout wider.
            /// </summary>
            public static object BuildSummaryText(IServiceProvider serviceProvider) {
                TextBlock text = new TextBlock();
                text.Bind(TextBlock.TextProperty, new Binding("Summary"));
                text.TextTrimming = TextTrimming.CharacterEllipsis;
                return text;
            }
            
            /// <summary>
            /// One source row: a picker for the recorded event types, the period and place
            /// it covers, and a button that removes the row.
            /// </summary>
            public static object BuildCoverageRow(IServiceProvider serviceProvider) {
                Border row = new Border();
                row.Classes.Add("editor-row");
                
                // The "*,Auto" columns give the fields all remaining width, while the remove
                // button takes only the width of its icon.
                Grid layout = new Grid();
                row.Child = layout;
                layout.ColumnDefinitions = new ColumnDefinitions("*,Auto");
                layout.ColumnSpacing = 8D;
                
                StackPanel fields = new StackPanel();
                layout.Children.Add(fields);
                fields.Spacing = 8D;
                
                Button typePicker = new Button();
                fields.Children.Add(typePicker);
                typePicker.Classes.Add("outlined");
                typePicker.Classes.Add("type-picker");
                // The button's visible text is the bound selection, which changes, so a fixed
                // accessible name tells screen readers what the picker is for.
                AutomationProperties.SetName(typePicker, Texts.SourceDialogs.EventsRecorded);
                
                Flyout typeFlyout = new Flyout();
                // The flyout opens below the picker with the left edges lined up, so the option
                // list drops down from the button.
                typeFlyout.Placement = PlacementMode.BottomEdgeAlignedLeft;
                ScrollViewer typeScroller = new ScrollViewer();
                typeFlyout.Content = typeScroller;
                typeScroller.Classes.Add("type-options");
                // With horizontal scrolling disabled, options are measured to the scroller's width
                // instead of scrolling sideways; only vertical scrolling remains.
                typeScroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                ItemsControl typeList = new ItemsControl();
                typeScroller.Content = typeList;
                typeList.Bind(ItemsControl.ItemsSourceProperty, new Binding("EventTypes"));
                // Each option is built by CreateOptionCheckBox; the template
                // ignores its arguments, and the option becomes the item's DataContext through the
                // ItemsControl.
                typeList.ItemTemplate = new FuncDataTemplate<EventTypeOption>((_, _) => CreateOptionCheckBox());
                typePicker.Flyout = typeFlyout;
                
                Grid pickerContent = new Grid();
                typePicker.Content = pickerContent;
                // The text takes the star column and is trimmed, so a long list of selected types
                // never pushes the chevron in the Auto column out of view.
                pickerContent.ColumnDefinitions = new ColumnDefinitions("*,Auto");
                pickerContent.ColumnSpacing = 8D;
                TextBlock selectedTypes = new TextBlock();
                pickerContent.Children.Add(selectedTypes);
                selectedTypes.Bind(TextBlock.TextProperty, new Binding("EventTypesText"));
                selectedTypes.TextTrimming = TextTrimming.CharacterEllipsis;
                Icon chevron = CreateIcon("Solnolio.Icon.ChevronDown");
                pickerContent.Children.Add(chevron);
                Grid.SetColumn(chevron, 1);
                
                Grid fieldRow = new Grid();
                fields.Children.Add(fieldRow);
                fieldRow.Classes.Add("field-row");
                // The two equal star columns split the row's width evenly between the period and
                // the place.
                fieldRow.ColumnDefinitions = new ColumnDefinitions("*,*");
                
                StackPanel periodField = new StackPanel();
                fieldRow.Children.Add(periodField);
                periodField.Classes.Add("field");
                TextBlock periodLabel = new TextBlock();
                periodField.Children.Add(periodLabel);
                periodLabel.Classes.Add("setting-name");
                periodLabel.Text = Texts.SourceDialogs.Period;
                DateField period = new DateField();
                periodField.Children.Add(period);
                // The date field gets the row item's Date object as its own DataContext, so its
                // inner bindings resolve against that object and not against the row.
                period.Bind(StyledElement.DataContextProperty, new Binding("Date"));
                
                StackPanel placeField = new StackPanel();
                fieldRow.Children.Add(placeField);
                Grid.SetColumn(placeField, 1);
                placeField.Classes.Add("field");
                // Top alignment keeps the place field level with the top of the period field when
                // the two differ in height.
                placeField.VerticalAlignment = VerticalAlignment.Top;
                TextBlock placeLabel = new TextBlock();
                placeField.Children.Add(placeLabel);
                placeLabel.Classes.Add("setting-name");
                placeLabel.Text = Texts.Common.Place;
                TextBox place = new TextBox();
                placeField.Children.Add(place);
                // TextBox.Text binds two-way by default in Avalonia, so typing writes back to the
                // row's Place.
                place.Bind(TextBox.TextProperty, new Binding("Place"));
                place.PlaceholderText = Texts.SourceDialogs.PlaceCoveredPlaceholder;
                AutomationProperties.SetName(place, Texts.SourceDialogs.PlaceCovered);
                
                Button remove = new Button();
                layout.Children.Add(remove);
                Grid.SetColumn(remove, 1);
                remove.Classes.Add("flat");
                remove.Classes.Add("square");
                remove.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
                remove.VerticalAlignment = VerticalAlignment.Top;
                // The button shows only an icon, so the tooltip and the accessible name give it
                // readable text.
                ToolTip.SetTip(remove, Texts.Common.Remove);
                AutomationProperties.SetName(remove, Texts.SourceDialogs.RemoveRecords);
                remove.Content = CreateIcon("Solnolio.Icon.Close");
                
                return row;
            }
            
            private static Icon CreateIcon(string resourceKey) {
                Icon icon = new Icon();
                // The resource is looked up from the icon's place in the visual tree through an
                // observable, so Data is filled once the icon is attached and follows later
                // changes to that resource.
                icon.Bind(Icon.DataProperty, icon.GetResourceObservable(resourceKey));
                icon.Size = 14D;
                return icon;
            }
        }
    }
}
