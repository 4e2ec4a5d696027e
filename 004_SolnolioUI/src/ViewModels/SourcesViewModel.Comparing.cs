/*
 * Builds the Details side of the sources page and runs its duplicate merges. A selection change
 * goes through LoadDetails, which fills repository and collection details at once and starts an
 * asynchronous load for sources and citations, tagged with a version number and a token kept in
 * _detailsLoad. Citation details turn each supported fact into a sentence cut into pieces, so a
 * principal's name becomes its own piece carrying that person's id. Each merge command reads the
 * current Details and, where it merges a chosen pair, asks the user through _showDialog first. It
 * then sets the id to select afterwards, calls the database merge, and shows
 * InvalidOperationException or IOException in an error dialog. Small helpers sort rows, match
 * search words and format headings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Avalonia.Threading;
using Solnolio.Core.Names;
using Solnolio.UI.Services;
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Lists the sources, repositories, collections and citations, each with its details, and
/// merges their duplicates.
/// </summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>One of the fact's pieces, a person's name being a link back to the people list.</summary>
    private SupportedFact SupportedFactOf(CitationCatalog catalog, CitedFact fact)
    {
        var marked = FactSentence(fact, fact.Principals.Select((_, i) => $"{'\uE000'}{i.ToString(CultureInfo.InvariantCulture)}{'\uE001'}"));
        var pieces = new List<FactPiece>();
        var text = new StringBuilder();
        var at = 0;
        while (at < marked.Length)
        {
            // A marker names the principal's place, Format hardly ever repeats its rendered name.
            var end = marked[at] == '\uE000' ? marked.IndexOf('\uE001', at) : -1;
            // A character that opens no marker, or an opener with no closer after it, is copied as
            // plain text, one character at a time.
            if (end < 0)
            {
                text.Append(marked[at++]);
                continue;
            }
            // Pending plain text is flushed as its own piece before the name piece, which keeps
            // the pieces in sentence order.
            if (text.Length > 0)
            {
                pieces.Add(new FactPiece(text.ToString(), null));
                text.Clear();
            }
            var position = int.Parse(marked.AsSpan(at + 1, end - at - 1), CultureInfo.InvariantCulture);
            var principal = fact.Principals[position];
            // A principal with no name in the catalog gets the unknown-person text and a null id,
            // so that piece links nowhere.
            pieces.Add(catalog.Names.TryGetValue(principal, out var name)
                ? new FactPiece(PersonText.Name(name), principal)
                : new FactPiece(Texts.Sources.UnknownPerson, null));
            at = end + 1;
        }
        // Text after the last marker, or a sentence with no markers at all, ends up here as a
        // final piece.
        if (text.Length > 0)
        {
            pieces.Add(new FactPiece(text.ToString(), null));
        }
        return new SupportedFact(pieces);
    }

    /// <summary>The event type "of" the principals, or the bare event type without them.</summary>
    private string FactSentence(CitedFact fact, IEnumerable<string> names)
    {
        // With no principals this is empty, which makes an event fall back to its bare type.
        var who = SourceTexts.And(names);
        var code = fact.EventType;
        // No code gives no type; otherwise the event type's name is used, or the raw code when
        // _eventTypes is null or has no entry with that code.
        var type = code == null
            ? null
            : _eventTypes?.FirstOrDefault(t => t.Code == code)?.Name ?? code;
        // Any kind not listed is shown as its own kind string.
        return fact.Kind switch
        {
            "event" or "event_participant" => who.Length > 0
                ? Texts.Sources.FactEventOf(type ?? Texts.Sources.FactEvent, who)
                : type ?? Texts.Sources.FactEvent,
            "person_name" => Texts.Sources.FactNameOf(who),
            "person" or "couple" => who,
            "parent_child" => Texts.Sources.FactParentsOf(who),
            "association" => Texts.Sources.FactAssociation,
            "sibling_group" => Texts.Sources.FactSiblings,
            "media" => Texts.Sources.FactMedia,
            "note" => Texts.Sources.FactNote,
            _ => fact.Kind,
        };
    }

    /// <summary>
    /// Every word must occur in at least one non-null field, ignoring case and accents under the
    /// current culture. With no words, All is true and every row matches.
    /// </summary>
    private static bool Matches(string[] words, params string?[] fields) =>
        words.All(word => fields.Any(field => field != null
            && CultureInfo.CurrentCulture.CompareInfo.IndexOf(field, word, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0));

    /// <summary>
    /// Blanks go last whatever the direction, so do sources without years.
    /// Ties break on the title, the tab's way through a long list.
    /// </summary>
    private IEnumerable<SourceRow> Sorted(IEnumerable<SourceRow> rows)
    {
        var culture = StringComparer.CurrentCultureIgnoreCase;
        // The first key puts blank rows last, since false sorts before true, and Direction only
        // wraps the second key, so blanks stay last when descending. For years the key is
        // FromYear, or ToYear when there is none: ascending, a source with only ToYear 1840 comes
        // before one from 1850.
        IOrderedEnumerable<SourceRow> ordered = Sort switch
        {
            SourceSort.Type => rows.OrderBy(r => r.Type.Length == 0).ThenBy(r => r.Type, Direction(culture)),
            SourceSort.Repository => rows.OrderBy(r => r.Repository.Length == 0).ThenBy(r => r.Repository, Direction(culture)),
            SourceSort.Years => rows.OrderBy(r => r.Entry.FromYear is null && r.Entry.ToYear is null)
                .ThenBy(r => r.Entry.FromYear ?? r.Entry.ToYear, Direction(Comparer<int?>.Default))
                .ThenBy(r => r.Entry.ToYear, Direction(Comparer<int?>.Default)),
            SourceSort.Citations => rows.OrderBy(r => r.Entry.Citations, Direction(Comparer<int>.Default)),
            _ => rows.OrderBy(r => r.Title, Direction(culture)),
        };
        // The final tie on title is always ascending, whatever SortDescending says.
        return ordered.ThenBy(r => r.Title, culture);
    }

    /// <summary>
    /// Descending order swaps the two arguments, leaving the wrapped comparer itself unchanged.
    /// </summary>
    private IComparer<T> Direction<T>(IComparer<T> comparer) =>
        SortDescending ? Comparer<T>.Create((a, b) => comparer.Compare(b, a)) : comparer;

    /// <summary>Whitespace and junk are no bound, an invalid year being no year.</summary>
    private static int? Year(string text) =>
        int.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var year) && year is > 0 and < 10000 ? year : null;

    /// <summary>
    /// The plain heading is used when nothing is filtered out; otherwise the heading shows both the
    /// shown and the total count.
    /// </summary>
    private static string Count(string what, int shown, int all) =>
        shown == all ? Texts.Sources.Heading(what, all) : Texts.Sources.HeadingFiltered(what, shown, all);

    /// <summary>The seam between every selection and the Details side it opens.</summary>
    private void LoadDetails()
    {
        // The version and the token let a later selection discard a load still running.
        var version = ++_detailsVersion;
        // The earlier load is cancelled before anything else, including when Details are being
        // hidden.
        Cancel(ref _detailsLoad);
        if (!ShowDetails)
        {
            Details = null;
            return;
        }
        // Repositories and collections build their details at once; sources and citations read
        // from the database, so they load asynchronously.
        switch (SelectedView.Value)
        {
            case SourceView.Repositories:
                Details = SelectedRepository is { } r ? RepositoryDetailsOf(r.Record) : null;
                break;
            case SourceView.Collections:
                Details = SelectedCollection is { } c ? CollectionDetailsOf(c.Record) : null;
                break;
            // The when clause lets the case with no citation selected fall through to the next
            // case, which clears Details.
            case SourceView.Citations when SelectedCitation is { } citation:
                // The returned task is discarded; the version and the token from Replace let the
                // load see that a newer selection has replaced it.
                _ = LoadCitationDetailsAsync(citation.Entry, version, Replace(ref _detailsLoad).Token);
                break;
            case SourceView.Citations:
                Details = null;
                break;
            default:
                if (SelectedSource is not { } s)
                {
                    Details = null;
                    return;
                }
                var cts = Replace(ref _detailsLoad);
                _ = LoadSourceDetailsAsync(s.Id, version, cts.Token);
                break;
        }
    }

    /// <summary>
    /// The source's identical and likely duplicate citations; the citation records are read
    /// only when two of the given citations agree, or share their place.
    /// </summary>
    private async Task<(IReadOnlyList<CitationMerge> Identical, IReadOnlyList<CitationPair> Likely)> SameCitationsAsync(
        Guid sourceId, IEnumerable<(string Place, string Date, string Page)> citations, CancellationToken cancellationToken)
    {
        // Materialised once because the list is enumerated by both checks below.
        var own = citations.ToList();
        // The database is read only when two citations agree on normalised place, date and page,
        // or two share a non-empty place key. With three distinct places and keys the result is
        // two empty lists and no read takes place.
        if (!own.GroupBy(c => (Normalized(c.Place), Normalized(c.Date), Normalized(c.Page))).Any(g => g.Count() > 1)
            && !own.Select(c => CitationDuplicates.PlaceKey(c.Place)).Where(k => k.Length > 0).GroupBy(k => k).Any(g => g.Count() > 1))
        {
            return ([], []);
        }
        var records = await _database.ReadSourceCitationsAsync(sourceId, cancellationToken).ConfigureAwait(false);
        return (CitationDuplicates.Find(records), CitationDuplicates.FindLikely(records));
    }

    /// <summary>The first likely pair of citations, merged into one after the dialog.</summary>
    [RelayCommand]
    private async Task CompareLikelyCitations()
    {
        // Details of any other kind give an empty list, so the command returns without acting.
        var (pairs, title) = Details switch
        {
            SourceDetails { } d => (d.Likely, d.Record.Title),
            CitationDetails { } c => (c.Likely, c.Record.SourceTitle),
            _ => ((IReadOnlyList<CitationPair>)[], ""),
        };
        if (!CanChange || pairs.Count == 0 || _showDialog == null)
        {
            return;
        }
        // Only the first pair is offered, and any other pairs remain for later runs of the
        // command.
        var pair = pairs[0];
        var dialog = MergeDialogViewModel.ForCitations(pair, _datePreferences.Formatter);
        if (!await _showDialog(dialog))
        {
            return;
        }
        // In the citation view, the selection is set to the pair's first citation, which is passed
        // first to the merge.
        if (Details is CitationDetails)
        {
            _citationId = pair.First.Id;
        }
        try
        {
            // FromSecond carries the fields the user chose to take from the second citation.
            await _database.MergeCitationsAsync(
                new CitationMergeChoice(pair.First.Id, pair.Second.Id, dialog.FromSecond<CitationField>()),
                Texts.SourcesHistory.MergedCitations(title));
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.IO.IOException)
        {
            await ShowErrorAsync(Texts.Sources.CitationsNotMerged, exception.Message);
        }
    }

    /// <summary>The shown source and its likely duplicate form one record.</summary>
    [RelayCommand]
    private async Task CompareLikelySource()
    {
        if (!CanChange || _showDialog == null || Details is not SourceDetails { LikelySource: { } likely } details)
        {
            return;
        }
        try
        {
            var shown = details.Record;
            // A source missing from the database raises InvalidOperationException, which the catch
            // below shows as an error.
            var other = await _database.ReadSourceAsync(likely.Id, default) ?? throw new InvalidOperationException(Texts.SourceMessages.SourceGone);
            // The one with more citations is kept, the shown one on a tie.
            var (keep, merged) = other.Citations.Count <= shown.Citations.Count ? (shown, other) : (other, shown);
            var dialog = MergeDialogViewModel.ForSources(keep, merged);
            if (!await _showDialog(dialog))
            {
                return;
            }
            // Set before the merge so the selection follows the kept record.
            _sourceId = keep.Id;
            await _database.MergeSourcesAsync(
                new SourceMergeChoice(keep.Id, merged.Id, dialog.FromSecond<SourceField>()),
                Texts.SourcesHistory.MergedSources(merged.Title, keep.Title));
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.IO.IOException)
        {
            await ShowErrorAsync(Texts.Sources.SourcesNotMerged, exception.Message);
        }
    }

    /// <summary>The shown repository and its likely duplicate form one record.</summary>
    [RelayCommand]
    private async Task CompareLikelyRepository()
    {
        if (!CanChange || _showDialog == null || Details is not RepositoryDetails { LikelyRepository: { } likely } details)
        {
            return;
        }
        var shown = details.Record;
        // The one with more sources is kept, the shown one on a tie.
        var (keep, merged) = likely.Sources <= shown.Sources ? (shown, likely) : (likely, shown);
        var dialog = MergeDialogViewModel.ForRepositories(keep, merged);
        if (!await _showDialog(dialog))
        {
            return;
        }
        // Unlike the source merge, only the merge itself runs in the try, since the repositories
        // are already in hand.
        try
        {
            _repositoryId = keep.Id;
            await _database.MergeRepositoriesAsync(
                new RepositoryMergeChoice(keep.Id, merged.Id, dialog.FromSecond<RepositoryField>()),
                Texts.SourcesHistory.MergedRepositories(merged.Name, keep.Name));
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.IO.IOException)
        {
            await ShowErrorAsync(Texts.Sources.SourcesNotMerged, exception.Message);
        }
    }

    /// <summary>Merges every group of identical citations in the shown details at once.</summary>
    [RelayCommand]
    private async Task MergeIdenticalCitations()
    {
        var (roles, title) = Details switch
        {
            SourceDetails { } d => (d.Identical, d.Record.Title),
            CitationDetails { } c => (c.Identical, c.Record.SourceTitle),
            _ => ((IReadOnlyList<CitationMerge>)[], ""),
        };
        // No dialog is needed here, so _showDialog is not checked.
        if (!CanChange || roles.Count == 0)
        {
            return;
        }
        if (Details is CitationDetails)
        {
            // The first group's kept citation becomes the selection.
            _citationId = roles[0].Keep;
        }
        try
        {
            // Each group counts its merged citations plus the kept one, so groups merging 2 and 1
            // citations give a total of 5.
            await _database.MergeCitationsAsync(roles, Texts.SourcesHistory.MergedIdenticalCitations(roles.Sum(m => m.Merged.Count + 1), title));
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.IO.IOException)
        {
            await ShowErrorAsync(Texts.Sources.CitationsNotMerged, exception.Message);
        }
    }

    /// <summary>One citation's Details page, with the facts it supports.</summary>
    private CitationDetails CitationDetailsOf(CitationRecord record, CitationListEntry entry,
        IReadOnlyList<CitationMerge> identical, IReadOnlyList<CitationPair> likely)
    {
        var fields = new List<DetailField>();
        Add(fields, Texts.Common.Date, _datePreferences.Formatter.Format(record.DateValue, record.DatePhrase));
        var informant = record.InformantPersonName is { } n ? PersonText.Name(n) : null;
        // The informant's parts are joined with commas and blank parts are skipped, so a linked
        // person and a relation of "son" read "Name, son".
        Add(fields, Texts.Sources.FieldInformant, string.Join(", ", new[] { informant, record.InformantName, record.InformantRelation }.Where(s => !string.IsNullOrWhiteSpace(s))));
        // An unknown IsContemporary gives no value for this field.
        Add(fields, Texts.Sources.FieldRecorded, record.IsContemporary is true ? Texts.Sources.RecordedAtTheTime : record.IsContemporary is false ? Texts.Sources.RecordedLater : null);
        Add(fields, Texts.Sources.FieldConsulted, record.AccessedDate);
        Add(fields, Texts.Sources.FieldRecordSays, record.Transcription);
        // Before citations are loaded the empty catalog is used, so every principal shows as the
        // unknown person.
        var catalog = _citations ?? CitationCatalog.Empty;
        return new CitationDetails(record, fields, Links(record.Links),
            [.. entry.Facts.Select(f => SupportedFactOf(catalog, f))], identical, likely);
    }
}
