using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Places;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>pick a country from a list searched by name or code</summary>
public sealed partial class CountryPickerViewModel : ViewModelBase
{
[ObservableProperty] private CountryOption selected = PlacePreferences.CountryOptions[0];
[ObservableProperty, NotifyPropertyChangedFor(nameof(HasMatches))] public partial IReadOnlyList<CountryOption> Matches { get; private set; }
[ObservableProperty] private string search = "";

private readonly System.Action<CountryOption>? _chosen;

public CountryPickerViewModel(System.Action<CountryOption>? chosen = null)
{
	_chosen = chosen;
	Matches = PlacePreferences.CountryOptions;
}

/// <summary>the option for a stored country code (blank or unresolved = the first,
/// unspecified option)</summary>
public static CountryOption Option(string code) =>
	PlacePreferences.CountryOptions.FirstOrDefault(c => code is not null && string.Equals(c.Code, code, System.StringComparison.OrdinalIgnoreCase))
	?? PlacePreferences.CountryOptions[0];

/// <summary>
/// Matches is rebuilt on every keystroke from the prebuilt keys.
/// </summary>
partial void OnSearchChanged(string value) => Matches = Find(value);

/// <summary>pick one — selects it and hands it to the caller</summary>
[RelayCommand]
private void Choose(CountryOption? option)
{
	// A null option leaves the selection unchanged and the callback is not invoked.
	if (option is null) return;
	Selected = option;
	_chosen?.Invoke(option);
}

public bool ChooseFirst()
{
	// Enter with nothing matching picks nothing and reports false.
	if (Matches.Count == 0) return false;
	Choose(Matches[0]);
	return true;
}

public void Reset() => Search = "";

// match keys, built once: the lower-case code, the folded names, and how many of the
// names are primary ones (the rest are other names)
static readonly (CountryOption Option, string Code, string[] Names, int Primary)[] Keys = PlacePreferences.CountryOptions
	.Skip(1) // the first option asks for no country
	.Select(o =>
	{
		var c = Countries.Find(o.Code);
		// An option unknown to Countries matches only on its folded label, counted as one primary
		// name.
		return c is null
			? (o, "", new[] { PlaceNames.Loose(o.Label) }, 1)
			: (o, c.Code.ToLowerInvariant(), c.AllNames.Select(PlaceNames.Loose).ToArray(), c.AllNames.Count() - c.OtherNames.Count);
	}).ToArray();

/// <summary>the countries matching what's typed, best first — the code exactly (so "fr"
/// finds France), then a name starting with it (primary names before other names), then a
/// word in a name starting with it, then a name containing it anywhere</summary>
public static IReadOnlyList<CountryOption> Find(string search)
{
	string query = PlaceNames.Loose(search);
	// A blank or all-space query shows every option, including the first unspecified one.
	if (query.Length == 0) return PlacePreferences.CountryOptions;
	// The code is compared only trimmed and lower-cased, not folded like the names, so "FR " still
	// ranks France first.
	string code = search.Trim().ToLowerInvariant();
	return [.. Keys.Select(k => (k.Option, Rank: Rank(k.Code, k.Names, k.Primary, code, query)))
		.Where(r => r.Rank >= 0).OrderBy(r => r.Rank).Select(r => r.Option)];
}

/// <summary>-1 when nothing matches; 0 when the code matches; else the best of 1..3 over
/// the names — a primary name begins with the query, another name begins with it or a word
/// in a name does, or a name contains it anywhere</summary>
private static int Rank(string countryCode, string[] names, int primary, string code, string query)
{
	// An empty stored code never matches, since a country without a resolved entry has no code
	// key.
	if (countryCode.Length > 0 && countryCode == code) return 0;
	int best = -1;
	for (int i = 0; i < names.Length; i++)
	{
		// A word start counts as rank 2, the same as an other name's start, so both sort after
		// primary starts.
		int r = names[i].StartsWith(query, System.StringComparison.Ordinal) ? (i < primary ? 1 : 2)
			: names[i].Contains(" " + query, System.StringComparison.Ordinal) ? 2
			: names[i].Contains(query, System.StringComparison.Ordinal) ? 3 : -1;
		// The lowest positive rank wins across all names, so a primary-name start beats a contains
		// match on any other name.
		if (r > 0 && (best < 0 || r < best)) best = r;
	}
	return best;
}

public bool HasMatches => Matches.Count > 0;
}
