using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.UI.Services;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Picking coordinates by place NAME: type "Lüneburg, Niedersachsen, Deutschland", Enter,
/// pick the right hit, and the dialog returns the coordinates. The same-named town in
/// another region is what the country toggle and the candidate list are FOR.
///
/// A failing server is said plainly, in the service's own words.
/// </summary>
public sealed partial class CoordinateLookupDialogViewModel : DialogViewModel
{
    readonly CoordinateLookup _lookup;
    readonly string? _countryCode;

    public CoordinateLookupDialogViewModel(CoordinateLookup lookup, string query, string? countryCode) {
        _lookup = lookup;
        // Only a two-letter code is kept, upper-cased: "de" becomes "DE", while "DEU", "" or null
        // leave no country, so the toggle stays hidden and the lookup is worldwide.
        _countryCode = countryCode is { Length: 2 } ? countryCode.ToUpperInvariant() : null;
        Query = query;
        OnlyInCountry = _countryCode is not null;
        // Closing the dialog cancels a search still in flight, so its results never land in a
        // dialog that is gone.
        Closed += (_, _) => _closing.Cancel();
    }

    /// <summary>
    /// The hits, in the service's own order: the most likely place is on top.
    /// </summary>
    public ObservableCollection<FoundPlace> Results { get; } = new();

    [ObservableProperty] string query;

    /// <summary>
    /// True when a two-letter country code was given: the toggle only makes sense then.
    /// </summary>
    public bool HasCountry => _countryCode is not null;

    /// <summary>
    /// On by default when there is a country: the lookup is then narrowed to it.
    /// Off, the lookup is worldwide.
    /// </summary>
    [ObservableProperty] bool onlyInCountry;

    /// <summary>The toggle's own label, naming the country.</summary>
    public string OnlyInCountryText => _countryCode is null
        ? ""
        : Texts.Places.LookupOnlyIn(CountryNames.InAppLanguage(_countryCode) ?? _countryCode);

    [ObservableProperty] public partial bool IsSearching { get; private set; }

    /// <summary>
    /// What the user is TOLD over the results, in one place: "Nothing found", a query
    /// that matched on less than was typed, or the server's own words over a failure.
    /// Null when there is nothing to say.
    /// </summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasMessage))]
    public partial string? Message { get; private set; }
    public bool HasMessage => Message is not null;

    /// <summary>The hit the dialog will answer with: the top one after a search, or one
    /// chosen by hand.</summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    FoundPlace? chosen;

    readonly CancellationTokenSource _closing = new();

    public static string Attribution => Texts.Places.LookupAttribution;

    /// <summary>Wide: a place name with its region and country after it is long.</summary>
    public override bool IsWide => true;

    protected override bool CanConfirm() => Chosen is not null;

    [RelayCommand]
    async Task Search()
    {
        // Surrounding spaces are dropped; a blank query, or one typed while a search runs, does
        // nothing, so two searches never fill the list at once.
        string q = Query.Trim();
        if (q.Length == 0 || IsSearching) {
            return;
        }

        IsSearching = true;
        // Everything from the last search is cleared first, so an old message or hit never sits
        // over new results.
        Message = null;
        Chosen = null;
        Results.Clear();

        try {
            CoordinateSearch search = await _lookup.SearchAsync(q,
                OnlyInCountry ? _countryCode : null, _closing.Token);

            foreach (FoundPlace f in search.Places) {
                Results.Add(f);
            }
            // The top hit is chosen at once, so Enter then confirm takes the most likely place;
            // with no hits it is null and confirming is off.
            Chosen = Results.FirstOrDefault();

            // The typed text is normalised before comparing: " Lüneburg ,, Deutschland" becomes
            // "Lüneburg, Deutschland", so extra commas or spaces alone never report a shorter
            // match.
            Message = Results.Count == 0
                ? OnlyInCountry ? Texts.Places.LookupNothingInCountry
                                : Texts.Places.LookupNothing
                : search.Query != string.Join(", ", q.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    // The query that MATCHED is not always the one typed: when they
                    // differ, the user is told which one it was found on.
                    ? Texts.Places.LookupFoundLess(search.Query)
                    : null;
        }
        catch (OperationCanceledException) when (_closing.IsCancellationRequested) {
            // closed mid-flight: nothing to say.
        }
        catch (IOException ex) {                // the service's failures carry their own words
            // Only IOException is shown this way; any other failure is not caught here.
            Message = ex.Message;
        }
        finally {
            // Runs on every path, cancellation and failure included, so the next search is never
            // blocked.
            IsSearching = false;
        }
    }
}
