using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;

namespace Solnolio.UI.Services
{
    /// <summary>
    /// Finds the coordinates of a written place through OpenStreetMap's
    /// Nominatim. Nominatim asks for no key but for a contactable identity and
    /// no more than one request a second, so one is shared and paced.
    /// </summary>
    public sealed class CoordinateLookup
    {
        /// <summary>
        /// A single shared instance makes the one-request-a-second pacing and the cache cover the
        /// whole app.
        /// </summary>
        public static CoordinateLookup Shared { get; } = new CoordinateLookup();

        private readonly HttpClient _http;
        private readonly TimeSpan _interval;
        private readonly SemaphoreSlim _gate = new(1, 1);
        private readonly Dictionary<string, IReadOnlyList<FoundPlace>> _cache = new();
        private DateTime _last = DateTime.MinValue;

        /// <summary>The settings holding the server's address.</summary>
        public PlaceSettings Places { get; set; } = new();

        public CoordinateLookup(HttpMessageHandler? handler = null, TimeSpan? interval = null)
        {
            _http = handler is null ? new HttpClient() : new HttpClient(handler);
            _http.Timeout = TimeSpan.FromSeconds(20);
            _interval = interval ?? TimeSpan.FromMilliseconds(1100);
            try
            {
                _http.DefaultRequestHeaders.UserAgent.ParseAdd("Solnolio/1.0 (genealogy app)");
                _http.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("application/json"));
            }
            catch (Exception e) when (e is FormatException or InvalidOperationException
                                        or PlatformNotSupportedException)
            { /* defaults are only a preference */ }
            // Accept-Language is per request - see SearchOnceAsync
        }

        /// <summary>
        /// Finds the place with its front words taken off one at a time; a
        /// result found after removing words belongs to the piece that is left.
        /// </summary>
        public async Task<CoordinateSearch> SearchAsync(string text, string? countryCode,
                                                        CancellationToken cancel = default)
        {
            var words = text.Split(',', StringSplitOptions.TrimEntries
                                      | StringSplitOptions.RemoveEmptyEntries).ToList();
            while (words.Count > 0)
            {
                var query = string.Join(", ", words);
                var found = await SearchOnceAsync(query, countryCode, cancel).ConfigureAwait(false);
                // Stops at two remaining parts even when nothing matched, so a lookup never
                // narrows a place to a single word such as a bare country or region. For example,
                // "Farm, Parish, County, Country" is tried as four parts, then three, then two,
                // and returns "County, Country" with an empty list if that also fails.
                if (found.Count > 0 || words.Count <= 2)
                    return new CoordinateSearch(query, found);
                words.RemoveAt(0);
            }
            // This is reached only when the text contains no non-empty comma parts.
            return new CoordinateSearch("", Array.Empty<FoundPlace>());
        }

        private async Task<IReadOnlyList<FoundPlace>> SearchOnceAsync(
            string query, string? countryCode, CancellationToken cancel)
        {
            // the request depends on the language, so it keys it
            var language = TextCatalog.Language;
            // The query is lower-cased in the key, so "Oslo" and "oslo" share one entry. The
            // country code is used as given, so "NO" and "no" are cached separately even though
            // the URL lower-cases both.
            var key = $"{query.ToLowerInvariant()}|{countryCode}|{language}";
            lock (_cache)
                if (_cache.TryGetValue(key, out var hit)) return hit;

            var url = Places.LookupUrl.TrimEnd('/') + "/search?format=jsonv2"
                      + "&limit=10&q=" + Uri.EscapeDataString(query)
                      + "&accept-language=" + Uri.EscapeDataString(language)
                      // restricted to the country asked - matching text from
                      // another country than the place is what this query must
                      // not take
                      + (string.IsNullOrEmpty(countryCode)
                         ? ""
                         : "&countrycodes=" + Uri.EscapeDataString(countryCode!.ToLowerInvariant()));

            // Only one request is in flight at a time, and this holds across all callers of the
            // same instance. That only paces the whole app if callers use Shared.
            await _gate.WaitAsync(cancel).ConfigureAwait(false);
            try
            {
                // Pacing is measured from when the previous response arrived, not from when it was
                // sent. With the default of 1100 ms, a call made 300 ms after the last answer
                // waits 800 ms. The 100 ms margin keeps the rate under one request per second.
                var wait = _last + _interval - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                    await Task.Delay(wait, cancel).ConfigureAwait(false);

                using var response = await _http.GetAsync(url, cancel).ConfigureAwait(false);
                // The timestamp is set only when a response arrives, so a request that throws does
                // not move the pacing window.
                _last = DateTime.UtcNow;
                if (!response.IsSuccessStatusCode)
                    throw new IOException(Texts.Places.LookupRefused((int)response.StatusCode));

                await using var stream = await response.Content.ReadAsStreamAsync(cancel).ConfigureAwait(false);
                using var doc = await JsonDocument.ParseAsync(stream, cancellationToken: cancel).ConfigureAwait(false);
                var found = Parse(doc.RootElement);
                // Empty results are cached too, so a place that was not found is not requested
                // again during the life of this instance. Failed requests throw before reaching
                // this point and are never cached.
                lock (_cache) _cache[key] = found;
                return found;
            }
            catch (HttpRequestException e) { throw new IOException(Texts.Places.LookupUnreachable, e); }
            catch (TaskCanceledException e) when (!cancel.IsCancellationRequested)
            { throw new IOException(Texts.Places.LookupUnreachable, e); }
            catch (JsonException e) { throw new IOException(Texts.Places.LookupUnreadable, e); }
            finally { _gate.Release(); }
        }

        /// <summary>Reads a Nominatim answer body.</summary>
        public static List<FoundPlace> Parse(JsonElement root)
        {
            var list = new List<FoundPlace>();
            // A body that is not a JSON array yields no places rather than an error.
            if (root.ValueKind != JsonValueKind.Array) return list;
            foreach (var e in root.EnumerateArray())
            {
                if (!double.TryParse(Str(e, "lat"), NumberStyles.Float,
                                     CultureInfo.InvariantCulture, out var lat)
                    || !double.TryParse(Str(e, "lon"), NumberStyles.Float,
                                        CultureInfo.InvariantCulture, out var lon)
                    || lat is < -90 or > 90 || lon is < -180 or > 180) continue;
                var full = Str(e, "display_name") ?? "";
                var name = Str(e, "name");
                var label = name is { Length: > 0 }
                          ? name
                          : full.Split(',')[0].Trim();
                list.Add(new FoundPlace(label, full,
                    Kind(Str(e, "addresstype"), Str(e, "type")), lat, lon));
            }
            return list;
        }

        // "addresstype" is the thing's rank - how big a place it is - which is
        // what a genealogist reads off the list; Nominatim names a graveyard
        // only by its type
        public static string? Kind(string? addressType, string? type) => (addressType ?? type) switch
        {
            "country" => Texts.Places.LookupKindCountry,
            "state" or "region" or "province" => Texts.Places.LookupKindRegion,
            "county" => Texts.Places.LookupKindCounty,
            "municipality" => Texts.Places.LookupKindMunicipality,
            "city" => Texts.Places.LookupKindCity,
            "town" => Texts.Places.LookupKindTown,
            "village" => Texts.Places.LookupKindVillage,
            "hamlet" or "locality" => Texts.Places.LookupKindHamlet,
            "farm" or "isolated_dwelling" => Texts.Places.LookupKindFarm,
            "quarter" or "borough" or "suburb" or "neighbourhood" or "city_district"
                => Texts.Places.LookupKindDistrict,
            "islet" or "island" => Texts.Places.LookupKindIsland,
            _ => type switch
            {
                "place_of_worship" or "church" or "chapel" => Texts.Places.LookupKindChurch,
                "grave_yard" or "cemetery" => Texts.Places.LookupKindCemetery,
                _ => null,
            },
        };

        private static string? Str(JsonElement e, string name) =>
            e.ValueKind == JsonValueKind.Object
            && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String
            ? v.GetString() : null;
    }
}
