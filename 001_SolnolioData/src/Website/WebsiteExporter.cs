/*
 * Exports part of a family database as a static site. Export refuses a target that holds something
 * else, then reads everything it needs through one connection. The exporter is built and Plan
 * decides who is shown and how. SiteWriter then fills a temporary sibling folder, a marker file
 * and size are added, and Replace swaps the result into place. The fields filled during planning
 * are read throughout writing. Shown adds every private id it withholds to a set, so the left-out
 * count keeps growing while the site is written.
 */
using System.Buffers;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Search;
using Solnolio.Core.Website;
using Solnolio.Data.Gedcom;
using Solnolio.Data.Media;
using Solnolio.Data.Records;
using Solnolio.Data.Search;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Website;

/// <summary>
/// Writes the chosen part of an open database as a site that needs nothing to open: one
/// page, one script, one style sheet and data files the script reads itself.
///
/// <para>
/// It reads the database it is given and never changes it. The folder is
/// written beside its destination and swapped into place only when it is complete, and a folder it
/// did not write is not replaced.
/// </para>
/// </summary>
public sealed partial class WebsiteExporter
{
    private readonly GedcomExportData _data;
    private readonly TreeDetails _details;
    private readonly FamilyGraph _graph;
    private readonly WebsiteOptions _options;
    private readonly IWebsiteWords _words;
    private readonly DateOnly _today;
    /// <summary>
    /// The date is packed as year × 10000 + month × 100 + day, so a later day always gives a larger
    /// key. The living rule compares it with birth sort keys.
    /// </summary>
    private readonly int _todayKey;
    private readonly CancellationToken _cancellation;

    // What stays hidden is kept in view throughout. The same person therefore shows the same way
    // everywhere: in a record, in another person's family, in a search and on the map.
    private int _treatedAsLiving;
    /// <summary>
    /// A person's position in this list is their number on the site, and _index maps the other way.
    /// </summary>
    private readonly List<Guid> _persons = [];
    private readonly Dictionary<Guid, int> _index = [];
    /// <summary>
    /// Each person's id is in the 32-digit hexadecimal form, without hyphens.
    /// </summary>
    private readonly Dictionary<Guid, string> _siteIds = [];
    /// <summary>
    /// Contains everyone the privacy rule covers, the living included.
    /// </summary>
    private readonly HashSet<Guid> _protected = [];
    private readonly HashSet<Guid> _living = [];
    /// <summary>
    /// The distinct ids of private items that Shown withheld. A set, so repeated checks of the same
    /// item count once.
    /// </summary>
    private readonly HashSet<Guid> _privateLeftOut = [];
    /// <summary>
    /// Only people who are not protected get a record; every "shown in full" test in the writer is
    /// a check of this dictionary.
    /// </summary>
    private readonly Dictionary<Guid, PersonRecord> _records = [];
    /// <summary>
    /// Each person's events with their role. A couple's event is listed under each partner.
    /// </summary>
    private readonly Dictionary<Guid, List<(GedcomExportData.Event Event, GedcomExportData.Participant Role)>> _eventsOf = [];
    private readonly Dictionary<Guid, List<Guid>> _couplesOf = [];

    private WebsiteExporter(GedcomExportData data, TreeDetails details, FamilyGraph graph,
        WebsiteOptions options, IWebsiteWords words, DateTimeOffset now, CancellationToken cancellation)
    {
        this._data = data;
        this._details = details;
        this._graph = graph;
        this._options = options;
        this._words = words;
        this._today = DateOnly.FromDateTime(now.Date);
        // For example, the third day of month 7 in year 1900 gives the key 19000703.
        this._todayKey = this._today.Year * 10000 + this._today.Month * 100 + this._today.Day;
        this._cancellation = cancellation;
    }

    /// <summary>
    /// Writes a site into the folder <see cref="WebsiteOptions.FolderName"/> under
    /// <paramref name="parentFolder"/> and returns what was written. A folder that is neither empty
    /// nor carrying this program's own marker is left exactly as it was. Changes nothing in the database.
    /// </summary>
    public static WebsiteExportResult Export(FamilyDatabase database, FamilyGraph graph, MediaStore media,
        WebsiteOptions options, string parentFolder, IWebsiteWords words, IWebsitePictures pictures,
        DateTimeOffset now, string programVersion, IProgress<double>? progress = null,
        CancellationToken cancellationToken = default)
    {
        var stopwatch = Stopwatch.StartNew();
        var target = Path.Combine(parentFolder, options.FolderName);
        // Refuses a file at the target, and any folder that is non-empty and not a site this
        // program wrote. An empty folder, or an earlier site, may be replaced.
        if (File.Exists(target) || Directory.Exists(target) && !IsOwnSite(target) &&
            Directory.EnumerateFileSystemEntries(target).Any())
            throw new IOException(Texts.Website.FolderTaken(target));

        GedcomExportData data;
        TreeDetails details;
        // All reading shares one connection. The deferred transaction covers only the reading of
        // the pictures and is committed once they are read.
        using (var connection = database.OpenConnection())
        {
            details = TreeDetailsReader.ReadAllPersons(connection, cancellationToken);
            foreach (var (couple, value) in TreeDetailsReader.ReadAllCouples(connection, cancellationToken).Couples)
                details.Couples[couple] = value;
            data = GedcomExportData.Read(connection, cancellationToken);
            using var transaction = connection.BeginTransaction(deferred: true);
            foreach (var (person, picture) in MediaReader.ReadPersonPictures(connection, transaction,
                [.. details.Persons.Keys], cancellationToken))
                details.Pictures[person] = picture;
            transaction.Commit();
        }

        // Child order from the parent links is copied into the details, so families are ordered by
        // it.
        foreach (var link in data.ParentLinks.Values.Where(p => p.ChildOrder is not null))
            details.ChildOrder[(link.Parent, link.Child)] = link.ChildOrder.Value;

        progress?.Report(0.05);
        var exporter = new WebsiteExporter(data, details, graph, options, words, now, cancellationToken);
        exporter.Plan();

        // The site is written into a fresh sibling folder and never straight into the target.
        var written = FreeName(target, "part");
        try
        {
            Directory.CreateDirectory(written);
            var media1 = new SiteWriter(exporter, written, media, pictures, progress, cancellationToken).Write();
            WriteManifest(written, now, programVersion);
            // The size is summed over every file before the move, manifest included.
            var size = Directory.EnumerateFiles(written, "*", SearchOption.AllDirectories)
                .Sum(f => new FileInfo(f).Length);
            // After a successful move the temporary folder no longer exists, so the finally block
            // has nothing to delete.
            Replace(target, written);
            progress?.Report(1);
            return new WebsiteExportResult(target, exporter._persons.Count, exporter._protected.Count,
                exporter._treatedAsLiving, exporter._privateLeftOut.Count,
                media1.MediaFiles, media1.MediaLeftOut, media1.MediaMissing, size, stopwatch.Elapsed);
        }
        finally
        {
            // On any failure or cancellation, the partly written folder is removed and the target
            // stays as it was.
            if (Directory.Exists(written)) Directory.Delete(written, recursive: true);
        }
    }

    /// <summary>
    /// <c>true</c> when <paramref name="folder"/> is a site this program wrote before. A folder of
    /// any other kind is never the one to take its place.
    /// </summary>
    public static bool IsOwnSite(string folder)
    {
        var marker = Path.Combine(folder, "solnolio-site.json");
        if (!File.Exists(marker)) return false;
        try
        {
            // The marker counts only when it is a JSON object whose "format" string matches.
            // Malformed JSON counts as not this program's site.
            using var document = JsonDocument.Parse(File.ReadAllBytes(marker));
            return document.RootElement.ValueKind == JsonValueKind.Object &&
                   document.RootElement.TryGetProperty("format", out var format) &&
                   format.ValueKind == JsonValueKind.String &&
                   format.GetString() == "solnolio-site";
        }
        catch (JsonException)
        {
            return false;
        }
    }

    private static string FreeName(string target, string suffix)
    {
        string candidate;
        // Eight hexadecimal digits of a new GUID and the suffix are added, repeating until nothing
        // exists at that path. For example, "Tree" becomes something like "Tree.1a2b3c4d.part".
        do candidate = $"{target}.{Guid.NewGuid().ToString("N")[..8]}.{suffix}";
        while (Directory.Exists(candidate) || File.Exists(candidate));
        return candidate;
    }

    /// <summary>
    /// Puts the written folder in the target's place, and moves the old one back if that fails,
    /// so a failure never leaves the site missing altogether.
    /// </summary>
    private static void Replace(string target, string written)
    {
        if (!Directory.Exists(target))
        {
            Directory.Move(written, target);
            return;
        }
        var spare = FreeName(target, "old");
        // The old site is moved aside first, so the target name is free for the new one.
        Directory.Move(target, spare);
        try { Directory.Move(written, target); }
        catch
        {
            // If the new folder cannot be moved in, the old site is put back and the error is
            // raised again.
            Directory.Move(spare, target);
            throw;
        }
        // Only I/O and access errors are swallowed when deleting the old copy; the new site is
        // already in place by then.
        try { Directory.Delete(spare, recursive: true); }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            // Wanted away, not worth failing over.
        }
    }

    private static void WriteManifest(string folder, DateTimeOffset now, string programVersion)
    {
        using var stream = File.Create(Path.Combine(folder, "solnolio-site.json"));
        using var json = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
        json.WriteStartObject();
        // The "format" value is the one IsOwnSite checks. The time is written in UTC in round-trip
        // form.
        json.WriteString("format", "solnolio-site");
        json.WriteNumber("version", 1);
        json.WriteString("made", now.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
        json.WriteString("program", programVersion);
        json.WriteEndObject();
    }

    // ----------------------------------------------------------------------

    /// <summary>
    /// Whether the living rule counts <paramref name="id"/> as living, judged from their own
    /// birth and death events.
    /// </summary>
    private bool? LivingByRule(Guid id)
    {
        var events = _eventsOf.GetValueOrDefault(id) ?? [];
        // Only events where the person takes part in their own right, rather than through a
        // couple, and that occurred are considered. Each becomes a candidate with its type,
        // whether it is dated, whether it is preferred, and its sort key.
        var candidates = events
            .Where(x => x.Role.PersonId == id && x.Event.Occurred)
            .Select(x => new VitalCandidate(x.Event.Type, x.Event.DateValue is not null || x.Event.DatePhrase is not null,
                x.Role.IsPreferred, x.Event.DateSort))
            .ToList();
        var rule = _data.LivingRule;
        var deceased = VitalEvents.IsDeceased(candidates, c => c);
        var birth = VitalEvents.PickBirth(candidates, c => c);
        // The rule decides from whether the person is deceased, the sort key of the chosen birth,
        // and today's key. The result may be null.
        return rule.Derive(deceased, birth?.Item1.DateSort, _todayKey);
    }

    /// <summary>The record shown for <paramref name="person"/>, names and events, leaving out what is private.</summary>
    private PersonRecord ShownRecord(GedcomExportData.Person person)
    {
        // Private names are dropped before numbering, so the shown names are indexed 0, 1, 2…
        // without gaps.
        var names = (_data.Names.GetValueOrDefault(person.Id) ?? [])
            .Where(n => Shown(n.Id, n.Private))
            .Select((n, i) => new PersonNameRecord(n.Id, n.Type, n.TypePhrase, n.Form, i, PartsOf(n), n.Text,
                n.DateValue, n.DatePhrase, n.Language, 0))
            .ToList();

        var events = new List<PersonEventRecord>();
        foreach (var (data, info) in _eventsOf.GetValueOrDefault(person.Id) ?? [])
        {
            // Events that did not occur, and private ones, are left out.
            if (!data.Occurred || !Shown(data.Id, data.Private)) continue;
            RecordPerson? partner = null;
            // A couple event is dropped entirely when the couple is private or either partner is
            // protected. Otherwise the other partner is noted with empty name parts, for the
            // writer to look up by id.
            if (info.CoupleId is { } couple)
            {
                var union = _data.Couples[couple];
                if (!Shown(union.Id, union.Private)) continue;
                if (union.Partner1 is { } p1 && IsProtected(p1)) continue;
                if (union.Partner2 is { } p2 && IsProtected(p2)) continue;
                var spouse = union.Partner1 == person.Id ? union.Partner2 : union.Partner1;
                if (spouse is { } id) partner = new RecordPerson(id, new NameParts(null, null, null, null, null, null));
            }
            // An event type that is not found keeps its code as its name and sorts last, at
            // int.MaxValue.
            var type = _data.EventTypes.GetValueOrDefault(data.Type);
            var place = data.PlaceId is { } pl ? _data.Places.GetValueOrDefault(pl) : null;
            var shown = PlaceDisplay.Show(place, data.PlaceId, data.PlaceRecorded, data.DateMin, data.DateMax,
                null, null);
            events.Add(new PersonEventRecord(
                data.Id, data.Type,
                BuiltInNames.EventType(data.Type, type?.Name ?? data.Type),
                type?.SortOrder ?? int.MaxValue,
                type?.IsAttribute ?? false, data.Occurred, data.Value, data.Descriptor, data.Description,
                data.DateValue, data.DatePhrase, data.DateSort,
                PlaceDisplay.Style.Linked(shown.Linked, data.PlaceRecorded), data.PlaceRecorded, data.PlaceDetail,
                info.Role,
                BuiltInNames.Role(info.Role, _data.RoleNames.GetValueOrDefault(info.Role) ?? info.Role),
                info.RolePhrase, info.Age, info.IsPreferred, info.CoupleId, partner, [], data.Cause, data.Confidence,
                0, place?.Latitude, place?.Longitude,
                null, null, null, null,
                null,
                null,
                null));
        }

        var private_ = person.Private;
        // A private person gets the visibility "private", and everyone else "default".
        var record = new PersonRecord(person.Id, person.Sex, person.Living, private_ ? "private" : "default",
            person.Locked,
            names, PersonEventRecord.InLifeOrder(events), [], [], [], [])
        {
            LivingRule = _data.LivingRule
        };
        return record;
    }

    private bool Shown(Guid id, bool isPrivate)
    {
        // Items are withheld only while ProtectLiving is on; with it off, private items are shown.
        if (isPrivate && _options.ProtectLiving)
        {
            _privateLeftOut.Add(id);
            return false;
        }
        return true;
    }

    /// <summary>Everyone the privacy rule covers.</summary>
    private bool IsProtected(Guid person) => _protected.Contains(person);

    private static NameParts PartsOf(GedcomExportData.Name n)
    {
        // When neither a given name nor a surname is stored, the full text is parsed with its
        // slashes removed. For example, "John /Smith/" is read as "John Smith".
        var parts = new NameParts(n.Prefix, n.Given, n.Nickname, n.SurnamePrefix, n.Surname, n.Suffix);
        if (parts.Given is null && parts.Surname is null && n.Text is not null)
            return NameParts.ParseDisplayName(n.Text.Replace("/", "", StringComparison.Ordinal));
        return parts;
    }

    private NameParts ShownName(Guid id)
    {
        // Without a record or a preferred name, empty name parts are returned.
        return _records is { } r && r.TryGetValue(id, out var record) && record.PreferredName is { } name
            ? name.Parts
            : new NameParts(null, null, null, null, null, null);
    }

    private string DisplayName(Guid id)
    {
        // Living people get the living-name form. People protected for another reason get the
        // private-person text, and everyone else gets their formatted shown name.
        if (!_living.Contains(id)) return _protected.Contains(id) ? Texts.Website.PrivatePerson : _words.Name(ShownName(id));
        return LivingName(id);
    }

    private string LivingName(Guid id)
    {
        // The first non-private stored name is the starting point. When nothing can be shown, the
        // generic living-person text is used.
        var known = (_data.Names.GetValueOrDefault(id) ?? []).FirstOrDefault(n => !n.Private);
        var name = LivingNames.Shown(_options.LivingNames, known is null ? null : PartsOf(known));
        if (name is null) return Texts.Website.LivingPerson;
        // In the surname form, the name is wrapped in the living-surname text.
        return _options.LivingNames == LivingNameForm.Surname
            ? Texts.Privacy.LivingSurname(_words.Name(name))
            : _words.Name(name);
    }

    private TreePersonInfo ShownInfo(Guid id)
    {
        // People without a shown record get the unknown info.
        if (!_records.TryGetValue(id, out var record)) return TreePersonInfo.Unknown;
        var birth = record.Birth;
        var death = record.Death;
        return new TreePersonInfo(ShownName(id),
            birth?.Item1.DateSort,
            birth is null ? null : new TreeDate(birth.Value.Item1.DateValue, birth.Value.Item1.DatePhrase, birth.Value.Item2),
            death is null ? null : new TreeDate(death.Value.Item1.DateValue, death.Value.Item1.DatePhrase, death.Value.Item2),
            record.IsDeceased, null, null, death?.Item1.DateSort);
    }

    private static void Add<TKey, T>(Dictionary<TKey, List<T>> map, TKey key, T value) where TKey : notnull
    {
        // Creates the list on the first value for a key.
        if (!map.TryGetValue(key, out var list)) map[key] = list = [];
        list.Add(value);
    }

    /// <summary>Notes written for the researcher, not the reader of the site.</summary>
    private static readonly HashSet<string> ResearchNotes = new(StringComparer.Ordinal) { "research", "analysis" };

    /// <summary>The kinds of file the browser plays by itself.</summary>
    private static readonly HashSet<string> Playable = new(StringComparer.OrdinalIgnoreCase)
    {
        "audio/mpeg", "audio/mp4", "audio/ogg", "audio/wav",
        "video/mp4", "video/webm",
    };
}
