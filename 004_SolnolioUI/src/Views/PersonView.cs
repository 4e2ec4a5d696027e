/*
 * Builds the visual tree for one row of a person's list of events and binds its parts to the row's
 * data item. The row is a Border holding a four-cell TableRowPanel (title, date, place and
 * details, image and source marks) with an EventImageStrip below it. Most values and visibilities
 * come from one-step or two-step property paths that re-read the item when it raises
 * PropertyChanged. The two buttons instead take their commands from the enclosing UserControl's
 * PersonViewModel and pass the row's own item as the parameter. Several elements come in pairs
 * switched by xba and its negation, so only one of each pair shows at a time.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using CompiledAvaloniaXaml;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Holds the row-building method and three helpers that turn XamlIlHelpers property descriptors
    /// into compiled bindings.
    /// </summary>
    private class XamlClosure_44
    {
        /// <summary>
        /// Creates a new, unattached row on every call and wires up bindings without evaluating
        /// them; values only appear once the row gets a DataContext, which is the item the row
        /// stands for. The service provider is not read here.
        /// </summary>
        public static object Build_29(IServiceProvider serviceProvider)
        {
            var row = new Border();
            row.Classes.Add("person-row");
            // These class bindings toggle the style classes on the row as the bound values change.
            // "other" is applied when xgb is false, because NotProperty inverts it. The three path
            // bindings are independent, so more than one class can be set at once.
            row.BindClass("other", NotProperty(XamlIlHelpers.xgb()), null);
            row.BindClass("family", PropertyPath(XamlIlHelpers.xge()), null);
            row.BindClass("national", PropertyPath(XamlIlHelpers.xgh()), null);
            row.BindClass("global", PropertyPath(XamlIlHelpers.xgk()), null);
            // The same xbd value feeds both attached properties, so the map highlight and the fact
            // highlight key this row by the same value.
            row.Bind(MapHighlight.EventIdProperty, PropertyPath(XamlIlHelpers.xbd()));
            row.Bind(FactHighlight.KeyProperty, PropertyPath(XamlIlHelpers.xbd()));

            // The outer StackPanel stacks the table above the image strip, so the strip spans the
            // full row width instead of sitting in a column.
            var content = new StackPanel();
            row.Child = content;

            // The four column definitions are added in the same order as the four cells added
            // below. For example, the first column is at least 120 wide and is capped by MaxShare
            // at 0.4. The third is the one marked Fill, with a 80 minimum.
            var table = new TableRowPanel { ColumnSpacing = 14 };
            table.Columns.Add(new TableColumn { MinWidth = 120, MaxShare = 0.4 });
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn { Fill = true, MinWidth = 80 });
            table.Columns.Add(new TableColumn());
            content.Children.Add(table);

            // Title column
            var titleCell = new Panel { VerticalAlignment = VerticalAlignment.Top };
            // The title cell is a plain Panel, so the button and the text block below are layered
            // in the same spot, and the IsVisible bindings decide which one is seen.
            table.Children.Add(titleCell);

            // The clickable title is shown only while xba is true. The plain titleText further
            // down shows the same xgn text when xba is false.
            var titleButton = new Button();
            titleButton.Classes.Add("title-link");
            titleButton.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xba()));
            // The button's DataContext is the row item, not the view model, so the command has to
            // be fetched from the enclosing view through ViewModelCommand.
            titleButton.Bind(Button.CommandProperty, ViewModelCommand(XamlIlHelpers.xbf()));
            // A binding with no path resolves to the DataContext itself, so the command receives
            // the row's item as its parameter.
            titleButton.Bind(Button.CommandParameterProperty, new CompiledBindingExtension());
            ToolTip.SetTip(titleButton, Texts.Common.Edit);
            // The accessible name is built from the same xgn value as the visible title, run
            // through the PersonViewTexts.EditEvent converter. That converter is cast to
            // IValueConverter here.
            var editName = PropertyPath(XamlIlHelpers.xgn());
            editName.Converter = (IValueConverter)PersonViewTexts.EditEvent;
            titleButton.Bind(AutomationProperties.NameProperty, editName);
            var titleButtonText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
            titleButtonText.Classes.Add("row-title");
            titleButtonText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xgn()));
            TrimmedText.SetShowsFull(titleButtonText, true);
            titleButton.Content = titleButtonText;
            titleCell.Children.Add(titleButton);

            // This block is the read-only twin of the button: same classes, trimming and text, and
            // it is visible under the opposite condition.
            var titleText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
            titleText.Classes.Add("row-title");
            titleText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xgn()));
            titleText.Bind(Visual.IsVisibleProperty, NotProperty(XamlIlHelpers.xba()));
            TrimmedText.SetShowsFull(titleText, true);
            titleCell.Children.Add(titleText);

            // Date column
            var dateCell = new StackPanel { Spacing = 1 };
            // The date cell stacks three optional lines. Each has its own visibility flag, so any
            // of them can be missing without leaving a gap apart from the 1-unit spacing.
            table.Children.Add(dateCell);

            var dateText = new TextBlock();
            dateText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xgq()));
            dateText.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xgs()));
            dateCell.Children.Add(dateText);

            var dateWords = new TextBlock();
            dateWords.Classes.Add("date-words");
            dateWords.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xgv()));
            dateWords.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xgx()));
            dateCell.Children.Add(dateWords);

            var dateNote = new TextBlock();
            dateNote.Classes.Add("muted");
            dateNote.Classes.Add("small");
            dateNote.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xha()));
            dateNote.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhc()));
            dateCell.Children.Add(dateNote);

            // Place and details column
            var detailCell = new StackPanel { Spacing = 1 };
            table.Children.Add(detailCell);

            // The chip carries the same "national" and "global" class toggles as the row, so its
            // look tracks the row's scope. It is shown only when xhe is true.
            var historyChip = new Border { HorizontalAlignment = HorizontalAlignment.Left };
            historyChip.Classes.Add("chip");
            historyChip.Classes.Add("history");
            historyChip.BindClass("national", PropertyPath(XamlIlHelpers.xgh()), null);
            historyChip.BindClass("global", PropertyPath(XamlIlHelpers.xgk()), null);
            historyChip.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhe()));
            var historyChipText = new TextBlock();
            historyChipText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xhh()));
            historyChip.Child = historyChipText;
            detailCell.Children.Add(historyChip);

            // In this DockPanel the warning icon is added first and docked right, so it takes the
            // right edge before the place text. The text, as the last child, fills what remains.
            var placeLine = new DockPanel { HorizontalAlignment = HorizontalAlignment.Left };
            placeLine.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhj()));
            detailCell.Children.Add(placeLine);

            var placeNote = new Solnolio.UI.Controls.Icon
            {
                Size = 13,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(4, 2, 0, 0)
            };
            DockPanel.SetDock(placeNote, Dock.Right);
            placeNote.Classes.Add("place-note");
            // Binding to the resource observable instead of a one-time lookup lets the icon follow
            // resource changes, such as a theme switch. The tooltip on the next lines comes from
            // xho.
            placeNote.Bind(Solnolio.UI.Controls.Icon.DataProperty, placeNote.GetResourceObservable("Solnolio.Icon.Warning"));
            placeNote.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhl()));
            placeNote.Bind(ToolTip.TipProperty, PropertyPath(XamlIlHelpers.xho()));
            placeLine.Children.Add(placeNote);

            // The place text wraps instead of trimming, so long place names grow the row's height.
            var placeText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            placeText.Classes.Add("muted");
            placeText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xhr()));
            placeLine.Children.Add(placeText);

            var detailText = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
            detailText.Classes.Add("muted");
            detailText.Classes.Add("small");
            detailText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xhu()));
            detailText.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhw()));
            TrimmedText.SetShowsFull(detailText, true);
            detailCell.Children.Add(detailText);

            // The second place line puts a bound label on the left and wrapping text to its right.
            // The whole line is hidden through xhy.
            var secondPlaceLine = new DockPanel();
            secondPlaceLine.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xhy()));
            detailCell.Children.Add(secondPlaceLine);

            var secondPlaceLabel = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 0, 4, 0)
            };
            DockPanel.SetDock(secondPlaceLabel, Dock.Left);
            secondPlaceLabel.Classes.Add("muted");
            secondPlaceLabel.Classes.Add("small");
            secondPlaceLabel.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xib()));
            secondPlaceLine.Children.Add(secondPlaceLabel);

            var secondPlaceText = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Top
            };
            secondPlaceText.Classes.Add("muted");
            secondPlaceText.Classes.Add("small");
            secondPlaceText.Classes.Add("place-second");
            secondPlaceText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xie()));
            secondPlaceLine.Children.Add(secondPlaceText);

            // In the participants section the label has its own visibility (xil), separate from
            // the section's (xig). This allows the links to show without the label.
            var participants = new WrapPanel();
            participants.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xig()));
            detailCell.Children.Add(participants);

            var participantsLabel = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            participantsLabel.Classes.Add("muted");
            participantsLabel.Classes.Add("small");
            participantsLabel.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xij()));
            participantsLabel.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xil()));
            participants.Children.Add(participantsLabel);

            var participantLinks = new ItemsControl();
            participantLinks.Classes.Add("inline-people");
            participantLinks.Classes.Add("small");
            participantLinks.Bind(ItemsControl.ItemsSourceProperty, PropertyPath(XamlIlHelpers.xio()));
            // The item template is looked up by resource key, so each entry in xio is drawn by
            // whatever "Solnolio.Template.PersonLink" resolves to in scope.
            participantLinks.Bind(ItemsControl.ItemTemplateProperty, participantLinks.GetResourceObservable("Solnolio.Template.PersonLink"));
            participants.Children.Add(participantLinks);

            var others = new WrapPanel();
            others.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xiq()));
            detailCell.Children.Add(others);

            // Unlike the participants label, this label's text is fixed from
            // Texts.Person.OthersWith rather than bound, and the section is hidden as a whole
            // through xiq.
            var othersLabel = new TextBlock
            {
                Text = Texts.Person.OthersWith,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            othersLabel.Classes.Add("muted");
            othersLabel.Classes.Add("small");
            others.Children.Add(othersLabel);

            var otherLinks = new ItemsControl();
            otherLinks.Classes.Add("inline-people");
            otherLinks.Classes.Add("small");
            otherLinks.Bind(ItemsControl.ItemsSourceProperty, PropertyPath(XamlIlHelpers.xit()));
            otherLinks.Bind(ItemsControl.ItemTemplateProperty, otherLinks.GetResourceObservable("Solnolio.Template.PersonLink"));
            others.Children.Add(otherLinks);

            // This text block is added to detailCell, not into the "others" WrapPanel above, so it
            // sits on its own line beneath the links.
            var othersText = new TextBlock();
            othersText.Classes.Add("muted");
            othersText.Classes.Add("small");
            othersText.Classes.Add("others");
            othersText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xiw()));
            othersText.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xiy()));
            detailCell.Children.Add(othersText);

            var noteText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            noteText.Classes.Add("muted");
            noteText.Classes.Add("small");
            noteText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xjb()));
            noteText.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xjd()));
            detailCell.Children.Add(noteText);

            var description = new TextBlock { TextWrapping = TextWrapping.Wrap };
            description.Classes.Add("event-description");
            description.Classes.Add("in-table");
            // Two-step path: the binding reads xjg on the item, then tqp on that result, and
            // re-subscribes when either level raises PropertyChanged.
            var descriptionText = PropertyPath(XamlIlHelpers.xjg(), XamlIlHelpers.tqp());
            // When the path cannot be resolved, for example when xjg is null, the text falls back
            // to null, leaving the block empty.
            descriptionText.FallbackValue = null;
            description.Bind(TextBlock.TextProperty, descriptionText);
            var descriptionVisible = PropertyPath(XamlIlHelpers.xjg(), XamlIlHelpers.tqs());
            // The string fallback is converted to the bool target, so an unresolved xjg hides the
            // description instead of leaving IsVisible at its default of true.
            descriptionVisible.FallbackValue = "False";
            description.Bind(Visual.IsVisibleProperty, descriptionVisible);
            detailCell.Children.Add(description);

            // The text is fixed from Texts.Person.DidNotHappen, so only its visibility (xjj)
            // depends on the item.
            var didNotHappen = new TextBlock { Text = Texts.Person.DidNotHappen };
            didNotHappen.Classes.Add("small");
            didNotHappen.Classes.Add("relation-label");
            didNotHappen.Classes.Add("warning");
            didNotHappen.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xjj()));
            detailCell.Children.Add(didNotHappen);

            // Images and sources column
            var markCell = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                VerticalAlignment = VerticalAlignment.Top
            };
            table.Children.Add(markCell);

            var imageMark = new StackPanel();
            imageMark.Classes.Add("event-image-mark");
            // Like the description, the image mark reads its visibility, tooltip and count through
            // xjm and hides through the "False" fallback when xjm cannot be resolved.
            var imageMarkVisible = PropertyPath(XamlIlHelpers.xjm(), XamlIlHelpers.tol());
            imageMarkVisible.FallbackValue = "False";
            imageMark.Bind(Visual.IsVisibleProperty, imageMarkVisible);
            imageMark.Bind(ToolTip.TipProperty, PropertyPath(XamlIlHelpers.xjm(), XamlIlHelpers.ton()));
            markCell.Children.Add(imageMark);

            var mediaIcon = new Solnolio.UI.Controls.Icon { Size = 13 };
            mediaIcon.Bind(Solnolio.UI.Controls.Icon.DataProperty, mediaIcon.GetResourceObservable("Solnolio.Icon.Media"));
            imageMark.Children.Add(mediaIcon);

            var imageCount = new TextBlock();
            imageCount.Classes.Add("muted");
            imageCount.Classes.Add("small");
            imageCount.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xjm(), XamlIlHelpers.toq()));
            imageMark.Children.Add(imageCount);

            // The source cell repeats the title pattern. A button shown when xba is true and a
            // plain text shown when it is false overlap in one Panel and share the same text and
            // "uncited" toggle.
            var sourceCell = new Panel();
            markCell.Children.Add(sourceCell);

            var sourceButton = new Button();
            sourceButton.Classes.Add("title-link");
            sourceButton.Bind(Visual.IsVisibleProperty, PropertyPath(XamlIlHelpers.xba()));
            // Same route as the title button: xjo is read from the ancestor view's
            // PersonViewModel, and the row item goes in as the parameter.
            sourceButton.Bind(Button.CommandProperty, ViewModelCommand(XamlIlHelpers.xjo()));
            sourceButton.Bind(Button.CommandParameterProperty, new CompiledBindingExtension());
            sourceButton.Bind(ToolTip.TipProperty, PropertyPath(XamlIlHelpers.xjq()));
            sourceButton.Bind(AutomationProperties.NameProperty, PropertyPath(XamlIlHelpers.xjq()));
            var sourceButtonText = new TextBlock();
            sourceButtonText.Classes.Add("small");
            sourceButtonText.Classes.Add("cited");
            // Both source elements start with the "cited" class and add "uncited" while xjt is
            // true, so styles can override one with the other.
            sourceButtonText.BindClass("uncited", PropertyPath(XamlIlHelpers.xjt()), null);
            sourceButtonText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xjw()));
            sourceButton.Content = sourceButtonText;
            sourceCell.Children.Add(sourceButton);

            var sourceText = new TextBlock();
            sourceText.Classes.Add("small");
            sourceText.Classes.Add("cited");
            sourceText.BindClass("uncited", PropertyPath(XamlIlHelpers.xjt()), null);
            sourceText.Bind(TextBlock.TextProperty, PropertyPath(XamlIlHelpers.xjw()));
            sourceText.Bind(Visual.IsVisibleProperty, NotProperty(XamlIlHelpers.xba()));
            sourceCell.Children.Add(sourceText);

            var imageStrip = new EventImageStrip();
            // The strip's DataContext is xjm itself rather than the row item. It therefore sees
            // the same object whose tol, ton and toq values drive the image mark above.
            imageStrip.Bind(StyledElement.DataContextProperty, PropertyPath(XamlIlHelpers.xjm()));
            content.Children.Add(imageStrip);

            // Only the Border is returned; every other element is reachable through its Child
            // chain.
            return row;
        }

        /// <summary>
        /// Chains the given properties in order into one path, each read through an
        /// INotifyPropertyChanged accessor. With one argument this is a plain property binding, and
        /// with two it reads the second property on the first one's value. An empty argument list
        /// builds a path with no steps.
        /// </summary>
        private static CompiledBindingExtension PropertyPath(params IPropertyInfo[] properties)
        {
            var builder = new CompiledBindingPathBuilder();
            foreach (var property in properties)
                builder = builder.Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor);
            return new CompiledBindingExtension(builder.Build());
        }

        /// <summary>
        /// Builds a one-property path with Not() in front, so the bound value is the boolean
        /// negation of the property. The pairs of elements toggled by xba depend on this.
        /// </summary>
        private static CompiledBindingExtension NotProperty(IPropertyInfo property)
        {
            return new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Not()
                .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
        }

        /// <summary>
        /// Starts at the nearest UserControl ancestor (level 0), reads its DataContext as an
        /// Avalonia property, casts it to PersonViewModel, and then reads the command property on
        /// it. Because of this, the binding only resolves once the row sits inside a UserControl
        /// whose DataContext is a PersonViewModel.
        /// </summary>
        private static CompiledBindingExtension ViewModelCommand(IPropertyInfo command)
        {
            return new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Ancestor(typeof(UserControl), 0)
                .Property(StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .TypeCast<PersonViewModel>()
                .Property(command, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
        }
    }
}
