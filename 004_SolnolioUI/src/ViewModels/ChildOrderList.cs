using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;

using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The recorded birth order of a family's children, edited in place.</summary>
/// <remarks>The order lives on the marriage (several when co-parents share a couple), so one
/// list can speak for one or two parents at once. "Sort by birth" clears the recording on
/// every one of them, which is what puts the family back in the deck's hands.</remarks>
public sealed partial class ChildOrderList : ViewModelBase
{
    private readonly IDatabaseService _database;
    private readonly Func<string, string, Task> _showError;
    private readonly Phrase _family;
    private bool _writing;

    /// <param name="details">The family's marriages, which carry the recorded order.</param>
    public ChildOrderList(
        IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children,
        TreeDetails details, Phrase family, IDatabaseService database,
        Func<string, string, Task> showError)
    {
        Parents = parents;
        Children = children;
        _family = family;
        _database = database;
        _showError = showError;
        // Both flags are worked out once here and never refreshed, so they describe the family as
        // it was when this list was built.
        IsRecorded = ChildOrdering.IsRecorded(details, children, parents);
        ContradictsBirths = IsRecorded && ChildOrdering.ContradictsBirths(children, details);
    }

    /// <summary>The two people who share these children, in either order.</summary>
    public IReadOnlyList<Guid> Parents { get; }

    /// <summary>The children, in their current (recorded or birth) order.</summary>
    public IReadOnlyList<Guid> Children { get; }

    /// <summary>Whether a recorded order exists, so "sort by birth" has something to clear.</summary>
    public bool IsRecorded { get; }

    /// <summary>Whether the recorded order puts someone born first after someone born
    /// later. Can happen with adoptions or typed dates, and the recording wins over the
    /// dates, so it is worth saying.</summary>
    public bool ContradictsBirths { get; }

    /// <summary>Whether reordering is worth offering to a family this small.</summary>
    public bool CanReorder => Children.Count > 1;

    /// <summary>A sentence under the list, or <c>null</c> when there is nothing to say.</summary>
    public string? Hint => ContradictsBirths ? Texts.Family.ChildOrderContradicts : null;

    public bool CanMoveUp(Guid child) => IndexOf(child) > 0;

    public bool CanMoveDown(Guid child)
    {
        var index = IndexOf(child);
        return index >= 0 && index < Children.Count - 1;
    }

    [RelayCommand(CanExecute = nameof(CanMoveUp))]
    private Task MoveUp(Guid child) => MoveAsync(child, IndexOf(child) - 1);

    [RelayCommand(CanExecute = nameof(CanMoveDown))]
    private Task MoveDown(Guid child) => MoveAsync(child, IndexOf(child) + 1);

    /// <summary>Put a child in a given place.</summary>
    public async Task MoveAsync(Guid child, int place)
    {
        var from = IndexOf(child);
        // An unknown child, a place off either end, or the place it already holds writes nothing,
        // so no empty history entry is recorded.
        if (from < 0 || place < 0 || place >= Children.Count || place == from)
            return;
        // Children is not changed here; the new order goes only to the database, and this list
        // keeps showing the old one.
        var order = Children.ToList();
        // Removing before inserting means the place counts in the list without the child, so
        // moving from 0 to 2 in A,B,C gives B,C,A.
        order.RemoveAt(from);
        order.Insert(place, child);
        await WriteAsync(
            () => _database.SetChildOrderAsync(
                Parents, order,
                Texts.FamilyHistory.ChangedChildOrder(_family)),
            Texts.Family.OrderNotChanged);
    }

    /// <summary>
    /// Without a recording there is nothing to clear, so the command stays disabled.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsRecorded))]
    private Task SortByBirth() => WriteAsync(
        () => _database.ClearChildOrderAsync(
            Parents, Children, Texts.FamilyHistory.SortedChildren(_family)),
        Texts.Family.ChildrenNotSorted);

    /// <summary>Where this child sits now, or <c>-1</c> when it is not one of them.</summary>
    private int IndexOf(Guid child)
    {
        for (var i = 0; i < Children.Count; i++)
            if (Children[i] == child)
                return i;
        return -1;
    }

    private async Task WriteAsync(Func<Task> write, string errorTitle)
    {
        // A second move or sort started while one is still saving is dropped rather than queued,
        // so two writes never race on the same order.
        if (_writing)
            return;
        _writing = true;
        try
        {
            await write();
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await _showError(errorTitle, ex.Message);
        }
        finally
        {
            // Cleared in finally so that a failed save, or a failing error dialog, never leaves
            // every later move ignored.
            _writing = false;
        }
    }
}
