/*
 * Keeps the user's place display choices (form, language, fallback and second line) as string keys
 * in a settings object and exposes them as bindable selections. Each key is turned into a
 * PlaceStyle that is pushed to the database service. Every setter that changes a key calls Apply,
 * which drops the cached place completer and re-sends the style. The constructor normalizes the
 * stored keys and subscribes to database switches and data changes. Each such event clears the
 * completer and re-reads the default country on the UI thread, where versioning lets only the
 * latest read publish. The completer and pack rows are built lazily from the built-in gazetteer.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Services
{
    /// <summary>What a place reads as (<see cref="PlaceStyle"/>).</summary>
    public sealed partial class PlacePreferences : ObservableObject
    {
        private readonly PlaceSettings _settings;
        private readonly IDatabaseService _databases;
        /// <summary>
        /// Dispatcher for changes that raise property notifications: the default country, the pack
        /// rows and the re-reads started by database events.
        /// </summary>
        private readonly Action<Action> _uiThread;

        /// <param name="uiThread">Runs an action on the UI thread. The default is for headless use and tests.</param>
        public PlacePreferences(PlaceSettings settings, IDatabaseService databases, Action<Action>? uiThread = null)
        {
            _settings = settings;
            _databases = databases;
            // The fallback runs the action inline, so without a dispatcher a finished read sets
            // DefaultCountry at once on the calling thread.
            _uiThread = uiThread ?? (action => action());

            // Normalize whatever was stored: an unknown key falls back to the first option of its list.
            _settings.Form = FormOption(_settings.Form).Id;
            // LanguageOption also maps a stored "english" to "app", so that key is rewritten to
            // "app" here.
            _settings.Language = LanguageOption(_settings.Language).Id;
            _settings.Fallback = (Fallbacks.FirstOrDefault(f => f.Id == _settings.Fallback) ?? Fallbacks[0]).Id;
            _settings.SecondLine = (SecondLines.FirstOrDefault(f => f.Id == _settings.SecondLine) ?? SecondLines[0]).Id;

            // The style is sent once here with the normalized keys; every later change reaches the
            // service through Apply.
            _databases.SetPlaceStyle(Style);
            // Both handlers clear the completer, so the next CompleterAsync builds from the new
            // database or data, and they start the country read without awaiting it.
            _databases.CurrentChanged += (_, _) =>
            {
                _completer = null;
                _uiThread(() => { _ = ReadDefaultCountryAsync(); });
            };
            _databases.DataChanged += (_, _) =>
            {
                _completer = null;
                _uiThread(() => { _ = ReadDefaultCountryAsync(); });
            };
            _ = ReadDefaultCountryAsync();
        }

        public static IReadOnlyList<PlaceFormOption> Forms { get; } =
        [
            new(PlaceForm.Modern, "modern", Texts.SettingsPlaces.FormModern),
            new(PlaceForm.Historical, "historical", Texts.SettingsPlaces.FormHistorical),
            new(PlaceForm.Recorded, "recorded", Texts.SettingsPlaces.FormRecorded),
        ];

        /// <summary>
        /// Historical is left out because the fallback is only used when the form itself is
        /// historical.
        /// </summary>
        public static IReadOnlyList<PlaceFormOption> Fallbacks { get; } =
        [
            new(PlaceForm.Modern, "modern", Texts.SettingsPlaces.FormModern),
            new(PlaceForm.Recorded, "recorded", Texts.SettingsPlaces.FormRecorded),
        ];

        /// <summary>
        /// An unknown key falls back to Historical, the first entry. "none" carries Modern only as
        /// a placeholder value: Style checks the Id and passes null instead.
        /// </summary>
        public static IReadOnlyList<PlaceFormOption> SecondLines { get; } =
        [
            new(PlaceForm.Historical, "historical", Texts.SettingsPlaces.FormHistorical),
            new(PlaceForm.Modern, "modern", Texts.SettingsPlaces.FormModern),
            new(PlaceForm.Recorded, "recorded", Texts.SettingsPlaces.FormRecorded),
            new(PlaceForm.Modern, "none", Texts.SettingsPlaces.SecondLineNothing),
        ];

        /// <summary>
        /// A null form, from the "none" second line, gets the same LabelNow text as Modern.
        /// </summary>
        public static string SecondLabel(PlaceForm? form) => form switch
        {
            PlaceForm.Recorded => Texts.SettingsPlaces.LabelRecordedAs,
            PlaceForm.Historical => Texts.SettingsPlaces.LabelThen,
            _ => Texts.SettingsPlaces.LabelNow,
        };

        /// <summary>
        /// The app-language label embeds the name of "DE" in the app language, or "Germany" when
        /// that lookup gives null. It is computed once, when the static list is first built.
        /// </summary>
        public static IReadOnlyList<PlaceLanguageOption> Languages { get; } =
        [
            new(PlaceLanguage.Own, "own", Texts.SettingsPlaces.LanguageOwn),
            new(PlaceLanguage.App, "app",
                Texts.SettingsPlaces.LanguageApp(CountryNames.InAppLanguage("DE") ?? "Germany")),
        ];

        /// <summary>
        /// The null-code entry comes first and serves as the fallback for SelectedCountry. The
        /// others are sorted by app-language name, and a name that differs from the local one gets
        /// it in brackets, so "Germany" with local "Deutschland" reads "Germany (Deutschland)".
        /// </summary>
        public static IReadOnlyList<CountryOption> CountryOptions { get; } =
        [
            new(null, Texts.Common.None),
            .. Countries.All
                .Select(country => (Country: country, Name: country.Name(PlaceLanguage.App)))
                .OrderBy(country => country.Name, StringComparer.CurrentCulture)
                .Select(country => new CountryOption(country.Country.Code,
                    country.Name == country.Country.Local ? country.Name : country.Name + " (" + country.Country.Local + ")")),
        ];

        public static Task<Gazetteer> PlacesAsync() => Gazetteer.BuiltInAsync();

        /// <summary>
        /// Rebuilt from the settings on every read, so it always reflects the current keys.
        /// </summary>
        public PlaceStyle Style => new(
            FormOption(_settings.Form).Value,
            LanguageOption(_settings.Language).Value,
            SelectedFallback.Value,
            SelectedSecondLine.Id == "none" ? null : SelectedSecondLine.Value);

        public PlaceFormOption SelectedFallback
        {
            get => Fallbacks.FirstOrDefault(f => f.Id == _settings.Fallback) ?? Fallbacks[0];
            set
            {
                // Null and same-key assignments are ignored, so a binding that re-sets the current
                // item neither clears the completer nor re-sends the style.
                if (value is not null && value.Id != _settings.Fallback)
                {
                    _settings.Fallback = value.Id;
                    Apply();
                    OnPropertyChanged();
                }
            }
        }

        public PlaceFormOption SelectedSecondLine
        {
            get => SecondLines.FirstOrDefault(f => f.Id == _settings.SecondLine) ?? SecondLines[0];
            set
            {
                if (value is not null && value.Id != _settings.SecondLine)
                {
                    _settings.SecondLine = value.Id;
                    Apply();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>Whether the fallback choice applies, which only the historical form uses.</summary>
        public bool IsHistorical => FormOption(_settings.Form).Value == PlaceForm.Historical;

        public PlaceFormOption SelectedForm
        {
            get => FormOption(_settings.Form);
            set
            {
                if (value is not null && value.Id != _settings.Form)
                {
                    _settings.Form = value.Id;
                    Apply();
                    OnPropertyChanged();
                    // IsHistorical is derived from the form, so its bindings must be told too.
                    OnPropertyChanged(nameof(IsHistorical));
                }
            }
        }

        public PlaceLanguageOption SelectedLanguage
        {
            get => LanguageOption(_settings.Language);
            set
            {
                if (value is not null && value.Id != _settings.Language)
                {
                    _settings.Language = value.Id;
                    Apply();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Generated setter also raises SelectedCountry, which is derived from this code.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(SelectedCountry))]
        public partial string? DefaultCountry { get; private set; }

        public bool HasDatabase => _databases.Current is not null;

        /// <summary>
        /// A null or unlisted code maps to the None entry at index 0.
        /// </summary>
        public CountryOption SelectedCountry =>
            CountryOptions.FirstOrDefault(c => c.Code == DefaultCountry) ?? CountryOptions[0];

        public Task ChooseCountryAsync(CountryOption? value)
        {
            // Nothing is written when no database is open or the choice is unchanged.
            if (value is null || value.Code == DefaultCountry || !HasDatabase)
            {
                return Task.CompletedTask;
            }
            // Set before the write completes. If the write fails, SetDefaultCountryAsync re-reads
            // the stored value to undo this.
            DefaultCountry = value.Code;
            var name = Countries.Find(value.Code)?.English;
            // The None entry's null code finds no country, so the history entry records a removal.
            var description = name is null ? Texts.SettingsHistory.RemovedDefaultCountry : Texts.SettingsHistory.SetDefaultCountry(name);
            return SetDefaultCountryAsync(value.Code, description);
        }

        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasPacks))]
        public partial IReadOnlyList<PlacePackRow> Packs { get; private set; } = Array.Empty<PlacePackRow>();

        public bool HasPacks => Packs.Count > 0;

        /// <summary>Idempotent: the rows are read once.</summary>
        public async Task ReadPacksAsync()
        {
            // A non-empty list marks the rows as read. An empty summary leaves Packs empty, so
            // each call reads again.
            if (Packs.Count > 0)
            {
                return;
            }
            var gazetteer = await PlacesAsync();
            var rows = PlacePackSummary.Of(gazetteer).Select(PlacePackText.Row).ToList();
            // Assigned through the dispatcher because the setter raises Packs and HasPacks
            // notifications.
            _uiThread(() => Packs = rows);
        }

        /// <summary>A formatter for the built-in gazetteer in the picked language.</summary>
        public async Task<PlaceFormatter> FormatterAsync() =>
            new(await PlacesAsync(), Style.Language);

        /// <summary>The place index; completes with null when the places cannot be read.</summary>
        public Task<PlaceCompleter?> CompleterAsync() => _completer ??= ReadCompleterAsync(Style);

        // Shared, so a second caller does not start another read while one is in flight.
        private Task<PlaceCompleter?>? _completer;

        private async Task SetDefaultCountryAsync(string code, Phrase description)
        {
            try
            {
                await _databases.SetDefaultCountryAsync(code, description);
            }
            catch (Exception e) when (e is IOException or InvalidOperationException)
            {
                // Restores DefaultCountry to what is actually stored after the optimistic
                // assignment failed.
                await ReadDefaultCountryAsync();
            }
        }

        private async Task<PlaceCompleter?> ReadCompleterAsync(PlaceStyle style)
        {
            try
            {
                // ConfigureAwait(false) lets the rest run off the UI thread, and the index itself
                // is built on the thread pool.
                var places = await _databases.ReadPlacesAsync().ConfigureAwait(false);
                var gazetteer = await PlacesAsync().ConfigureAwait(false);
                // Uses the style captured when the read began. Apply clears the cache, so later
                // callers get a rebuild, while callers already awaiting get the old-style index.
                return await Task.Run(() => new PlaceCompleter(places, gazetteer,
                    new PlaceFormatter(gazetteer, style.Language), style)).ConfigureAwait(false);
            }
            catch (Exception e) when (e is IOException or InvalidOperationException)
            {
                // Clearing the cache makes the next CompleterAsync retry instead of returning this
                // null.
                _completer = null;
                return null;
            }
        }

        // A change clears the index that was open for the old style.
        private void Apply()
        {
            // The old index was built with the previous style's formatter, so it is dropped.
            _completer = null;
            _databases.SetPlaceStyle(Style);
            OnPropertyChanged(nameof(Style));
        }

        // Published only when no other read started meanwhile.
        private async Task ReadDefaultCountryAsync()
        {
            // If read 1 and then read 2 start and read 1 finishes last, its version 1 no longer
            // equals 2 and its result is discarded.
            var version = ++_readVersion;
            // Raised first so HasDatabase bindings refresh after a database switch.
            OnPropertyChanged(nameof(HasDatabase));
            string? country;
            try
            {
                country = await _databases.ReadDefaultCountryAsync();
            }
            catch (Exception e) when (e is IOException or InvalidOperationException)
            {
                // A failed read publishes null, shown as no default country.
                country = null;
            }

            if (version == _readVersion)
            {
                _uiThread(() => DefaultCountry = country);
            }
        }

        private int _readVersion;

        /// <summary>
        /// A null or unknown id gives Modern, the first form.
        /// </summary>
        private static PlaceFormOption FormOption(string? id) =>
            Forms.FirstOrDefault(f => f.Id == id) ?? Forms[0];

        // "english" was the first implementation's key for the app language.
        private static PlaceLanguageOption LanguageOption(string? id) =>
            Languages.FirstOrDefault(f => f.Id == (id == "english" ? "app" : id)) ?? Languages[0];
    }
}
