/*
 * Builds in code the item visuals for two lists in the media view: a label and value row for
 * detail fields, and a clickable row for each media collection with an edit button beside it. Each
 * row binds to properties of its item, which is its data context. Commands instead come from the
 * view model of the nearest ancestor UserControl through CreateViewModelBinding, with the item or
 * its Id as the parameter. Look and state changes are left to the style classes added here.
 */
namespace Solnolio.UI.Views
{
    using Avalonia;
    using Avalonia.Automation;
    using Avalonia.Controls;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Media;
    using Solnolio.Core.Localization;
    using Solnolio.UI.Controls;
    using Solnolio.UI.ViewModels;

    public partial class MediaView : UserControl
    {
        private static IDataTemplate CreateDetailFieldTemplate()
        {
            // Both template arguments are ignored. Every item gets a fresh row, whose bindings
            // resolve against the item set as its data context.
            return new FuncDataTemplate<DetailField>((_, _) => BuildDetailFieldRow());
        }

        private static Control BuildDetailFieldRow()
        {
            // The fixed 96-pixel first column keeps labels aligned from row to row, and long
            // labels wrap inside it. The value takes the remaining width.
            var row = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(96, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star))
                },
                ColumnSpacing = 10,
                Margin = new Thickness(0, 3, 0, 3)
            };

            var label = new TextBlock();
            row.Children.Add(label);
            label.Classes.Add("detail-label");
            label[!TextBlock.TextProperty] = new Binding("Label");
            label.TextWrapping = TextWrapping.Wrap;

            var value = new SelectableTextBlock();
            row.Children.Add(value);
            Grid.SetColumn(value, 1);
            // OneWay keeps the binding from ever writing the displayed text back to Value.
            value[!TextBlock.TextProperty] = new Binding("Value") { Mode = BindingMode.OneWay };
            value.TextWrapping = TextWrapping.Wrap;

            return row;
        }

        private static Control BuildMediaCollectionRow()
        {
            var border = new Border();
            border.Classes.Add("media-collection");
            // Both classes follow item flags, so styles can mark the shown collection and a
            // pending drop. AllowDrop lets the border take part in drag and drop, but this method
            // attaches no drop handlers.
            border.BindClass("shown", new Binding("IsShown"), null);
            border.BindClass("drop", new Binding("IsDropTarget"), null);
            DragDrop.SetAllowDrop(border, true);

            var layout = new Grid();
            border.Child = layout;
            layout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });
            // The CollectionEdit shared size group lets this auto column match the same group in
            // other rows of a shared size scope, so edit buttons line up.
            layout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(0, GridUnitType.Auto),
                SharedSizeGroup = "CollectionEdit"
            });

            var toggleButton = new Button();
            layout.Children.Add(toggleButton);
            toggleButton.Classes.Add("menu-row");
            toggleButton.Classes.Add("media-collection-button");
            // Rows take the item as data context, so the command is reached on the enclosing
            // view's view model. The collection Id is passed as the parameter.
            toggleButton[!Button.CommandProperty] = CreateViewModelBinding("ShowCollectionCommand");
            toggleButton[!Button.CommandParameterProperty] = new Binding("Id");
            toggleButton[!ToolTip.TipProperty] = new Binding("ShowName");
            toggleButton[!AutomationProperties.NameProperty] = new Binding("ShowName");

            var toggleContent = new Grid();
            toggleButton.Content = toggleContent;
            toggleContent.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto))
            };
            toggleContent.ColumnSpacing = 8;

            var toggleLabel = new TextBlock();
            toggleContent.Children.Add(toggleLabel);
            toggleLabel[!TextBlock.TextProperty] = new Binding("Name");
            toggleLabel.TextTrimming = TextTrimming.CharacterEllipsis;

            var statusLabel = new TextBlock();
            toggleContent.Children.Add(statusLabel);
            Grid.SetColumn(statusLabel, 1);
            statusLabel.Classes.Add("people-life");
            statusLabel[!TextBlock.TextProperty] = new Binding("Count");

            var editButton = new Button();
            layout.Children.Add(editButton);
            Grid.SetColumn(editButton, 1);
            editButton.Classes.Add("flat");
            editButton.Classes.Add("square");
            editButton.Classes.Add("media-collection-edit");
            // The leading "!" negates IsAll, hiding the edit button on the collection whose IsAll
            // is true.
            editButton[!Visual.IsVisibleProperty] = new Binding("!IsAll");
            editButton[!Button.CommandProperty] = CreateViewModelBinding("EditCollectionCommand");
            // An empty binding passes the whole collection item, unlike the toggle button, which
            // passes only Id.
            editButton[!Button.CommandParameterProperty] = new Binding();
            ToolTip.SetTip(editButton, Texts.Media.EditCollectionTip);
            editButton[!AutomationProperties.NameProperty] = new Binding("EditName");

            var editIcon = new Icon();
            editButton.Content = editIcon;
            // The icon data is taken from an observable resource lookup, so it follows later
            // changes to the "Solnolio.Icon.Edit" resource.
            editIcon.Bind(Icon.DataProperty, editIcon.GetResourceObservable("Solnolio.Icon.Edit"));
            editIcon.Size = 13;

            return border;
        }

        /// <summary>
        /// Walks up from the target to the first UserControl and reads the path off its
        /// DataContext. For example, "EditCollectionCommand" becomes
        /// "DataContext.EditCollectionCommand" on that control.
        /// </summary>
        private static Binding CreateViewModelBinding(string path)
        {
            return new Binding("DataContext." + path)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl)
                }
            };
        }
    }
}
