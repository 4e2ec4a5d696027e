/*
 * Code-behind for a research task page that shows tasks both as a list and as a board of status
 * columns, plus a resizable details panel. The constructor registers item templates, loads the
 * markup, then wires keyboard, context-menu, pointer and drag-and-drop handlers on the list and
 * the board. On the board, pressing a card and moving past a small threshold starts an in-process
 * drag that carries the task id. Drag-over highlights the column under the pointer, and a drop
 * asks the view model to move the task to that column's status. The view model is attached only
 * while the view is in the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ObservableObject = CommunityToolkit.Mvvm.ComponentModel.ObservableObject;

namespace Solnolio.UI.Views;

public partial class ResearchView : UserControl
{
  /// <summary>
  /// In-process format whose payload is an array of task ids; drag-over treats data without it as
  /// not droppable.
  /// </summary>
  private static readonly DataFormat<Guid[]> BoardCard = DataFormat.CreateInProcessFormat<Guid[]>("solnolio-research-task");

  public static FuncValueConverter<string, string> EditNoteName { get; } = new(title => Texts.Research.EditNote(title));
  public static FuncValueConverter<string, string> CopyNoteName { get; } = new(title => Texts.Research.CopyNoteName(title));

  /// <summary>
  /// Press that may still become a drag; cleared on pointer release and when a drag begins.
  /// </summary>
  private PointerPressedEventArgs _press;
  private Point _pressAt;
  private bool _dragging;
  private ResearchViewModel _page;
  /// <summary>
  /// True while in the visual tree, so a view model assigned later is attached only when the view
  /// is actually shown.
  /// </summary>
  private bool _shown;
  private bool _resizing;

  public ResearchView()
  {
    // Templates are added before InitializeComponent so they already exist when the markup loads.
    Resources["Solnolio.Template.ResearchRow"] = new FuncDataTemplate<ResearchTaskRow>((_, _) => BuildResearchItemRow());
    Resources["Solnolio.Template.ResearchFilter"] = CreateFilterTemplate();
    Resources["Solnolio.Template.TaskLink"] = new FuncDataTemplate<TaskLinkRow>((_, _) => BuildTaskLinkRow());
    Resources["Solnolio.Template.TaskNote"] = new FuncDataTemplate<PersonNoteRow>((_, _) => BuildNoteRow());
    InitializeComponent();
    TaskList.DoubleTapped += OnListDoubleTapped;
    TaskList.KeyDown += OnListKeyDown;
    TaskList.ContextRequested += OnListContextRequested;
    Board.DoubleTapped += OnListDoubleTapped;
    Board.KeyDown += OnListKeyDown;
    Board.ContextRequested += OnBoardContextRequested;
    // Passing true also delivers presses that the list items have already handled, which a card
    // press usually is.
    Board.AddHandler(InputElement.PointerPressedEvent, OnBoardPressed, RoutingStrategies.Tunnel | RoutingStrategies.Bubble, true);
    Board.AddHandler(InputElement.PointerMovedEvent, OnBoardMoved, RoutingStrategies.Bubble, true);
    // Clearing the pending press on release stops a later move from starting a drag without a held
    // press.
    Board.AddHandler(InputElement.PointerReleasedEvent, (_, _) => _press = null, RoutingStrategies.Bubble, true);
    Board.AddHandler(DragDrop.DragEnterEvent, OnBoardDragOver, RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
    Board.AddHandler(DragDrop.DragOverEvent, OnBoardDragOver, RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
    Board.AddHandler(DragDrop.DragLeaveEvent, (_, _) => MarkDropTarget(null), RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
    Board.AddHandler(DragDrop.DropEvent, OnBoardDrop, RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
    DetailsResizer.PointerPressed += OnResizerPressed;
    DetailsResizer.PointerMoved += OnResizerMoved;
    DetailsResizer.PointerReleased += (_, _) => EndResize();
    DetailsResizer.PointerCaptureLost += (_, _) => EndResize();
    DetailsResizer.DoubleTapped += (_, _) => _page?.ResetDetailsWidth();
  }

  protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
  {
    base.OnAttachedToVisualTree(e);
    _shown = true;
    _page?.Attach();
  }

  protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
  {
    base.OnDetachedFromVisualTree(e);
    _shown = false;
    _page?.Detach();
  }

  protected override void OnDataContextChanged(EventArgs e)
  {
    base.OnDataContextChanged(e);
    // The previous view model is detached before being replaced so it is not left attached.
    _page?.Detach();
    _page = DataContext as ResearchViewModel;
    if (_shown)
      _page?.Attach();
  }

  private async void OnOpenWebLink(object sender, RoutedEventArgs e)
  {
    if ((sender as Control)?.DataContext is DetailLink link) await WebLinks.OpenAsync(this, link.Url);
  }

  private void OnListDoubleTapped(object sender, TappedEventArgs e)
  {
    // Acts only when the tap landed inside a list item, not on empty list space.
    if (e.Source is Visual visual && visual.FindAncestorOfType<ListBoxItem>(true) is not null &&
        _page?.EditCommand.CanExecute(null) == true)
      _page.EditCommand.Execute(null);
  }

  private void OnListContextRequested(object sender, ContextRequestedEventArgs e)
    => OpenTaskMenu(TaskList, e);

  private void OnBoardContextRequested(object sender, ContextRequestedEventArgs e)
  {
    // The menu targets the column's ListBox that contains the source; requests outside any ListBox
    // open nothing.
    if (e.Source is Visual visual && visual.FindAncestorOfType<ListBox>(true) is { } list)
      OpenTaskMenu(list, e);
  }

  private void OpenTaskMenu(ListBox list, ContextRequestedEventArgs e)
  {
    if (_page is { } page)
      ListRowMenu.Open(list, e, () =>
      [
        new MenuItem { Header = Texts.Common.EditEllipsis, Command = page.EditCommand }
      ]);
  }

  private void OnListKeyDown(object sender, KeyEventArgs e)
  {
    // Any modifier, such as Ctrl+Delete, skips the shortcut and leaves the key unhandled.
    if (_page is null || e.KeyModifiers != 0) return;
    var command = e.Key switch { Key.Enter => _page.EditCommand, Key.Delete => _page.DeleteCommand, _ => null };
    if (command is not null && command.CanExecute(null))
    {
      command.Execute(null);
      e.Handled = true;
    }
  }

  private void OnBoardPressed(object sender, PointerPressedEventArgs e)
  {
    // Only a left press on a card records a drag start point.
    if (e.GetCurrentPoint(Board).Properties.IsLeftButtonPressed && CardAt(e.Source) is not null)
    {
      _press = e;
      _pressAt = e.GetPosition(Board);
    }
  }

  private async void OnBoardMoved(object sender, PointerEventArgs e)
  {
    // _dragging blocks re-entry, since moves keep arriving while DoDragDropAsync is awaited.
    if (_press is null || _dragging) return;
    if (!e.GetCurrentPoint(Board).Properties.IsLeftButtonPressed || CardAt(_press.Source) is not { } task) return;
    var delta = e.GetPosition(Board) - _pressAt;
    // Threshold of 6 px per axis: a move of 4 right and 5 down stays a click, while 7 in either
    // axis starts the drag.
    if (Math.Abs(delta.X) < 6 && Math.Abs(delta.Y) < 6) return;
    var press = _press;
    // The press is cleared before awaiting so moves during the drag cannot start a second one.
    _press = null;
    _dragging = true;
    try
    {
      var data = new DataTransfer();
      data.Add(DataTransferItem.Create(BoardCard, [task.Id]));
      await DragDrop.DoDragDropAsync(press, data, DragDropEffects.Move);
    }
    finally
    {
      _dragging = false;
      // Runs even when the drop lands outside a column, so no column stays highlighted.
      MarkDropTarget(null);
    }
  }

  private void OnBoardDragOver(object sender, DragEventArgs e)
  {
    var column = ColumnAt(e.Source);
    // Droppable only over a column and only with this view's card payload.
    var valid = column is not null && e.DataTransfer.Contains(BoardCard);
    e.DragEffects = valid ? DragDropEffects.Move : DragDropEffects.None;
    MarkDropTarget(valid ? column : null);
    e.Handled = true;
  }

  private async void OnBoardDrop(object sender, DragEventArgs e)
  {
    var column = ColumnAt(e.Source);
    MarkDropTarget(null);
    // The payload must hold exactly one id; any other shape is ignored and the drop left
    // unhandled.
    if (_page is null || column is null || e.DataTransfer.TryGetValue(BoardCard) is not [{ } taskId]) return;
    e.Handled = true;
    await _page.MoveTaskAsync(taskId, column.Status);
  }

  private void MarkDropTarget(ResearchBoardColumn target)
  {
    // With no view model there are no columns to mark; otherwise only the target column, if any,
    // is flagged.
    foreach (var column in (IEnumerable<ResearchBoardColumn>)_page?.BoardColumns ?? Array.Empty<ResearchBoardColumn>())
      column.IsDropTarget = column == target;
  }

  private static ResearchTaskRow CardAt(object source)
    => (source as Visual)?.FindAncestorOfType<ListBoxItem>(true)?.DataContext as ResearchTaskRow;

  private static ResearchBoardColumn ColumnAt(object source)
  {
    // Walks up the visual parents to the nearest control bound to a column, returning null after
    // the root.
    for (var visual = source as Visual; visual is not null; visual = visual.GetVisualParent())
      if (visual is Control && visual.DataContext is ResearchBoardColumn column)
        return column;
    return null;
  }

  private void OnResizerPressed(object sender, PointerPressedEventArgs e)
  {
    // A second click of a double-click does not start a resize, leaving it to the double-tap
    // reset.
    if (!e.GetCurrentPoint(DetailsResizer).Properties.IsLeftButtonPressed || e.ClickCount != 1) return;
    _resizing = true;
    DetailsResizer.Classes.Add("resizing");
    // Capture keeps moves arriving after the pointer leaves the thin resizer.
    e.Pointer.Capture(DetailsResizer);
    e.Handled = true;
  }

  private void OnResizerMoved(object sender, PointerEventArgs e)
  {
    if (!_resizing || _page is null) return;
    // Width is the distance from the pointer to the layout's right edge: layout 1200 wide, pointer
    // at x 800, gives 400.
    var panelWidth = PageLayout.Bounds.Width - e.GetPosition(PageLayout).X;
    var maxWidth = PageLayout.RightRoom;
    // Capped at the larger of 280 and RightRoom: with RightRoom 200 the cap is 280, so 400 becomes
    // 280; with RightRoom 500 it stays 400.
    _page.ResizeDetails(Math.Min(panelWidth, Math.Max(280, maxWidth)));
  }

  private void EndResize()
  {
    // Called on both release and capture loss, so the resizing style is removed either way.
    DetailsResizer.Classes.Remove("resizing");
    _resizing = false;
  }
}
