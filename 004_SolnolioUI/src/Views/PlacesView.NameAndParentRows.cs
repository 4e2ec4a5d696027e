/*
 * Builds the per-row controls of the places view in code, with no XAML template. Editable name
 * rows and fixed parent rows are each a Grid whose DataContext is the row view model, so their
 * text blocks bind straight to row properties. Their icon buttons bind commands on the view model
 * of the enclosing UserControl and pass the row itself as the command parameter. CreateIconButton
 * is the shared builder for every such button.
 */
using Solnolio.Core.Localization;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PlacesView : UserControl
{

    /* -------- ROW FACTORIES -------- */
    private Control CreateEditableRow(PlaceNameRow vm)
    {
        // The Star name column takes whatever width the three Auto columns leave, so long names
        // wrap instead of pushing the buttons out of view.
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(1, GridUnitType.Star), // Name
                new ColumnDefinition(0, GridUnitType.Auto), // Life
                new ColumnDefinition(0, GridUnitType.Auto), // Change name
                new ColumnDefinition(0, GridUnitType.Auto), // Remove
            },
            ColumnSpacing = 8,
            Margin        = new Avalonia.Thickness(0, 2, 0, 2),
            DataContext   = vm
        };

        // name label
        grid.Children.Add(new TextBlock
        {
            [Grid.ColumnProperty] = 0,
            [!TextBlock.TextProperty] = new global::Avalonia.Data.Binding(nameof(PlaceNameRow.Name)),
            TextWrapping = Avalonia.Media.TextWrapping.Wrap,
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        });

        // life range
        grid.Children.Add(new TextBlock
        {
            [Grid.ColumnProperty] = 1,
            Classes = { "people-life" },
            [!TextBlock.TextProperty] = new global::Avalonia.Data.Binding(nameof(PlaceNameRow.KindText)),
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        });

        // Change-name button
        grid.Children.Add(CreateIconButton("Solnolio.Icon.Edit", tip: Texts.Places.ChangeNameTip,
            nameBinding: new global::Avalonia.Data.Binding(nameof(PlaceNameRow.ChangeName)) { Source = vm },
            command:     new global::Avalonia.Data.Binding($"DataContext.{nameof(PlacesViewModel.ChangeNameCommand)}")
            {
                // The row's DataContext is the PlaceNameRow, so the command must come from an
                // ancestor. FindAncestor picks the nearest UserControl up the tree, and that
                // control's DataContext must expose ChangeNameCommand. If the row were nested
                // inside another UserControl, that inner control would be found first.
                RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
            },
            param:       vm,
            col:         2));

        // Take-away button
        grid.Children.Add(CreateIconButton("Solnolio.Icon.Close", tip: Texts.Places.TakeAwayNameTip,
            nameBinding: new global::Avalonia.Data.Binding(nameof(PlaceNameRow.TakeAwayName)) { Source = vm },
            command:     new global::Avalonia.Data.Binding($"DataContext.{nameof(PlacesViewModel.DeleteNameCommand)}")
            {
                RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
            },
            param:       vm,
            col:         3));

        return grid;
    }

    /// <summary>
    /// Builds a read-only parent row with a period label, the parent name and one remove button. It
    /// has no change action, unlike CreateEditableRow.
    /// </summary>
    private Control CreateFixedRow(PlaceParentRow vm)
    {
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(0, GridUnitType.Auto), // index
                new ColumnDefinition(1, GridUnitType.Star), // Name
                new ColumnDefinition(0, GridUnitType.Auto), // remove button
            },
            ColumnSpacing = 8,
            Margin        = new Avalonia.Thickness(0, 2, 0, 2),
            DataContext   = vm
        };

        // index label
        grid.Children.Add(new TextBlock
        {
            Classes = { "people-life" },
            [!TextBlock.TextProperty] = new global::Avalonia.Data.Binding(nameof(PlaceParentRow.Period)),
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        });

        // name label
        grid.Children.Add(new TextBlock
        {
            [Grid.ColumnProperty] = 1,
            [!TextBlock.TextProperty] = new global::Avalonia.Data.Binding(nameof(PlaceParentRow.Parent)),
            TextWrapping          = Avalonia.Media.TextWrapping.Wrap,
            VerticalAlignment     = Avalonia.Layout.VerticalAlignment.Center
        });

        // Take-away-parent button
        grid.Children.Add(CreateIconButton("Solnolio.Icon.Close", tip: Texts.Places.TakeAwayParentTip,
            nameBinding: new global::Avalonia.Data.Binding(nameof(PlaceParentRow.TakeAwayName)) { Source = vm },
            command:     new global::Avalonia.Data.Binding($"DataContext.{nameof(PlacesViewModel.DeleteParentCommand)}")
            {
                // As with the name rows, DeleteParentCommand is looked up on the nearest
                // UserControl's DataContext, and the PlaceParentRow is passed as its parameter.
                RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
            },
            param:       vm,
            col:         2));

        return grid;
    }

    /// <summary>
    /// Only iconKey and nameBinding are required. Each optional argument left null is simply not
    /// applied to the button.
    /// </summary>
    private Button CreateIconButton(
        string iconKey,
        global::Avalonia.Data.BindingBase? nameBinding,
        string? tip = null,
        global::Avalonia.Data.BindingBase? command = null,
        object? param   = null,
        int     col     = 0)
    {
        // FindResource looks up the icon geometry from this view's resource scope. The cast throws
        // if the resource under iconKey is not a Geometry.
        var btn = new Button
        {
            [Grid.ColumnProperty] = col,
            Classes = { "flat", "square", "small" },
            [ToolTip.TipProperty] = tip,
            Content = new Icon { Data = (global::Avalonia.Media.Geometry)this.FindResource(iconKey), Size = 12 }
        };
        // The accessible name comes from a binding with an explicit Source, so it works whatever
        // the button's inherited DataContext is.
        if (nameBinding != null)
            btn.Bind(global::Avalonia.Automation.AutomationProperties.NameProperty, nameBinding);

        if (command != null)
            btn.Bind(Button.CommandProperty, command);

        // A null param leaves CommandParameter unset, so the command would receive its default
        // value rather than a row.
        if (param != null)
            btn[Button.CommandParameterProperty] = param;

        return btn;
    }
}
