/*
 * Gathers everything a citation editor needs for this person in one call: the source catalog, date
 * handling, a person-search factory, personal edits, source coverage, media and the record's
 * sources.
 */
using System;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Core.History;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using CommunityToolkit.Mvvm.Input;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private async Task<CitationEditing> CitationEditingAsync(Func<DialogViewModel, Task<bool>> show)
    {
        // Read first because both the source choices and the personal edits are built from this
        // one catalog.
        var catalog = await _database.ReadSourcesAsync(default);
        // Arguments evaluate left to right, so the two awaited reads run one after another; when
        // _record is null, null is passed for existing sources.
        return new CitationEditing(
            SourceChoice.Of(catalog.Sources),
            show,
            _database.ReadSourceCitationsAsync,
            _dates,
            _datePreferences.NormalizesTypedDates,
            choose => new PersonSearchViewModel(_database, _onUiThread, choose),
            await CitationEdits.PersonalAsync(_database, _people.Me, catalog),
            await _database.ReadSourceCoverageAsync(default),
            CitationMedia(),
            _record?.Sources);
    }
}
