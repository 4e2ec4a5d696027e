using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Core.History;

using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

// One family's page: the focal parents, their partners and children, the vital and couple
// events of all of them as rows, and the facts on record about whichever of them's been
// researched.
public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    // Finds the family the pane asks for and shows its page, unless a newer load has started.
    private async Task LoadAsync(FamilyGraph graph, FamilyKey? key, Guid? personId, int version,
        CancellationToken cancellationToken)
    {
        try
        {
            var family = await ResolveAsync(graph, key, personId, cancellationToken).ConfigureAwait(false);
            var page = family is null ? null : await LoadAsync(family, graph, cancellationToken).ConfigureAwait(false);
            _onUiThread(() => Finish(version, page, family is not null ? null
                : personId is { } person ? Texts.Family.NoFamilyOfPerson(NameOf(person)) : Texts.Family.FamilyGone));
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() => Fail(version, ex));
        }
    }

    // Builds a family's page: the focal parents, their partners and children, the vital and
    // couple events of all of them as rows, and the facts on record about whichever of them's
    // been researched.
    private async Task<Page> LoadAsync(
        FamilyUnit family, FamilyGraph graph, CancellationToken cancellationToken)
    {
        // Both graph walks run off the calling thread in one task, so cancellation before it
        // starts skips both.
        var (related, childFamilies) = await Task.Run(() => Relatives(graph, family), cancellationToken).ConfigureAwait(false);

        var allFamilies = related.Values.SelectMany(f => f)
            .Concat(childFamilies.Values.SelectMany(f => f)).ToList();
        // Details cover partners and children of this family plus the partners of every related
        // and child family, each id once.
        var ids = family.Partners
            .Concat(family.Children.Select(c => c.PersonId))
            .Concat(allFamilies.SelectMany(f => f.Partners)).Distinct().ToList();
        // A family with no couple id contributes nothing; OfType drops the nulls.
        var coupleIds = new[] { family.CoupleId }
            .Concat(allFamilies.Select(f => f.CoupleId)).OfType<Guid>().Distinct().ToList();

        // Started without awaiting so the family record read overlaps the reads below; it is
        // awaited only when the page is built.
        var record = family.CoupleId is { } couple
            ? _database.ReadFamilyAsync(couple, cancellationToken) : Task.FromResult<FamilyRecord?>(null);

        var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids, coupleIds), cancellationToken).ConfigureAwait(false);
        // Vital events are read only for this family's own partners and children, not for related
        // families.
        var vitals = await _database.ReadVitalEventsAsync(
            family.Partners.Concat(family.Children.Select(c => c.PersonId)).ToList(), cancellationToken).ConfigureAwait(false);
        var childCoupleIds = childFamilies.Values.SelectMany(f => f)
            .Select(f => f.CoupleId).OfType<Guid>().Distinct().ToList();
        // With no child couples, or no partners below, the database read is skipped and an empty
        // list stands in.
        var childEvents = childCoupleIds.Count == 0
            ? (IReadOnlyList<CoupleEventRecord>)Array.Empty<CoupleEventRecord>()
            : await _database.ReadCoupleEventsAsync(childCoupleIds, cancellationToken).ConfigureAwait(false);
        var partnerFacts = !family.Partners.Any()
            ? (IReadOnlyList<ResearchFacts>)Array.Empty<ResearchFacts>()
            : await _database.ReadResearchFactsAsync(family.Partners.ToList(), cancellationToken).ConfigureAwait(false);
        var own = new System.Collections.Generic.List<HistoricalEvent>();
        own.AddRange((await _database.ReadHistoricalEventsAsync(cancellationToken).ConfigureAwait(false)).Select(e => e.AsEvent()).OfType<HistoricalEvent>());

        var record_ = await record.ConfigureAwait(false);
        var page = await Task.Run(() => Build(graph, family, record_, details, vitals, related, childFamilies, childEvents,
            partnerFacts, own), cancellationToken).ConfigureAwait(false);
        var imageEvents = await _database.ReadEventImagesAsync(page.Events.Select(e => e.Row.EventId).ToList(), cancellationToken).ConfigureAwait(false);
        // Pages with no event pictures are returned unchanged, without building the image lookup.
        if (imageEvents.Count == 0)
            return page;

        var imagesOf = EventImages.ByEvent(imageEvents, _thumbnails, _onUiThread, _eventImages, _datePreferences.Formatter);
        // Only each row's Images change; sorts and groups are carried over as they were.
        return page with
        {
            Events = page.Events.Select(e => WithImages(e, imagesOf)).ToList(),
        };
    }
}

public sealed record FieldTaskState(Guid Id, string Title, string Status)
{
    /// <summary>
    /// Openness is decided from the status text alone.
    /// </summary>
    public bool IsOpen => ResearchTaskStatuses.IsOpen(Status);
}
