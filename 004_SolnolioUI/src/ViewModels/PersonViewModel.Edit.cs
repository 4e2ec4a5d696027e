/*
 * Connects the person page to change events, ends that connection, and runs the page's commands
 * that open records and edit dialogs. Attach and Detach are guarded by `_attached`, so repeated
 * calls never subscribe or unsubscribe twice. Detach sets `_stale` and cancels pending work, so
 * the next Attach reloads the record. Each dialog command does nothing when there is no
 * `_showDialog` delegate.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel
{
    /// <summary>Starts listening to the database and the preferences and brings the page up to date.</summary>
    public void Attach()
    {
        // Without this guard a second Attach would subscribe every handler again, and each event
        // would then run its handler twice.
        if (_attached) return;

        _attached = true;
        _database.DataChanged += OnDataChanged;
        _database.CurrentChanged += OnDatabaseChanged;
        _datePreferences.Changed += OnDatesChanged;
        _research.Changed += OnResearchChanged;
        _layout.Changed += OnLayoutChanged;
        _collapsed.Changed += OnCollapsedChanged;
        _people.Changed += OnPeopleChanged;
        People.Attach();
        // The handler is called directly so that the pin, me and home flags catch up on people
        // changes made while the page was detached.
        OnPeopleChanged(null, EventArgs.Empty);
        AlwaysCompact = _layout.AlwaysCompact;
        SidebarStaysInView = _layout.SidebarStaysInView;
        RefreshLifeAge();
        RefreshRows();
        RefreshSuggestions();
        RefreshScore();
        OnPropertyChanged(nameof(IsDatabaseOpen));
        // Detach sets `_stale`, so a page that was detached reloads its record here rather than
        // showing data that may be out of date.
        if (_stale) Reload();
    }

    /// <summary>Stops listening and cancels any loading; the page reloads when attached again.</summary>
    public void Detach()
    {
        if (!_attached) return;

        _attached = false;
        _database.DataChanged -= OnDataChanged;
        _database.CurrentChanged -= OnDatabaseChanged;
        _datePreferences.Changed -= OnDatesChanged;
        _research.Changed -= OnResearchChanged;
        _layout.Changed -= OnLayoutChanged;
        _collapsed.Changed -= OnCollapsedChanged;
        _people.Changed -= OnPeopleChanged;
        People.Detach();
        // Marking the page stale before cancelling means the cancelled load is redone on the next
        // Attach.
        _stale = true;
        Cancel(ref _load);
        Cancel(ref _changeDelay);
        Search.Cancel();
    }

    /// <summary>
    /// Detach does not touch the pane handlers; they are removed only here, at disposal.
    /// </summary>
    public void Dispose()
    {
        Detach();
        _pane.PropertyChanged -= OnPaneChanged;
        _pane.PeopleListRequested -= OnPeopleListRequested;
    }

    [RelayCommand]
    private void OpenPerson(Guid personId)
    {
        // Skips showing the record again when the pane already shows this person.
        if (_pane.RecordId != personId)
            _pane.ShowRecord(personId, null);
    }

    /// <summary>Lets the user mark <paramref name="personId"/> in the picture and uses that
    /// part of it as the person's picture.</summary>
    private async Task MarkPictureInAsync(Guid personId, Guid mediaId)
    {
        if (_showDialog is null) return;
        // Name is read before any await, so the dialog title and history text keep this person's
        // name even if the page changes during the awaits.
        var name = Name;

        try
        {
            var media = await _database.ReadMediaItemAsync(mediaId);
            // The list pattern needs a non-null first file that can be previewed; a null item, an
            // empty file list or a null first file all lead to the error.
            if (media?.Files is not [{ } file, ..] || !file.CanPreview)
            {
                await ShowErrorAsync(
                    Texts.Person.NoPictureTitle,
                    Texts.Person.NoPictureMessage);
                return;
            }

            // The dialog gets only this person's id and name; the other option fields stay null.
            var self = new PersonOption(personId, name, null, null, null, null);
            var dialog = new PersonPictureDialogViewModel(
                _database, _thumbnails, _onUiThread, media.Id, file, media.Links, self)
            {
                Title = Texts.Person.PictureOf(name),
                ConfirmText = Texts.Person.UseAsPicture
            };

            // A cancelled dialog returns here and nothing is saved.
            if (!await _showDialog(dialog)) return;
            await _database.SetPersonPictureAsync(
                media.Id, personId, dialog.Crop, Texts.PersonHistory.SetPicture(name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // Only these two exception types become an error message; any other exception
            // propagates to the caller.
            await ShowErrorAsync(Texts.Person.PictureNotSet, ex.Message);
        }
    }

    /// <summary>Opens the form for an existing link, above any dialog already open.</summary>
    [RelayCommand]
    private Task EditLink(RelativeRow? row)
    {
        // A null row, a row without a link, or a missing dialog host makes this a completed no-op.
        if (row?.Link is not { } link || _showDialog is null)
            return Task.CompletedTask;

        return new ParentLinkActions(
                _database, _onUiThread, _showDialog, _showNestedDialog,
                CitationEditingAsync)
            .EditAsync(link.ParentId, link.ChildId);
    }

    /// <summary>Opens the couple's details, above any dialog already open.</summary>
    [RelayCommand]
    private Task EditCouple(UnionRow? row)
    {
        // Goes on only when the row allows couple editing and carries a non-null couple id.
        if (row is not { CanEditCouple: true, CoupleId: { } coupleId } || _showDialog is null)
            return Task.CompletedTask;

        return new CoupleActions(
                _database, _onUiThread, _showDialog, _showNestedDialog,
                CitationEditingAsync, _dates)
            .EditAsync(coupleId);
    }

    [RelayCommand]
    private void ShowInTree() => _pane.Section = AppSection.Tree;
}
