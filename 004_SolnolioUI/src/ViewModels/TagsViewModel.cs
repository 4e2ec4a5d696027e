/*
 * Lists tags with their usage counts and offers commands to add, rename, recolor, merge and delete
 * them. Attach subscribes to the database's DataChanged and CurrentChanged events and reloads at
 * once; Detach and Dispose unsubscribe, and Reload does nothing while detached. Each event is
 * handed to the injected UI-thread action, which raises IsDatabaseOpen and reloads. The commands
 * ask through the injected dialog, then write through WriteAsync. WriteAsync and Reload both turn
 * expected failures into the Notice text.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The tags pane's ledger: each tag, how many people and other records ride
/// it, and what can be done to it — renamed, recolored, folded into another, deleted.
/// </summary>
/// <remarks>
/// Data access, the UI thread and the confirmation dialog are injected; the
/// owning pane, when given, says where the list of people who ride a tag opens.
/// </remarks>
public sealed partial class TagsViewModel : ViewModelBase, IDisposable
{
    private readonly IDatabaseService _database;
    /// <summary>
    /// OnDataChanged runs its property notification and reload inside this action, not on the
    /// thread that raised the event.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly PaneViewModel? _pane;
    private bool _attached;

    public TagsViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        PaneViewModel? pane = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _pane = pane;
        // Rows starts as an empty list, so Rows.Count is always readable. HasRead starts false, so
        // ShowsEmpty stays false until a real read.
        _rows = [];
    }

    [RelayCommand]
    private void ShowPersons(TagRow? row)
    {
        if (row is null || _pane is null)
        {
            return;
        }

        var beside = _pane.Beside;
        // The side pane is used only when it exists, is not following, and this pane is not
        // following either. If Beside is null, `beside?.IsFollowing == false` is false, so this
        // pane is used.
        var target = beside?.IsFollowing == false && !_pane.IsFollowing ? beside : _pane;
        target.ShowPeopleWithTag(row.Use.Tag.Id);
    }

    public bool IsDatabaseOpen => _database.Current is not null;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    private IReadOnlyList<TagRow> _rows;

    /// <summary>
    /// True once the tag uses have been read from an open database — before that
    /// an empty list means "haven't looked" and must not be shown as empty.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEmpty))]
    private bool _hasRead;

    /// <summary>
    /// The honest empty: the database is open and the list is genuinely empty —
    /// not loading, not unreadable, just has no tags yet.
    /// </summary>
    public bool ShowsEmpty => HasRead && Rows.Count == 0;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNotice))]
    private string? _notice;

    public bool HasNotice => Notice is not null;

    public void Attach()
    {
        // Calling Attach again does not subscribe the handler a second time, so one event never
        // causes two reloads.
        if (_attached)
        {
            return;
        }
        _attached = true;

        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDataChanged;
        // This reload happens after _attached is set, because Reload returns early while the flag
        // is false.
        Reload();
    }

    public void Detach()
    {
        if (!_attached)
        {
            return;
        }
        _attached = false;

        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDataChanged;
    }

    public void Dispose() => Detach();

    private void OnDataChanged(object? sender, EventArgs e)
        => _onUiThread(() =>
        {
            // IsDatabaseOpen is computed from _database.Current, so it gets no automatic
            // notification and must be raised here by hand.
            OnPropertyChanged(nameof(IsDatabaseOpen));
            Reload();
        });

    [RelayCommand]
    public async Task Reload()
    {
        // A detached instance ignores reloads, including a UI-thread callback queued before Detach
        // ran.
        if (!_attached)
        {
            return;
        }

        try
        {
            // With no current database the list is empty and HasRead ends false, so no empty
            // message is shown.
            var uses = _database.Current is null
                ? Array.Empty<Core.Records.TagUse>()
                : await _database.ReadTagUsesAsync();

            var rows = new List<TagRow>();
            // Each row gets a factory for merge targets. The factory reads `rows` when it is
            // called, so a call made after AddRange sees every row except the one passed in. For
            // tags A, B and C, A's choices are A→B and A→C.
            rows.AddRange(uses.Select(u => new TagRow(u, from => [.. rows.Where(r => r != from).Select(r => new TagMergeChoice(from, r))])));

            Rows = rows;
            HasRead = _database.Current is not null;
            Notice = null;
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException)
        {
            // A failed read leaves the previous Rows and HasRead as they were and only shows the
            // message.
            Notice = ex.Message;
        }
    }

    [RelayCommand]
    private async Task Add()
    {
        if (_showDialog is null || _database.Current is null)
        {
            return;
        }

        var dialog = new TextDialogViewModel
        {
            Title = Texts.Tags.NewTagTitle,
            Label = Texts.Common.Name,
            ConfirmText = Texts.Common.Add,
        };
        if (!await _showDialog(dialog))
        {
            return;
        }

        // When Clean returns null, the command ends and nothing is written.
        var name = Core.Records.TagRules.Clean(dialog.Text);
        if (name is null)
        {
            return;
        }

        await WriteAsync(() => _database.CreateTagAsync(name, null, Texts.TagsHistory.CreatedTag(name)));
    }

    [RelayCommand]
    private async Task Rename(TagRow? row)
    {
        if (row is null || _showDialog is null)
        {
            return;
        }

        var dialog = new TextDialogViewModel
        {
            Title = Texts.Tags.RenameTitle,
            Label = Texts.Common.Name,
            Text = row.Name,
            ConfirmText = Texts.Common.Save,
        };
        if (!await _showDialog(dialog))
        {
            return;
        }

        var name = Core.Records.TagRules.Clean(dialog.Text);
        // An unchanged name skips the write, and with it the history entry.
        if (name is null || name == row.Name)
        {
            return;
        }

        await WriteAsync(() => _database.UpdateTagAsync(
            row.Use.Tag.Id,
            name,
            row.Use.Tag.Color,
            Texts.TagsHistory.RenamedTag(row.Name, name)));
    }

    [RelayCommand]
    private Task SetColor(TagColorChoice? choice)
    {
        // Picking the color the tag already has writes nothing.
        if (choice is null || choice.IsCurrent)
        {
            return Task.CompletedTask;
        }

        return WriteAsync(() => _database.UpdateTagAsync(
            choice.Tag.Id,
            choice.Tag.Name,
            choice.Swatch.Color,
            Texts.TagsHistory.ChangedTagColor(choice.Tag.Name)));
    }

    [RelayCommand]
    private async Task Merge(TagMergeChoice? choice)
    {
        // A null choice, or a declined confirmation, stops the merge before any write.
        if (choice is null || !await ConfirmAsync(
                Texts.Tags.MergeTitle(choice.From.Name, choice.Into.Name),
                Texts.Tags.MergeMessage(choice.From.Name, choice.Into.Name),
                Texts.Tags.Merge))
        {
            return;
        }

        await WriteAsync(() => _database.MergeTagsAsync(
            choice.From.Use.Tag.Id,
            choice.Into.Use.Tag.Id,
            Texts.TagsHistory.MergedTag(choice.From.Name, choice.Into.Name)));
    }

    [RelayCommand]
    private async Task Delete(TagRow? row)
    {
        if (row is null)
        {
            return;
        }

        // People and other records are added together. A total of zero selects the message for an
        // unused tag; any other total is passed into the message.
        var uses = row.Use.Persons + row.Use.Others;
        if (!await ConfirmAsync(
                Texts.Tags.DeleteTitle(row.Name),
                uses == 0 ? Texts.Tags.DeleteUnusedMessage : Texts.Tags.DeleteMessage(uses),
                Texts.Common.Delete))
        {
            return;
        }

        await WriteAsync(() => _database.DeleteTagAsync(
            row.Use.Tag.Id,
            Texts.TagsHistory.DeletedTag(row.Name)));
    }

    /// <summary>
    /// Without a dialog this returns true, so merge and delete go ahead unconfirmed.
    /// </summary>
    private async Task<bool> ConfirmAsync(string title, string message, string confirm)
        => _showDialog is null || await _showDialog(new MessageDialogViewModel
        {
            IsUndoable = true,
            Title = title,
            Message = message,
            ConfirmText = confirm,
            IsDestructive = true,
        });

    /// <summary>
    /// Only these three exception types become the Notice; any other exception propagates to the
    /// caller. A successful write does not clear an earlier Notice; only a successful Reload does.
    /// </summary>
    private async Task WriteAsync(Func<Task> write)
    {
        try
        {
            await write();
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException or NotSupportedException)
        {
            Notice = ex.Message;
        }
    }
}
