/// ctrl+z / ctrl+y over the change log.
///
/// This is deliberately small: it keeps two stacks of transaction ids and reverts through
/// <see cref="ChangeWriter"/>. What makes that safe to do at any time — and not only
/// immediately after the edit being undone — is that revert commits are ordinary transactions
/// logged like any other edit. Re-applying one is as simple as undoing it.
///
/// Only edits made through this instance are put on the undo stack. Edits another user
/// pulled in are not, even though they are "in the log" and could be reverted — undoing
/// another user's work by surprise would be wrong when browsing the tree.
namespace Solnolio.Data.Changes;

using System;
using System.Collections.Generic;
using Solnolio.Core.Localization;

/// <summary>
/// Non-destructive undo/redo over the single change log.
///
/// <para>Keeps an undo stack and a redo stack of <c>TxnId</c>s and reverts via
/// <see cref="ChangeWriter"/>. Because revert writes are themselves transactions, undo is safe at any
/// time and never deletes history.</para>
///
/// <para>Only edits made in this instance are put on the stack; edits pulled from another user do not
/// appear — and so cannot be undone from here — even though they are in the log.</para>
/// </summary>
public sealed class UndoManager : IDisposable
{
    private readonly ChangeWriter _writer;
    private readonly List<Entry> _undo = new();
    private readonly List<Entry> _redo = new();

    // While an undo/redo is in progress the revert's own transaction must not be added to the stacks.
    private bool _reverting;

    /// <summary>
    /// Creates a manager over a writer. It listens to the writer's commit notifications so that new
    /// edits (made in this instance) are captured automatically.
    /// </summary>
    public UndoManager(ChangeWriter writer)
    {
        _writer = writer;
        _writer.Committed += OnCommitted;
    }

    /// <summary>Raised when the undo or redo stack changes, so a menu item can refresh its state.</summary>
    public event EventHandler? StateChanged;

    /// <summary>Whether there is anything to undo.</summary>
    public bool CanUndo => _undo.Count > 0;

    /// <summary>Whether there is anything to redo.</summary>
    public bool CanRedo => _redo.Count > 0;

    /// <summary>The description of the transaction that Undo would revert, or <c>null</c>.</summary>
    public Phrase? UndoDescription => _undo.Count > 0 ? _undo[^1].Description : null;

    /// <summary>The description of the transaction that Redo would re-apply, or <c>null</c>.</summary>
    public Phrase? RedoDescription => _redo.Count > 0 ? _redo[^1].Description : null;

    /// <summary>
    /// Undoes the most recent edit. Refuses (throwing <see cref="ConflictException"/>) if the affected
    /// rows have changed since, unless <paramref name="force"/> is set. Returns the revert result.
    /// </summary>
    public RevertResult Undo(bool force = false) => Move(_undo, _redo, force);

    /// <summary>
    /// Re-applies the most recently undone edit. Refuses if
    /// the rows changed again since the undo. Returns the revert result.
    /// </summary>
    public RevertResult Redo(bool force = false) => Move(_redo, _undo, force);

    /// <summary>Unsubscribes from the writer.</summary>
    public void Dispose() => _writer.Committed -= OnCommitted;

    /// <summary>Clears both stacks (e.g. when a different tree is opened).</summary>
    public void Clear()
    {
        _undo.Clear();
        _redo.Clear();
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    private RevertResult Move(List<Entry> from, List<Entry> to, bool force)
    {
        // Callers are expected to check CanUndo or CanRedo first. An empty stack throws instead of
        // returning an empty result.
        if (from.Count == 0) throw new InvalidOperationException("There is nothing to undo or redo.");

        Entry entry = from[^1];
        // The flag is set only around Revert. The try/finally clears it even when Revert throws,
        // or every later edit would be ignored by OnCommitted.
        _reverting = true;
        RevertResult result;
        try
        {
            result = _writer.Revert(entry.TxnId, force);
        }
        finally
        {
            _reverting = false;
        }

        // Without a transaction, for example when Revert refuses, both stacks stay as they were so
        // the user can retry with force.
        if (result.Transaction is { } revertTxn)
        {
            from.RemoveAt(from.Count - 1);
            // The revert's own transaction id is what goes on the other stack, not the original
            // id. Redo reverts the undo, and undoing again reverts that redo. The description
            // carries over unchanged.
            to.Add(new Entry(revertTxn.Id, entry.Description));
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
        return result;
    }

    /// <summary>
    /// This must ignore revert commits made through Move, or an undo would push itself onto the
    /// undo stack and clear redo.
    /// </summary>
    private void OnCommitted(object? sender, CommittedTransaction transaction)
    {
        if (_reverting) return;

        switch (transaction.Kind)
        {
            // Only reversible, locally made edits and imports are pushed. Merge, System and pulled
            // transactions never appear on either stack.
            case TxnKind.Edit or TxnKind.Import when transaction.Reversible && !transaction.Pulled:
                _undo.Add(new Entry(transaction.Id, transaction.Description));
                // A new edit invalidates the redo history, as in ordinary editors.
                _redo.Clear();
                StateChanged?.Invoke(this, EventArgs.Empty);
                break;

            // A revert of an edit this instance made retires the edit from the stack, so Undo does not later
            // try to revert it a second time (which would duplicate history).
            case TxnKind.Undo:
                // This path applies to an Undo committed outside Move, while _reverting is false.
                // Removing the matching entry stops a later Undo from reverting the same
                // transaction twice.
                if (transaction.RevertsTxnId is { } reverted && _undo.RemoveAll(e => e.TxnId == reverted) > 0)
                    StateChanged?.Invoke(this, EventArgs.Empty);
                break;
        }
    }

    private sealed record Entry(Guid TxnId, Phrase Description);
}
