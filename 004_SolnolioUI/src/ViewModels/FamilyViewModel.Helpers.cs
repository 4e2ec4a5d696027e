/*
 * Support code for the family page's view model. A stored date is split into a formatted date and
 * optional quoted words, and the family's own events are sent to the map. Display toggles are
 * saved to settings and the events are reapplied. The class also replaces and cancels pending work
 * through cancellation tokens, caches the event-type read, and shows errors through an optional
 * dialog callback.
 */
using Avalonia.Threading;
using Solnolio.Core.Dates;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Core;
using Solnolio.Graph;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.UI.Services;
using Avalonia.Controls;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
namespace Solnolio.UI.ViewModels;

public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);
    /// <summary>
    /// Holds everything one family page shows; each event list pairs a row with its Sort and Group
    /// keys.
    /// </summary>
    private sealed record Page(
        FamilyUnit Family,
        FamilyRecord? Record,
        string Title,
        string Detail,
        FamilyPartnerCard Partner1,
        FamilyPartnerCard Partner2,
        IReadOnlyList<FamilyLink> Related,
        IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> Events,
        IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> NationalEvents,
        IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> GlobalEvents,
        IReadOnlyList<(FamilyEventRow Row, int Sort, int Group)> OwnHistory,
        IReadOnlyList<PersonNoteRow> Notes,
        IReadOnlyList<FamilyChildRow> Children,
        ChildOrderList? ChildOrder);

    /// <summary>
    /// If DateWords finds no words, the whole value is formatted with the phrase. Otherwise the
    /// words are quoted, and a date is shown only when the value is readable, formatted without the
    /// phrase.
    /// </summary>
    private (string Date, string? Words) DateParts(string value, string phrase)
    {
        var f = _datePreferences.Formatter;
        var w = DateWords.OfStored(value, phrase);
        return w is null
            ? (f.Format(value, phrase), null)
            : (DateWords.IsReadable(value) ? f.Format(value, null) : null, Texts.Family.QuotedWords(w));
    }

    /// <summary>
    /// Each map label is the event title followed by its people, with any Before text ahead of a
    /// name. The date falls back to the words form, and the flag after the place marks events that
    /// are not the family's own.
    /// </summary>
    partial void OnEventsChanged(IReadOnlyList<FamilyEventRow> value)
    {
        // The map is personal: it shows what happened to this family. National and
        // world events never appear here.
        Map.SetEvents([.. value
            .Where(e => !e.DidNotHappen && !e.IsHistorical)
            .Select(e => new MapEvent(
                e.EventId,
                e.HasPeople
                    ? e.Title + " " + string.Join(" ", e.People.Select(p => p.HasBefore ? p.Before + " " + p.Name : p.Name))
                    : e.Title,
                e.Date ?? e.DateWords, e.Place, !e.IsOwn, false, false, e))]);
    }
        /// <summary>
        /// Each toggle is saved to settings first, then the events, images or descriptions are
        /// reapplied.
        /// </summary>
        partial void OnShowNationalEventsChanged(bool value) { _settings.ShowNationalEvents = value; RefreshEvents(); }
    partial void OnShowGlobalEventsChanged(bool value) { _settings.ShowGlobalEvents = value; RefreshEvents(); }
    partial void OnShowOwnHistoricalEventsChanged(bool value)
    {
        _settings.ShowOwnHistoricalEvents = value;
        RefreshEvents();
    }
    partial void OnShowEventImagesChanged(bool value) { _settings.ShowEventImages = value; ApplyEventImages(); }
    partial void OnShowEventDescriptionsChanged(bool value) { _settings.ShowEventDescriptions = value; ApplyEventDescriptions(); }

    partial void OnShowListChanged(bool value)
    {
        // Until _panelsRead is set, ShowList changes are not written to settings or remembered by
        // the pane.
        if (!_panelsRead) return;
        _settings.ShowFamilies = value;
        _pane.RememberPanel(PagePanel.Left, value);
    }
    /// <summary>
    /// Any change in list width mode closes the list overlay.
    /// </summary>
    partial void OnIsListNarrowChanged(bool value) => IsListOverlayOpen = false;
    partial void OnListWidthChanged(double value) => _settings.FamiliesWidth = value;

    /// <summary>
    /// Cancels the previous source, then stores and returns a fresh one, so only the latest work
    /// stays live.
    /// </summary>
    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        current = new CancellationTokenSource();
        return current;
    }

    private static void Cancel(ref CancellationTokenSource? current)
    {
        current?.Cancel();
        current = null;
    }

    private async Task<IReadOnlyList<EventTypeRecord>> EventTypesAsync()
    {
        // The cached task lets concurrent callers share one read. On failure the cache is cleared
        // so the next call retries, and the error is rethrown.
        var task = _eventTypes ??= _database.ReadEventTypesAsync();
        try { return await task; } catch { _eventTypes = null; throw; }
    }

    /// <summary>
    /// Without a dialog callback nothing is shown; the empty CancelText leaves only the OK choice.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) =>
        _showDialog?.Invoke(new MessageDialogViewModel { Title = title, Message = message, ConfirmText = Texts.Common.Ok, CancelText = "" }) ?? Task.CompletedTask;
}
