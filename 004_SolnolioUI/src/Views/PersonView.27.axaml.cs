/*
 * Code-behind for a person card on the graph: it handles card and tag context-menu actions and
 * turns a left-button drag on a tag swatch into a drag-and-drop operation. The menu-item handlers
 * read the PersonViewModel from their ContextMenu's Tag, which OnCardMenuOpening fills when the
 * card menu opens. Without a PersonViewModel there, they return without acting. The three swatch
 * pointer handlers share state through each button's Tag: a press stores the start point, a move
 * reads it and clears it once a drag begins, and a release clears it. The swatch template builds
 * those buttons in code.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform;
using Avalonia.Rendering;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.SceneGraph;
using Avalonia.Media;
using Avalonia.VisualTree;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    public PersonView() => InitializeComponent();

    // ── Card body ─────────────────────────────────────────────────────

    /// <summary>Captures the card DataContext so the context menu doesn't need DataContext binding in XAML.</summary>
    private void OnCardMenuOpening(object? sender, CancelEventArgs e)
    {
        // This runs on every opening, so the Tag follows the border's current DataContext. A
        // DataContext that is not a PersonViewModel stores null, which makes the item handlers
        // below return early.
        if (sender is Border b)
            b.ContextMenu!.Tag = b.DataContext as PersonViewModel;
    }

    /// <summary>Opens object viewer for the card's Person.</summary>
    private void OnOpenDetails(object? sender, RoutedEventArgs e)
    {
        // Any item whose parent is not a ContextMenu with a PersonViewModel Tag returns here.
        if (sender is not MenuItem { Parent: ContextMenu { Tag: PersonViewModel vm } })
            return;
        var window = TopLevel.GetTopLevel(this) as Window;
        // The main window's panel command is preferred. When the top level is not a Window with a
        // MainWindowViewModel, the person's own details command runs instead.
        if (window?.DataContext is MainWindowViewModel mainVm)
            mainVm.OpenPersonPanelCommand.Execute(vm);
        else
            vm.OpenDetailsCommand.Execute(null);
    }

    /// <summary>Collapses <see cref="Border"/> card holding the person to just the name (no metadata).</summary>
    private void OnCollapseCard(object? sender, RoutedEventArgs e)
    {
        if (sender is not MenuItem { Parent: ContextMenu { Tag: PersonViewModel vm } })
            return;

        // Walks up the Parent chain to the first ItemsControl whose items panel is a Canvas tagged
        // with a GraphCanvasViewModel. Adding the person's id to that model's CollapsedPersonIds
        // is the whole collapse action. If no such ancestor exists, nothing happens.
        for (var p = this as Control; p != null; p = p.Parent as Control)
        {
            if (p is ItemsControl
                {
                    ItemsPanelRoot: Canvas { Tag: Solnolio.UI.ViewModels.GraphCanvasViewModel canvas }
                })
            {
                canvas.CollapsedPersonIds.Add(vm.Person.Id);
                break;
            }
        }
    }

    // ── Tags border ────────────────────────────────────────────────────

    /// <summary>Shows the tag context menu when the tag area is right-clicked.</summary>
    private void OnTagBorderContextMenu(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not Border b)
            return;

        // Only a right-button press opens the menu. Marking the event handled keeps later handlers
        // from also reacting to this press.
        if (e.GetCurrentPoint(b).Properties.IsRightButtonPressed)
        {
            b.ContextMenu?.Open();
            e.Handled = true;
        }
    }

    /// <summary>Sends the person's tags to a new SecondaryWindow tab.</summary>
    private void OnOpenTagsInNewTab(object? sender, RoutedEventArgs e)
    {
        if (sender is not MenuItem { Parent: ContextMenu { Tag: PersonViewModel vm } })
            return;

        var window = TopLevel.GetTopLevel(this) as Window;
        // Without a MainWindowViewModel the request is dropped.
        if (window?.DataContext is MainWindowViewModel mainVm)
            mainVm.OpenTagsInNewTabCommand.Execute(vm);
    }

    /// <summary>Opens existing SecondaryWindow tabs in a modal picker to act on the tags.</summary>
    private async void OnOpenTagsInExistingTab(object? sender, RoutedEventArgs e)
    {
        if (sender is not MenuItem { Parent: ContextMenu { Tag: PersonViewModel vm } })
            return;

        var window = TopLevel.GetTopLevel(this) as Window;
        if (window?.DataContext is not MainWindowViewModel mainVm)
            return;

        // With no secondary window this is an empty list, so the picker still opens with nothing
        // to choose.
        var tabs = mainVm.SecondaryWindow?.GetOpenTabs() ?? [];

        var picker = new TagTargetPicker { ItemsSource = tabs };
        await picker.ShowDialog(window);

        // The command runs only for a confirmed tab that has a tags graph. It receives a (tab,
        // person) tuple.
        if (picker.ConfirmedSelection is { } selectedTab && selectedTab.TagsGraph != null)
            mainVm.OpenTagsInExistingTabCommand.Execute((selectedTab, vm));
    }

    // ── Tag swatch ─────────────────────────────────────────────────────

    /// <summary>Tracks the drag start position for tag swatch drag-and-drop.</summary>
    private void OnTagSwatchPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not Button button)
            return;
        if (!e.GetCurrentPoint(button).Properties.IsLeftButtonPressed)
            return;

        // The press point, relative to the button, is what OnTagSwatchPointerMoved measures drag
        // distance from.
        button.Tag = e.GetPosition(button);

        // The point is taken in the nearest ancestor Canvas, else the first Canvas under the
        // visual root, else this view.
        var areaPoint = e.GetPosition(this);
        if (this.FindAncestorOfType<Canvas>() is { } byCanvas)
            areaPoint = e.GetPosition(byCanvas);
        else if ((VisualRoot as Visual)?.FindDescendantOfType<Canvas>() is { } byRoot)
            areaPoint = e.GetPosition(byRoot);

        // Subtracting the pointer's offset inside the source gives the source's top-left corner in
        // that space. For example, (120,80) in the canvas minus (5,3) in the source gives
        // (115,77).
        if (e.Source is Visual visual)
            areaPoint -= (Vector)e.GetPosition(visual);

        if (button.DataContext is TagViewModel tag)
            tag.LastAreaPoint = areaPoint;
    }

    /// <summary>Initiates drag-and-drop when the left button is held and moved past the threshold.</summary>
    private async void OnTagSwatchPointerMoved(object? sender, PointerEventArgs e)
    {
        if (sender is not Button button)
            return;
        if (button.Tag is not Point start)
            return;
        if (!e.GetCurrentPoint(button).Properties.IsLeftButtonPressed)
            return;

        var diff = e.GetPosition(button) - start;
        var dist = Math.Sqrt(diff.X * diff.X + diff.Y * diff.Y);
        // Example: start (4,4) and current (7,8) give diff (3,4) and a distance of 5. A threshold
        // above 5 keeps waiting for more movement.
        if (dist < BaseTopLevelControl.DragThresholdProperty.GetValue(this))
            return;

        // Clearing the start first makes further moves in this press fail the Point check, so one
        // press starts at most one drag.
        button.Tag = null;

        if (button.DataContext is not TagViewModel tag)
            return;

        // Negative tags drag in Negate mode, all others in Copy mode. The mode goes into the drag
        // object and also as its own operation item.
        var mode = tag.Negative
            ? BaseTopLevelControl.TopLevelControlDragMode.Negate
            : BaseTopLevelControl.TopLevelControlDragMode.Copy;

        var dragData = tag.GetDragObject(this) with { Mode = mode };
        var dragInfo = new TopLevelControlDragInfo(
            BaseTopLevelControl.DragTopLevelControls,
            BaseTopLevelControl.LassoTopLevelControls,
            dragData);

        var data = new DataTransfer();
        data.Add(DataTransferItem.Create(BaseTopLevelControl.TopLevelControlFormat, dragInfo));
        data.Add(DataTransferItem.Create(BaseTopLevelControl.TopLevelControlOperationFormat, mode));

        var textTag = tag.Text;
        // The text item is added only for non-blank text.
        if (!string.IsNullOrWhiteSpace(textTag))
            data.Add(DataTransferItem.Create(DataFormat.Text, textTag));

        // The drop target may choose Copy or Link. The handler waits here until the drag ends.
        await DragDrop.DoDragDropAsync(e, data, DragDropEffects.Copy | DragDropEffects.Link);
    }

    /// <summary>Clears the tag drag start position when the button is released.</summary>
    private void OnTagSwatchPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (sender is not Button button)
            return;
        // Clearing on release stops a later move, without a new press, from reusing a stale start
        // point.
        button.Tag = null;
    }

    // ── Templates ──────────────────────────────────────────────────────

    /// <summary>Lays the tag swatches out in a wrapping row.</summary>
    private static readonly FuncTemplate<Panel?> TagsPanelTemplate = new(() => new WrapPanel());

    /// <summary>Builds a round, clickable swatch for one tag.</summary>
    private static readonly FuncDataTemplate<TagViewModel> TagSwatchTemplate = new((_, _) => BuildTagSwatch());

    /// <summary>
    /// The swatch's DataContext is the TagViewModel. The bindings resolve IsCurrent, Tag.Name and
    /// Tag.Brush against it.
    /// </summary>
    private static Control BuildTagSwatch()
    {
        var button = new Button();
        button.Classes.Add("tag-swatch");
        button.BindClass("current", new Binding("IsCurrent"), null);
        // The command comes from the nearest UserControl ancestor's DataContext, and the next line
        // passes the TagViewModel itself as the parameter.
        button.Bind(Button.CommandProperty, new Binding("DataContext.SelectTagCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(ToolTip.TipProperty, new Binding("Tag.Name"));
        button.Bind(AutomationProperties.NameProperty, new Binding("Tag.Name"));

        var swatch = new Ellipse();
        button.Content = swatch;
        swatch.Classes.Add("tag-swatch");
        swatch.Bind(Shape.FillProperty, new Binding("Tag.Brush"));

        return button;
    }
}
