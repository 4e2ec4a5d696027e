using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Solnolio.Core.Dates;
using Solnolio.Core.Gedcom;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Core.Text;
using Solnolio.Data.Changes;
using Solnolio.Data.Records;

namespace Solnolio.Data.Gedcom;

/// <summary>
/// Turns one GEDCOM document into records. All of it, in one operation, recorded as one history entry:
/// there is no importing of records by category, because a tree is not a sum of independent things.
/// A person's parent is the same fact as that parent's child, a family's events carry its citations, a citation
/// cites a source, and a repository without its deposits is a name on an envelope. Undoing the import gives
/// back all of it or none of it.
/// </summary>
public sealed partial class GedcomImporter
{
    /// <summary>The GEDCOM tags of the events and facts a person can have.</summary>
    private static readonly HashSet<string> PersonEventTags = new(StringComparer.Ordinal)
    {
        "BIRT", "CHR", "BAPM", "CHRA", "BLES", "CONF", "BARM", "BASM", "FCOM", "ADOP", "GRAD",
        "ORDN", "RETI", "IMMI", "EMIG", "NATU", "CENS", "DEAT", "BURI", "CREM", "WILL", "PROB",
        "EVEN", "_MILT", "EDUC", "OCCU", "RESI", "CAST", "DSCR", "IDNO", "NATI", "NCHI", "NMR",
        "PROP", "RELI", "SSN", "TITL", "FACT", "ENGA", "MARB", "MARC", "MARL", "MARR", "MARS",
        "DIVF", "DIV", "ANUL",
    };

    /// <summary>The events that may belong to a couple rather than to one of its principals.</summary>
    private static readonly HashSet<string> FamilyEventTags = new(StringComparer.Ordinal)
    {
        "ENGA", "MARB", "MARC", "MARL", "MARR", "MARS", "DIVF", "DIV", "ANUL", "EVEN", "CENS",
        "RESI", "NCHI", "FACT",
    };

    /// <summary>The medium codes GEDCOM defines for a MEDI value.</summary>
    private static readonly HashSet<string> Media = new(StringComparer.Ordinal)
    {
        "AUDIO", "BOOK", "CARD", "ELECTRONIC", "FICHE", "FILM", "MAGAZINE", "MANUSCRIPT", "MAP",
        "NEWSPAPER", "PHOTO", "TOMBSTONE", "VIDEO", "OTHER",
    };

    private readonly GedcomDocument _doc;
    private readonly ChangeBuilder _b;
    private readonly string _sourceSystem;
    private readonly bool _fromSolnolio;
    private readonly CancellationToken _cancellation;
    private readonly IProgress<double> _progress;

    private readonly GedcomMediaFiles _files;
    private readonly Gazetteer _gazetteer;
    private readonly PlaceParser _placeParser;
    private readonly string? _defaultCountry;
    private int _mediaFiles;

    private int _names, _parentLinks, _events, _citationLinks, _webLinks, _siblingGroups, _inlineNotes;
    private int _htmlNotes, _htmlCitations;
    private int _lenient, _textDates;
    private readonly DateInputParser _lenientDates = new();
    private int _recordsDone;
    private readonly int _recordsTotal;

    private readonly Dictionary<string, Guid> _persons = new(StringComparer.Ordinal);
    private readonly Dictionary<Guid, GedcomNode> _personRecords = new();
    private readonly HashSet<(Guid Parent, Guid Child)> _parentChildPairs = new();
    private readonly Dictionary<string, Guid> _couples = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _sources = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _repositories = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _notes = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _media = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _tags = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _submitters = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _tasks = new(StringComparer.Ordinal);
    private readonly HashSet<Guid> _usedIds = new();
    private readonly HashSet<GedcomNode> _consumed = new();
    private readonly List<(Guid Citation, string Xref)> _informants = new();
    private readonly Dictionary<string, (double? Width, double? Height)> _mediaSize = new(StringComparer.Ordinal);

    private readonly Dictionary<string, Guid> _places = new(StringComparer.Ordinal);
    private readonly HashSet<string> _placesLinked = new(StringComparer.Ordinal);
    private readonly HashSet<string> _placesToReview = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Guid> _citations = new(StringComparer.Ordinal);
    private readonly Dictionary<string, int> _extras = new(StringComparer.Ordinal);
    private readonly List<string> _warnings = new();

    private readonly HashSet<(Guid Citation, string EntityType, Guid EntityId, string? Field)> _citationRefs = new();
    private readonly HashSet<(Guid Note, string EntityType, Guid EntityId)> _noteRefs = new();
    private readonly HashSet<(Guid Media, string EntityType, Guid EntityId)> _mediaRefs = new();

    private GedcomImporter(GedcomDocument doc, ChangeBuilder builder, IProgress<double>? progress,
        CancellationToken cancellation, Gazetteer? places, GedcomMediaFiles? files)
    {
        _doc = doc;
        _b = builder;
        _files = files ?? GedcomMediaFiles.None;
        if (places is not null)
        {
            _gazetteer = places;
            _placeParser = new PlaceParser(places);
            // A default country is worked out only when a gazetteer is given.
            _defaultCountry = MainCountry(doc, places);
        }
        _sourceSystem = doc.SourceSystem;
        // A file from Solnolio is never checked for HTML by appearance.
        _fromSolnolio = doc.Header.Child("SOUR")?.Value == "SOLNOLIO";
        _progress = progress!;
        _cancellation = cancellation;
        // Problems the document reader found are reported with the import's own warnings.
        _warnings.AddRange(doc.Warnings);
        // Every record and every person is counted before the first one is imported, so the
        // figure means the same thing for the whole operation instead of rising while it runs.
        _recordsTotal = Math.Max(1, doc.Records.Count + doc.RecordsOf("INDI").Count());
    }

    /// <summary>Imports a document as one baseline history entry, described by <paramref name="description"/>.</summary>
    public static GedcomImportReport Import(GedcomDocument doc, ChangeWriter writer, Phrase description,
        IProgress<double>? progress = null, CancellationToken cancellation = default, Gazetteer? places = null,
        GedcomMediaFiles? files = null)
    {
        GedcomImportReport? report = null;
        // The report is set inside the callback, so it exists only once ExecuteBaseline has run
        // it.
        writer.ExecuteBaseline(description, b => report = Apply(doc, b, progress, cancellation, places, files));
        return report!;
    }

    /// <summary>Applies a document to <paramref name="builder"/>, which opened, logged and will commit the entry.</summary>
    public static GedcomImportReport Apply(GedcomDocument doc, ChangeBuilder builder, IProgress<double>? progress = null,
        CancellationToken cancellation = default, Gazetteer? places = null, GedcomMediaFiles? files = null)
    {
        // The clock starts before the constructor, so the country scan counts toward the duration.
        var watch = Stopwatch.StartNew();
        var importer = new GedcomImporter(doc, builder, progress, cancellation, places, files);
        importer.Run();
        return importer.Report(watch.Elapsed);
    }

    private void Run()
    {
        // Set at the start, and only when the tree has no default country yet.
        if (_defaultCountry is not null and var main && _b.Get("db_info", "default_country")?["value"] is null)
        {
            TreeInfoEditor.SetInfo(_b, "default_country", main);
        }

        // Before anything that points at them, so every pointer in the file resolves.
        foreach (var submitter in _doc.RecordsOf("SUBM"))
        {
            Submitter(submitter);
            Done();
        }

        // This runs after submitters, because HEAD.SUBM is resolved through _submitters.
        Header();

        // Repositories come before sources, whose REPO lines make source_repository rows.
        foreach (var repository in _doc.RecordsOf("REPO"))
        {
            Repository(repository);
            Done();
        }

        // Shared notes come before every record whose Notes resolve them through _notes.
        foreach (var note in _doc.Records.Where(r => r.Tag is "NOTE" or "SNOTE"))
        {
            SharedNote(note);
            Done();
        }

        // Sources come before media, persons and families, whose citations point at them.
        foreach (var source in _doc.RecordsOf("SOUR"))
        {
            Source(source);
            Done();
        }

        // Media comes before any OBJE pointer. The sizes recorded here turn pixel crops into
        // shares.
        foreach (var media in _doc.RecordsOf("OBJE"))
        {
            MediaRecord(media);
            Done();
        }

        // Tags and tasks come before the persons, families and events that point at them.
        foreach (var tag in _doc.RecordsOf("_MTTAG"))
        {
            Tag(tag);
            Done();
        }

        foreach (var task in _doc.RecordsOf("_TASK"))
        {
            ResearchTask(task);
            Done();
        }

        // Everyone exists before any relationship that points at them.
        foreach (var person in _doc.RecordsOf("INDI"))
        {
            PersonRecord(person);
            Done();
        }

        // Families need every person and each person's record from the first person pass.
        foreach (var family in _doc.RecordsOf("FAM"))
        {
            Family(family);
            Done();
        }

        // This second pass adds events, associations and links once every person and couple
        // exists.
        foreach (var person in _doc.RecordsOf("INDI"))
        {
            PersonDetails(person);
            Done();
        }

        foreach (var collection in _doc.RecordsOf("_COLL"))
        {
            Collection(collection);
            Done();
        }

        foreach (var history in _doc.RecordsOf("_HIST"))
        {
            OwnHistory(history);
            Done();
        }

        foreach (var search in _doc.RecordsOf("_SRCH"))
        {
            OnlineSearch(search);
            Done();
        }

        // Repositories, sources and media are imported before the tag and task passes, so their
        // _MTTAG and _TASK pointers can only resolve here, after every tag and task exists.
        foreach (var repository in _doc.RecordsOf("REPO"))
        {
            RecordLinks("repository", _repositories, repository);
        }

        foreach (var source in _doc.RecordsOf("SOUR"))
        {
            RecordLinks("source", _sources, source);
        }

        foreach (var media in _doc.RecordsOf("OBJE"))
        {
            RecordLinks("media", _media, media);
        }

        // An informant can be named on a citation made before any person exists, for instance on a
        // shared note or a source. Such citations are collected and tied to their person only now.
        foreach (var (citation, xref) in _informants)
        {
            if (_persons.TryGetValue(xref, out var person))
            {
                _b.Update("citation", citation, "informant_person_id", person);
            }
        }

        // Top-level records of any other tag are neither imported nor kept as text. They are only
        // counted by tag.
        foreach (var node in _doc.Records.Where(r => r.Tag is not ("SUBM" or "REPO" or "NOTE" or "SOUR" or "OBJE"
            or "INDI" or "SNOTE" or "_TASK" or "_COLL" or "_HIST" or "_SRCH" or "FAM" or "_MTTAG")))
        {
            Count(node.Tag);
        }
    }

    private void Header()
    {
        var header = _doc.Header;
        var submitter = header.Child("SUBM")?.Pointer;
        if (submitter != null && _submitters.TryGetValue(submitter, out var id))
        {
            // The submitter is stored as the text of its id in "D" form.
            TreeInfoEditor.SetInfo(_b, "submitter_id", id.ToString("D"));
        }

        // The language the file names, kept as the tree's language when it reads as one.
        var language = header.ValueOf("LANG");
        if (language != null)
        {
            var name = Language(language);
            if (name != null)
            {
                TreeInfoEditor.SetInfo(_b, "language", name);
            }
        }

        // A file's copyright statement is kept as the tree's; a statement about the program that wrote
        // the file is only counted.
        var copyright = header.ValueOf("COPR");
        if (copyright != null)
        {
            if (IsProgramsCopyright(header, copyright))
            {
                Count("HEAD.COPR");
            }
            else
            {
                TreeInfoEditor.SetInfo(_b, "copyright", copyright.Trim());
            }
        }

        foreach (var other in header.Children.Where(c => c.Tag is not ("GEDC" or "CHAR" or "PLAC" or "SOUR"
            or "DEST" or "DATE" or "FILE" or "SUBM" or "SUBN" or "LANG" or "COPR" or "SCHMA")))
        {
            Count(other.Path);
        }
    }

    /// <summary>Whether a file's copyright statement names the program that wrote it, by its id, name or maker.</summary>
    private static bool IsProgramsCopyright(GedcomNode header, string copyright)
    {
        var source = header.Child("SOUR");
        return new[] { source?.Value, source?.ValueOf("NAME"), source?.Child("CORP")?.Value }
            .Any(name =>
            {
                // Names shorter than three characters are ignored so that short ids do not match
                // inside unrelated text.
                var part = name?.Trim();
                return part is { Length: >= 3 } && copyright.Contains(part, StringComparison.OrdinalIgnoreCase);
            });
    }

    /// <summary>
    /// The language a file names: the tree's code for a language known by its English name, otherwise the
    /// name itself when it reads like one, or null when it does not.
    /// </summary>
    private static string? Language(string value)
    {
        var name = value.Trim();
        var code = TreeLanguages.FromEnglishName(name);
        if (code != null)
        {
            return code;
        }
        // Otherwise only a short code-like text is kept. For example, "en-GB" is kept, while "Old
        // Norse" is kept only when it is known as an English name, because of the space.
        return name.Length is >= 2 and <= 35
            && name.All(c => char.IsAsciiLetterOrDigit(c) || c == '-') && char.IsAsciiLetter(name[0])
            ? name
            : null;
    }

    private void Submitter(GedcomNode r)
    {
        var id = _b.Insert("submitter", WithId(r, new Dictionary<string, object?>
        {
            ["name"] = r.ValueOf("NAME") ?? Texts.Gedcom.UnknownSubmitter,
            ["address"] = r.ValueOf("ADDR"), ["phone"] = r.ValueOf("PHON"), ["email"] = r.ValueOf("EMAIL"),
            ["language"] = r.ValueOf("LANG"),
        }));
        if (r.Xref is not null) _submitters[r.Xref] = id;
        Notes("submitter", id, r);
        Links("submitter", id, r);
        KeepRest("submitter", id, r, "NAME", "ADDR", "PHON", "EMAIL", "LANG", "NOTE", "WWW");
    }

    private void Repository(GedcomNode r)
    {
        var id = _b.Insert("repository", WithId(r, new Dictionary<string, object?>
        {
            ["name"] = r.ValueOf("NAME") ?? Texts.Gedcom.UnnamedRepository,
            ["repository_type"] = r.ValueOf("_RTYPE"), ["address"] = r.ValueOf("ADDR"), ["phone"] = r.ValueOf("PHON"),
            ["email"] = r.ValueOf("EMAIL"), ["description"] = r.ValueOf("_DESC"),
        }));
        if (r.Xref is not null) _repositories[r.Xref] = id;
        Notes("repository", id, r);
        Links("repository", id, r);
        KeepRest("repository", id, r, "NAME", "ADDR", "PHON", "EMAIL", "NOTE", "WWW",
            "_RTYPE", "_DESC", "_MTTAG", "_TASK");
    }

    private void SharedNote(GedcomNode r)
    {
        var id = _b.Insert("note", WithId(r, NoteFields(r)));
        if (r.Xref is not null) _notes[r.Xref] = id;
        Citations("note", id, r);
        KeepRest("note", id, r, "_NTYPE", "LANG", "_LANG", "SOUR");
    }

    private Dictionary<string, object?> NoteFields(GedcomNode note) => new()
    {
        ["text"] = NoteText(note),
        ["note_type"] = OneOf(note.ValueOf("_NTYPE"), "biography", "research", "analysis", "transcript", "story") ?? "general",
        ["language"] = note.ValueOf("LANG") ?? note.ValueOf("_LANG"),
    };

    private void Source(GedcomNode r)
    {
        var id = _b.Insert("source", WithId(r, new Dictionary<string, object?>
        {
            ["title"] = r.ValueOf("TITL") ?? r.ValueOf("ABBR") ?? Texts.Gedcom.UntitledSource,
            ["abbreviation"] = r.ValueOf("ABBR"), ["author"] = r.ValueOf("AUTH"),
            ["publisher"] = r.ValueOf("_PUBLISHER"), ["publication"] = r.ValueOf("PUBL"),
            ["source_type"] = r.ValueOf("_STYPE"),
            ["classification"] = OneOf(r.ValueOf("_CLASS"), "original", "derivative", "authored"),
            ["agency"] = r.Child("DATA")?.ValueOf("AGNC"),
        }));
        if (r.Xref is not null) _sources[r.Xref] = id;

        // order grows only for resolved repositories, so sort_order has no gaps.
        var order = 0;
        foreach (var repositoryCitation in r.All("REPO"))
        {
            var xref = repositoryCitation.Pointer;
            if (xref != null && _repositories.TryGetValue(xref, out var repository))
            {
                var (medium, mediumPhrase) = Medium(repositoryCitation.Child("CALN")?.Child("MEDI"));
                _b.Insert("source_repository", new Dictionary<string, object?>
                {
                    ["source_id"] = id, ["repository_id"] = repository,
                    ["call_number"] = repositoryCitation.ValueOf("CALN"), ["medium"] = medium, ["medium_phrase"] = mediumPhrase,
                    ["sort_order"] = order++,
                });
            }
            else
            {
                Warn(repositoryCitation, Texts.Gedcom.MissingRepository);
            }
        }

        // A source's own text is kept as a transcript note of the source.
        var text = r.Child("TEXT");
        if (text is not null)
        {
            AddNote("source", id, NoteText(text), "transcript");
        }

        var data = r.Child("DATA");
        if (data is not null)
        {
            SourceData(id, data);
        }

        Notes("source", id, r);
        Links("source", id, r);
        MediaLinks("source", id, r);
        KeepRest("source", id, r, "TITL", "ABBR", "AUTH", "PUBL", "REPO", "TEXT", "NOTE", "WWW", "OBJE", "DATA",
            "_PUBLISHER", "_STYPE", "_CLASS", "_MTTAG", "_TASK");
    }

    /// <summary>A source record's own data: which events it was made about, as rows of its own.</summary>
    private void SourceData(Guid sourceId, GedcomNode data)
    {
        long order = 0;
        foreach (var eventRecorded in data.All("EVEN"))
        {
            var id = _b.Insert("source_event", new Dictionary<string, object?>
            {
                ["source_id"] = sourceId, ["event_types"] = SourceEventTypes.Format(SourceEventTypes.Parse(eventRecorded.Value)),
                ["place_recorded"] = eventRecorded.ValueOf("PLAC"),
                ["sort_order"] = order++,
            });
            SetDate("source_event", id, eventRecorded.ValueOf("DATE"), eventRecorded.Child("DATE")?.ValueOf("PHRASE"));
            // The leftovers of each EVEN line are stored with the source itself.
            KeepRest("source", sourceId, eventRecorded, "DATE", "PLAC");
        }

        Notes("source", sourceId, data);
        KeepRest("source", sourceId, data, "EVEN", "AGNC", "NOTE");
    }

    /// <summary>The MEDI value a record names, kept as OTHER with its text as the phrase where the list does not have it.</summary>
    private static (string? Medium, string? Phrase) Medium(GedcomNode? medi)
    {
        if (medi is null || string.IsNullOrWhiteSpace(medi.Value))
        {
            return (null, null);
        }
        var value = medi.Value.Trim().ToUpperInvariant();
        // A value outside the list keeps its text as the phrase. For example, "Microfilm" with no
        // PHRASE gives OTHER and "Microfilm".
        return Media.Contains(value) ? (value, medi.ValueOf("PHRASE")) : ("OTHER", medi.ValueOf("PHRASE") ?? medi.Value.Trim());
    }

    private void MediaRecord(GedcomNode r)
    {
        var file = r.Child("FILE");
        var format = file?.Child("FORM");
        // The date and place of a recording may be written as DATE and PLAC or as _DATE and _PLAC;
        // a record has one or the other.
        var date = r.Child("DATE") ?? r.Child("_DATE");
        var place = r.Child("PLAC") ?? r.Child("_PLAC");

        var id = _b.Insert("media", WithId(r, new Dictionary<string, object?>
        {
            // From the file's TYPE or MEDI, its format and its extension.
            ["media_type"] = MediaType(format?.ValueOf("TYPE") ?? format?.ValueOf("MEDI"), format?.Value, file?.Value),
            ["title"] = file?.ValueOf("TITL") ?? r.ValueOf("TITL"),
            ["description"] = r.ValueOf("_DSCR"), ["place_id"] = Place(place, date?.Value),
            ["privacy"] = Restriction(r).Privacy, ["locked"] = Restriction(r).Locked,
        }));
        SetDate("media", id, date?.Value, date?.ValueOf("PHRASE"));
        var handled = Files(id, r);
        if (r.Xref is not null)
        {
            _media[r.Xref] = id;
            // The image's size, from the file's own numbers or the stored file, used to turn a crop
            // given in pixels into shares of the image.
            var found = file is null ? null : _files.Find(file.Value);
            // The size comes from FORM's _WDTH and _HGHT first, then from the stored file. A
            // record without an xref records none, since nothing can point at it.
            _mediaSize[r.Xref] = (Number(format?.ValueOf("_WDTH")) ?? found?.Width, Number(format?.ValueOf("_HGHT")) ?? found?.Height);
        }
        Notes("media", id, r);
        Citations("media", id, r);
        Links("media", id, r);
        KeepRest("media", id, r, handled, "TITL", "NOTE", "_DSCR", "PLAC", "DATE",
            "_PLAC", "_DATE", "SOUR", "WWW", "RESN", "_MTTAG", "_TASK");
    }

    /// <summary>
    /// Each FILE line becomes a web link or a stored file row of the media, in the file's order; returns the
    /// lines that need not be kept as extras.
    /// </summary>
    private List<GedcomNode> Files(Guid mediaId, GedcomNode r)
    {
        var handled = new List<GedcomNode>();
        var order = 0;
        foreach (var fileRecorded in r.All("FILE"))
        {
            if (IsWebAddress(fileRecorded.Value))
            {
                // A web FILE becomes an image link and writes no media_file row.
                WebLink("media", mediaId, fileRecorded.Value, "image", fileRecorded.ValueOf("TITL"));
                handled.Add(fileRecorded);
                continue;
            }

            // A FILE line whose file was not found is kept as its text with the rest.
            if (_files.Find(fileRecorded.Value) is not { } found)
            {
                continue;
            }

            var format = fileRecorded.Child("FORM");
            // order counts only stored files, so the first stored file has order 0 even after a
            // web FILE.
            _b.Insert("media_file", new Dictionary<string, object?>
            {
                ["media_id"] = mediaId, ["content_hash"] = found.ContentHash, ["original_filename"] = found.FileName,
                ["mime_type"] = found.MimeType ?? (format?.Value is { } form && form.Contains('/', StringComparison.Ordinal) ? form : null),
                // The first file's title is the media's own.
                ["title"] = order == 0 ? null : fileRecorded.ValueOf("TITL"),
                // The stored file's own size and orientation.
                ["width_px"] = found.Width is > 0 ? found.Width : null, ["height_px"] = found.Height is > 0 ? found.Height : null,
                ["size_bytes"] = found.Size,
                ["orientation"] = (long)(found.Orientation is 90 or 180 or 270 ? found.Orientation : 0),
                ["exif_data"] = found.ExifJson,
                ["sort_order"] = (long)order++,
            });
            _mediaFiles++;
            // Only when there was nothing here but the title and the format the file's own bytes answer for:
            // anything else on the file line is kept with the rest.
            if (fileRecorded.Children.All(c => c.Tag == "TITL"
                || c.Tag == "FORM" && c.Children.All(f => f.Tag is "_WDTH" or "_HGHT")))
            {
                handled.Add(fileRecorded);
            }
        }
        return handled;
    }

    private void ResearchTask(GedcomNode r)
    {
        var status = r.ValueOf("_STAT")?.ToLowerInvariant();
        var priority = r.ValueOf("_PRIO")?.ToLowerInvariant();
        var id = _b.Insert("research_task", new Dictionary<string, object?>
        {
            ["title"] = r.ValueOf("TITL") ?? Texts.Gedcom.UntitledResearchTask, ["description"] = r.ValueOf("_DESC"),
            ["status"] = status is "todo" or "in_progress" or "waiting" or "done" or "cancelled" ? status : "todo",
            ["priority"] = priority is "low" or "medium" or "high" ? priority : "medium",
            ["resolution"] = r.ValueOf("_RESOLUTION"),
        });
        if (r.Xref is not null) _tasks[r.Xref] = id;
        Notes("research_task", id, r);
        KeepRest("research_task", null, r, "TITL", "_DESC", "_STAT", "_PRIO", "_RESOLUTION", "NOTE");
    }

    private void Tag(GedcomNode r)
    {
        var name = TagRules.Clean(r.ValueOf("NAME")) ?? Texts.Gedcom.UnnamedTag;
        var color = r.ValueOf("_COLOR")?.Trim();
        // Tag names are unique among live tags, ignoring case, so a name the tree already has is
        // that tag, with its own colour.
        var id = _b.FindLiveWhereNull("tag", "deleted_at")
            .Where(row => TagRules.Same((string)row["name"]!, name))
            .Select(row => (Guid?)Solnolio.Core.Ids.FromBytes((byte[])row["id"]!))
            .FirstOrDefault()
            ?? _b.Insert("tag", new Dictionary<string, object?>
            {
                ["name"] = name, ["color"] = TagRules.IsColor(color) ? color : null,
            });
        if (r.Xref is not null) _tags[r.Xref] = id;
        KeepRest("tag", null, r, "NAME", "_COLOR");
    }

    private void OwnHistory(GedcomNode r)
    {
        var date = r.Child("DATE");
        var place = r.Child("PLAC");
        var region = r.ValueOf("_REGION")?.ToLowerInvariant();
        // A region is stored only when there is no PLAC. Then an unknown or missing region becomes
        // "world".
        var id = _b.Insert("historical_event", new Dictionary<string, object?>
        {
            ["title"] = r.ValueOf("TITL") ?? Texts.Gedcom.UntitledHistoricalEvent, ["description"] = r.ValueOf("_DESC"),
            ["place_recorded"] = string.IsNullOrWhiteSpace(place?.Value) ? null : place.Value.Trim(),
            ["place_id"] = Place(place, date?.Value),
            ["region"] = place is not null ? null : HistoricalRegions.All.Contains(region ?? "") ? region : "world",
        });
        SetDate("historical_event", id, date?.Value, date?.ValueOf("PHRASE"));
        KeepRest("historical_event", null, r, "TITL", "DATE", "PLAC", "_REGION", "_DESC");
    }

    private void OnlineSearch(GedcomNode r)
    {
        var shipped = r.Child("_SHIPPED");
        // NumberStyles.None accepts digits only, so the margin is 0 to 10. A sign, a space or a
        // value over 10 gives 2.
        var margin = int.TryParse(r.ValueOf("_MARGIN"), NumberStyles.None, CultureInfo.InvariantCulture, out var m) && m <= 10 ? m : 2;
        var encoding = r.ValueOf("_ENC")?.ToLowerInvariant();
        _b.Insert("online_search", new Dictionary<string, object?>
        {
            ["name"] = r.ValueOf("NAME") ?? Texts.Gedcom.UntitledOnlineSearch, ["template"] = r.ValueOf("_TMPL") ?? "",
            ["year_margin"] = (long)margin,
            ["encoding"] = OnlineSearchEncodings.All.Contains(encoding ?? "") ? encoding : "utf-8",
            ["hidden"] = r.ValueOf("_HIDDEN") == "Y" ? 1L : 0L,
            ["shipped_id"] = string.IsNullOrWhiteSpace(shipped?.Value) ? null : shipped.Value.Trim(),
            ["shipped_template"] = shipped?.ValueOf("_TMPL"),
        });
        KeepRest("online_search", null, r, "NAME", "_TMPL", "_MARGIN", "_ENC", "_SHIPPED", "_HIDDEN");
    }

    private void Collection(GedcomNode r)
    {
        var type = r.ValueOf("TYPE")?.ToLowerInvariant() == "media" ? "media" : "source";
        // _ITEM pointers are resolved among media or among sources only, according to the type.
        var items = type == "media" ? _media : _sources;
        var name = r.ValueOf("NAME") ?? Texts.Gedcom.UnnamedCollection;
        // A name already taken by a collection of the same type becomes 'X (2)', 'X (3)' and so on.
        var taken = 2;
        // An existing name gets the next free number. For example, with "Census" taken, the name
        // becomes "Census (2)", and then "Census (3)" if that is taken too.
        while (_b.FindLive("collection", ("collection_type", type), ("name", name)).Count > 0)
        {
            name = $"{r.ValueOf("NAME") ?? Texts.Gedcom.UnnamedCollection} ({taken})";
            taken++;
        }

        var id = _b.Insert("collection", new Dictionary<string, object?>
        {
            ["collection_type"] = type, ["name"] = name, ["description"] = r.ValueOf("_DESC"),
        });
        var order = 0;
        foreach (var item in r.All("_ITEM"))
        {
            var xref = item.Pointer;
            if (xref != null && items.TryGetValue(xref, out var entity))
            {
                _b.Insert("collection_item", new Dictionary<string, object?>
                {
                    ["collection_id"] = id, ["entity_type"] = type, ["entity_id"] = entity, ["sort_order"] = order++,
                });
            }
            else
            {
                Warn(item, Texts.Gedcom.MissingRecord);
            }
        }
        KeepRest("collection", null, r, "NAME", "TYPE", "_DESC", "_ITEM");
    }

    /// <summary>
    /// Ties an entity to the research tasks and the tags its own record points at.
    /// </summary>
    private void TagsAndTasks(string entityType, Guid id, GedcomNode owner)
    {
        foreach (var tagLine in owner.All("_MTTAG"))
        {
            var xref = tagLine.Pointer;
            if (xref != null && _tags.TryGetValue(xref, out var tag))
            {
                // Reimporting the same file, or an owner pointing at the same tag twice, is the same tagging.
                if (_b.FindLive("tag_ref", ("tag_id", tag), ("entity_type", entityType), ("entity_id", id)).Count == 0)
                {
                    _b.Insert("tag_ref", new Dictionary<string, object?> { ["tag_id"] = tag, ["entity_type"] = entityType, ["entity_id"] = id });
                }
            }
            else
            {
                Warn(tagLine, Texts.Gedcom.MissingTag);
            }
        }

        foreach (var taskLine in owner.All("_TASK"))
        {
            var xref = taskLine.Pointer;
            if (xref != null && _tasks.TryGetValue(xref, out var task))
            {
                // The same as tags above: each link is recorded once whatever is done twice.
                if (_b.FindLive("research_task_ref", ("task_id", task), ("entity_type", entityType), ("entity_id", id)).Count == 0)
                {
                    _b.Insert("research_task_ref", new Dictionary<string, object?> { ["task_id"] = task, ["entity_type"] = entityType, ["entity_id"] = id });
                }
            }
            else
            {
                Warn(taskLine, Texts.Gedcom.MissingTask);
            }
        }
    }

    private void RecordLinks(string entityType, Dictionary<string, Guid> ids, GedcomNode r)
    {
        // A record without an xref, or one that was not imported, gets no tags or tasks.
        if (r.Xref is not null && ids.TryGetValue(r.Xref, out var id))
        {
            TagsAndTasks(entityType, id, r);
        }
    }

    private void PersonRecord(GedcomNode r)
    {
        var (privacy, locked) = Restriction(r);
        var id = _b.Insert("person", WithId(r, new Dictionary<string, object?>
        {
            ["sex"] = r.ValueOf("SEX")?.ToUpperInvariant() switch { "M" => "M", "F" => "F", "X" => "X", _ => "U" },
            ["privacy"] = privacy, ["locked"] = locked,
            ["living"] = r.ValueOf("_LIVING")?.ToUpperInvariant() switch { "Y" => 1L, "N" => 0L, _ => null },
        }));
        // _personRecords is keyed by id so that FamsOrder and FindFamc can read a person's FAMS
        // and FAMC lines later.
        if (r.Xref is not null) _persons[r.Xref] = id;
        _personRecords[id] = r;

        var order = 0;
        foreach (var name in r.All("NAME"))
        {
            PersonName(id, name, order++);
        }
    }

    private void PersonName(Guid person, GedcomNode n, int order)
    {
        var slash = SplitName(n.Value);
        var nameType = n.ValueOf("TYPE")?.ToUpperInvariant();
        var known = nameType is "AKA" or "BIRTH" or "IMMIGRANT" or "MAIDEN" or "MARRIED" or "PROFESSIONAL";
        var nameForm = n.ValueOf("_NFORM")?.ToLowerInvariant();
        // A name without TYPE is a birth name. An unknown TYPE becomes OTHER, with its PHRASE or
        // its own text as the phrase. For example, "Religious" gives OTHER and "Religious". A TYPE
        // of OTHER without a phrase gives no phrase. GIVN, SURN and NSFX take precedence over the
        // parts between the slashes.
        var id = _b.Insert("person_name", new Dictionary<string, object?>
        {
            ["person_id"] = person, ["name_type"] = nameType is null ? "BIRTH" : known ? nameType : "OTHER",
            ["name_type_phrase"] = nameType is not null && !known
                ? n.Child("TYPE")?.ValueOf("PHRASE") ?? (nameType == "OTHER" ? null : n.ValueOf("TYPE")) : null,
            ["name_form"] = nameForm is "recorded" or "variant" ? nameForm : "normalized",
            ["sort_order"] = order,
            ["name_prefix"] = n.ValueOf("NPFX"), ["given"] = n.ValueOf("GIVN") ?? slash.Given,
            ["nickname"] = n.ValueOf("NICK"), ["surname_prefix"] = n.ValueOf("SPFX"),
            ["surname"] = n.ValueOf("SURN") ?? slash.Surname, ["name_suffix"] = n.ValueOf("NSFX") ?? slash.Suffix,
            ["name_text"] = n.Value.Length > 0 ? n.Value : null, ["language"] = n.ValueOf("_LANG"),
        });
        var date = n.Child("_DATE");
        if (date is not null)
        {
            SetDate("person_name", id, date.Value, date.ValueOf("PHRASE"));
        }
        _names++;
        Citations("person_name", id, n);
        Notes("person_name", id, n);
        KeepRest("person_name", id, n, "TYPE", "NPFX", "GIVN", "NICK", "SPFX", "SURN", "NSFX", "SOUR", "NOTE", "_NFORM", "_LANG", "_DATE");
    }

    private void Family(GedcomNode r)
    {
        var husband = Person(r.Child("HUSB"));
        var wife = Person(r.Child("WIFE"));
        // Children whose pointer does not resolve are dropped, after Person warns about them.
        var children = r.All("CHIL").Select(c => (Line: c, Person: Person(c)))
            .Where(c => c.Person.HasValue).ToList();
        if (husband is null && wife is null)
        {
            // A family that names children without naming either parent: nothing can be related
            // to nothing, but who was drawn together in one family is kept as a sibling group.
            if (children.Count > 1)
            {
                string? kind = r.ValueOf("_SIBK")?.ToLowerInvariant();
                SiblingGroup(r, children.Select(c => c.Person!.Value).ToList(), kind is "full" or "half" ? kind : "unknown");
            }

            KeepRest("couple", null, r, "CHIL", "_SIBK");
            return;
        }

        Guid? coupleId = null;
        // When _PARENTS is Y there is no couple. Only the parent links are written, and the
        // family's events and links are kept as counted extras below.
        if (r.ValueOf("_PARENTS")?.ToUpperInvariant() != "Y")
        {
            var (privacy, locked) = Restriction(r);
            var coupleType = r.ValueOf("_CTYPE")?.ToLowerInvariant();
            var status = r.ValueOf("_CSTAT")?.ToLowerInvariant();
            coupleId = _b.Insert("couple", WithId(r, new Dictionary<string, object?>
            {
                ["partner1_id"] = husband, ["partner2_id"] = wife,
                ["couple_type"] = coupleType is "married" or "partners" or "unmarried" ? coupleType
                    : r.Child("MARR") is not null ? "married" : "unknown",
                ["partner1_order"] = FamsOrder(husband, r.Xref), ["partner2_order"] = FamsOrder(wife, r.Xref),
                ["status"] = status is "ongoing" or "separated" or "ended" ? status : null,
                ["privacy"] = privacy, ["locked"] = locked,
            }));
            if (r.Xref is not null) _couples[r.Xref] = coupleId.Value;
        }

        // Only resolved children are counted, so child_order has no gaps.
        var childOrder = 0;
        foreach (var (line, child) in children)
        {
            var childId = child!.Value;
            ParentLink(husband, childId, r, line, "_FREL", childOrder);
            ParentLink(wife, childId, r, line, "_MREL", childOrder);
            childOrder++;
        }

        if (coupleId is not { } id)
        {
            KeepRest("couple", null, r, "HUSB", "WIFE", "CHIL", "_PARENTS");
            return;
        }

        foreach (var evt in r.Children.Where(c => FamilyEventTags.Contains(c.Tag) || c.Tag == "NO"))
        {
            Event(evt, null, id);
        }

        Citations("couple", id, r);
        Notes("couple", id, r);
        MediaLinks("couple", id, r);
        Links("couple", id, r);
        Identifiers("couple", id, r);
        TagsAndTasks("couple", id, r);
        KeepRest("couple", id, r, new List<string> { "HUSB", "WIFE", "CHIL", "SOUR", "NOTE", "OBJE",
            "WWW", "REFN", "RIN", "_UID", "UID", "EXID", "RESN",
            "_CTYPE", "_CSTAT", "_MTTAG", "_TASK", "NO" }.Concat(FamilyEventTags).ToArray());
    }

    private void PersonDetails(GedcomNode r)
    {
        if (r.Xref is null || !_persons.TryGetValue(r.Xref, out var person)) return;

        foreach (var evt in r.Children.Where(c => PersonEventTags.Contains(c.Tag) || c.Tag == "NO"))
        {
            Event(evt, person, null);
        }

        var associations = new List<GedcomNode>();
        foreach (var asso in r.All("ASSO"))
        {
            var other = Person(asso);
            // An ASSO pointing at the person itself, or at nobody found, makes no association.
            // Such a line is also kept as an extra.
            if (other is null || other.Value == person) continue;
            var (role, phrase) = Role(asso);
            var id = _b.Insert("association", new Dictionary<string, object?>
            {
                ["person_id"] = person, ["associate_id"] = other.Value,
                ["role"] = role is "_PRIN" or "MULTIPLE" ? "OTHER" : role, ["role_phrase"] = phrase,
            });
            Citations("association", id, asso);
            Notes("association", id, asso);
            KeepRest("association", id, asso, "ROLE", "RELA", "SOUR", "NOTE");
            associations.Add(asso);
        }

        Citations("person", person, r);
        Notes("person", person, r);
        MediaLinks("person", person, r);
        Links("person", person, r);
        Identifiers("person", person, r);
        TagsAndTasks("person", person, r);

        // _WLNK is a person's website link, with its address in NOTE and its title in TITL.
        // Only a web address becomes a web link.
        var websites = new List<GedcomNode>();
        // A _WLNK whose NOTE is not an http or https address is kept as an extra.
        foreach (var link in r.All("_WLNK"))
        {
            var url = link.ValueOf("NOTE");
            if (url != null && IsWebAddress(url))
            {
                WebLink("person", person, url, "website", link.ValueOf("TITL"));
                websites.Add(link);
            }
        }

        // NAME lines are already kept by the person's person_name rows.
        KeepRest("person", person, r, websites.Concat(associations).ToList(), new List<string> { "NAME", "SEX", "RESN", "FAMC", "FAMS",
            "SOUR", "NOTE", "OBJE", "WWW", "REFN", "RIN", "_UID", "UID", "EXID", "AFN", "_MTTAG", "_TASK",
            "_LIVING", "NO" }.Concat(PersonEventTags).ToArray());
    }

    /// <summary>The ROLE phrase mapped onto the code list, with the exceptions GEDCOM defines.</summary>
    private static (string? Role, string? Phrase) Role(GedcomNode asso)
    {
        var roleLine = asso.Child("ROLE");
        var role = roleLine?.Value.Trim().ToUpperInvariant();
        string? phrase = roleLine?.ValueOf("PHRASE") ?? asso.ValueOf("RELA");
        switch (role)
        {
            case "CHIL" or "FATH" or "GODP" or "HUSB" or "MOTH" or "SPOU" or "WIFE" or "WITN":
            case "CLERGY" or "FRIEND" or "PARENT" or "MULTIPLE" or "NGHBR" or "OFFICIATOR":
                return (role, phrase);
            // An informant written as OTHER with the word as its phrase is read as the informant role.
            case "OTHER" when string.Equals(phrase, "Informant", StringComparison.OrdinalIgnoreCase):
                return ("_INFORMANT", null);
            case "OTHER":
                return ("OTHER", phrase);
            default:
                // An unknown role becomes OTHER, with its PHRASE or RELA, or else its own text. A
                // missing or empty ROLE gives OTHER with only that phrase.
                return string.IsNullOrEmpty(role) ? ("OTHER", phrase) : ("OTHER", phrase ?? roleLine!.Value.Trim());
        }
    }

    private void ParentLink(Guid? parent, Guid child, GedcomNode family, GedcomNode childLine, string relationTag, int order)
    {
        if (parent is null) return;
        // Each parent and child pair is written once. A second CHIL line, or a second family
        // linking the same parent and child, is warned about and adds nothing, so pedigree and
        // status come from the first link.
        if (!_parentChildPairs.Add((parent.Value, child)))
        {
            Warn(childLine, Texts.Gedcom.DuplicateChildLink);
            return;
        }

        var famc = family.Xref is null ? null : FindFamc(child, family.Xref);
        var pedi = famc?.Child("PEDI");
        // The relation on the family's CHIL line comes first, then the child's own FAMC PEDI for
        // this family. A PEDI of OTHER gives its PHRASE, or the word OTHER when it has none.
        string? relation = childLine.ValueOf(relationTag)
            ?? (pedi?.Value.Trim().ToUpperInvariant() == "OTHER" ? pedi.ValueOf("PHRASE") ?? pedi.Value : pedi?.Value);
        var (pedigree, phrase) = Pedigree(relation);
        var childRelation = childLine.Child(relationTag == "_FREL" ? "_FSTAT" : "_MSTAT");
        // The status is read from _FSTAT or _MSTAT first, then from the FAMC's STAT. Any value but
        // the three listed becomes null.
        var status = (childRelation?.Value ?? famc?.ValueOf("STAT"))?.Trim().ToUpperInvariant() switch
        {
            "CHALLENGED" => "CHALLENGED", "DISPROVEN" => "DISPROVEN", "PROVEN" => "PROVEN", _ => null,
        };
        _b.Insert("parent_child", new Dictionary<string, object?>
        {
            ["parent_id"] = parent.Value, ["child_id"] = child,
            ["pedigree"] = pedigree, ["pedigree_phrase"] = phrase, ["status"] = status, ["child_order"] = order,
        });
        _parentLinks++;
    }

    private int FamsOrder(Guid? person, string? familyXref)
    {
        if (person is null || familyXref is null || !_personRecords.TryGetValue(person.Value, out var record)) return 0;
        var index = record.All("FAMS").ToList().FindIndex(f => f.Pointer == familyXref);
        // This is the family's position in the person's FAMS list. A family the list does not name
        // goes after all listed ones. For example, with FAMS @F2@ and @F5@, @F5@ gives 1 and an
        // unlisted @F9@ gives 2.
        return index < 0 ? record.All("FAMS").Count() : index;
    }

    private GedcomNode? FindFamc(Guid child, string familyXref)
    {
        return _personRecords.TryGetValue(child, out var record)
            ? record.All("FAMC").FirstOrDefault(f => f.Pointer == familyXref) : null;
    }

    private static (string Pedigree, string? Phrase) Pedigree(string? value)
    {
        switch (value?.Trim().ToUpperInvariant())
        {
            // No relation, an empty one, or a birth-like word all mean a birth link.
            case null or "BIRTH" or "NATURAL" or "BIOLOGICAL" or "":
                return ("BIRTH", null);
            case "ADOPTED":
                return ("ADOPTED", null);
            case "FOSTER":
                return ("FOSTER", null);
            case "SEALING":
                return ("SEALING", null);
            case "STEP":
                return ("_STEP", null);
            case "GUARDIAN":
                return ("_GUARDIAN", null);
            case "OTHER":
                return ("OTHER", null);
            default:
                // An unknown word becomes OTHER and is kept, trimmed, as the phrase. The value is
                // not null here, because null is handled above.
                return ("OTHER", value.Trim());
        }
    }

    private void SiblingGroup(GedcomNode family, List<Guid> members, string kind)
    {
        var id = _b.Insert("sibling_group", WithId(family, new Dictionary<string, object?> { ["sibling_kind"] = kind }));
        var order = 0;
        foreach (var member in members)
        {
            _b.Insert("sibling_group_member", new Dictionary<string, object?>
            {
                ["group_id"] = id, ["person_id"] = member, ["sort_order"] = order++,
            });
        }
        _siblingGroups++;
    }

    /// <summary>
    /// One fact, on the person or the couple it belongs to, with whoever else is named inside it as a participant.
    /// </summary>
    private void Event(GedcomNode e, Guid? personId, Guid? coupleId)
    {
        var yes = e.Tag != "NO";
        var type = yes ? e.Tag : e.Value.Trim().ToUpperInvariant();
        // A NO line naming a type that is not an event tag makes no event and is only counted.
        if (!yes && !PersonEventTags.Contains(type) && !FamilyEventTags.Contains(type))
        {
            Count(e.Path);
            return;
        }

        // A negated event has no value.
        var value = yes ? e.Value.Trim() : "";
        var (privacy, locked) = Restriction(e);
        var confidence = e.ValueOf("_CONFIDENCE")?.ToLowerInvariant();

        // On most tags "Y" only says the fact happened, so it is stored as no value. On OCCU,
        // TITL, RELI and NATI, "Y" is kept as the text.
        var id = _b.Insert("event", new Dictionary<string, object?>
        {
            ["event_type"] = type, ["occurred"] = yes,
            ["value"] = value.Length == 0 || (value == "Y"
                && e.Tag is not ("OCCU" or "TITL" or "RELI" or "NATI")) ? null : value,
            ["descriptor"] = e.ValueOf("TYPE"), ["description"] = e.ValueOf("_DESC"),
            ["place_recorded"] = e.ValueOf("PLAC"), ["place_id"] = Place(e.Child("PLAC"), e.ValueOf("DATE")),
            ["place_detail"] = e.ValueOf("_PLACE_DETAIL"), ["address"] = e.ValueOf("ADDR"),
            ["cause"] = e.ValueOf("CAUS"), ["agency"] = e.ValueOf("AGNC"), ["religion"] = e.ValueOf("RELI"),
            ["confidence"] = confidence is "proven" or "probable" or "possible" or "unlikely" or "disproven" ? confidence : null,
            ["privacy"] = privacy, ["locked"] = locked,
        });
        SetDate("event", id, e.ValueOf("DATE"), e.Child("DATE")?.ValueOf("PHRASE"));
        // The principal row holds either the person or the couple the fact belongs to, and it has
        // no sort_order.
        _b.Insert("event_participant", new Dictionary<string, object?>
        {
            ["event_id"] = id, ["person_id"] = personId, ["couple_id"] = coupleId, ["role"] = "_PRIN",
            // The age the file states, or the phrase it gave in its place.
            ["age"] = e.ValueOf("AGE") ?? e.Child("AGE")?.ValueOf("PHRASE"),
            ["is_preferred"] = e.ValueOf("_PREF")?.ToUpperInvariant() == "Y",
            ["household_position"] = e.ValueOf("_POSITION"),
        });
        _events++;

        var otherParticipants = new List<GedcomNode>();
        // Other participants are numbered from 1, after the principal.
        var order = 1;
        foreach (var asso in e.All("ASSO"))
        {
            var other = Person(asso);
            // The principal named again through ASSO is skipped.
            if (other is null || other.Value == personId) continue;
            var (role, phrase) = Role(asso);
            // The same person in the same role is added once per event.
            if (_b.FindLive("event_participant", ("event_id", id), ("person_id", other.Value), ("role", role)).Count != 0) continue;
            var participant = _b.Insert("event_participant", new Dictionary<string, object?>
            {
                ["event_id"] = id, ["person_id"] = other.Value, ["role"] = role, ["role_phrase"] = phrase,
                ["household_position"] = asso.ValueOf("_POSITION"),
                ["sort_order"] = order++,
            });
            Citations("event_participant", participant, asso);
            Notes("event_participant", participant, asso);
            KeepRest("event_participant", participant, asso, "ROLE", "SOUR", "NOTE", "_POSITION");
            otherParticipants.Add(asso);
        }

        Citations("event", id, e);
        Notes("event", id, e);
        MediaLinks("event", id, e);
        Links("event", id, e);
        TagsAndTasks("event", id, e);
        KeepRest("event", id, e, otherParticipants,
            "TYPE", "DATE", "PLAC", "ADDR", "CAUS", "AGNC", "RELI", "AGE",
            "SOUR", "NOTE", "OBJE", "WWW", "RESN",
            "_DESC", "_PLACE_DETAIL", "_CONFIDENCE", "_PREF", "_POSITION", "_MTTAG", "_TASK");
    }

    /// <summary>RESN restricts the fact; privacy and confidential both make it private, locked locks it.</summary>
    private static (string Privacy, bool Locked) Restriction(GedcomNode owner)
    {
        var value = owner.ValueOf("RESN")?.ToLowerInvariant() ?? "";
        // The value is matched by substring, so "locked privacy" gives both private and locked. An
        // empty RESN gives default and unlocked.
        return (value.Contains("privacy", StringComparison.Ordinal) || value.Contains("confidential", StringComparison.Ordinal)
            ? "private" : "default", value.Contains("locked", StringComparison.Ordinal));
    }

    #region Places

    /// <summary>A place is nested entities, written separated by commas from the smallest to the largest.</summary>
    private Guid? Place(GedcomNode? plac, string? date)
    {
        if (plac is null || plac.Value.Trim().Length == 0)
        {
            return null;
        }
        // Whether a gazetteer was given is fixed for the whole import, so _places only ever holds
        // keys of one kind.
        var id = _placeParser is null ? PlaceAsWritten(plac.Value) : PlaceRead(plac.Value, date);
        if (id is { } resolved)
        {
            var map = plac.Child("MAP");
            // Both coordinates must parse before either is set. A later MAP for the same place
            // overwrites an earlier one.
            if (map is { } m && Coordinate(m.ValueOf("LATI")) is { } latitude && Coordinate(m.ValueOf("LONG")) is { } longitude)
            {
                _b.Update("place", resolved, "latitude", latitude);
                _b.Update("place", resolved, "longitude", longitude);
            }
        }
        return id;
    }

    /// <summary>Without a gazetteer: each comma-separated part a place inside the next, as written.</summary>
    private Guid? PlaceAsWritten(string text)
    {
        // The parts run largest first, and each key is the path from the largest part down. For
        // example, "Oslo, Norway" gives "Norway" and then "Norway|Oslo". The same town name under
        // two parents makes two places, and keys compare exactly, so a difference in case is a
        // different place. Text made only of commas and blanks returns null.
        var parts = text.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).Reverse().ToList();
        Guid? parent = null;
        var key = "";
        foreach (var part in parts)
        {
            key = key.Length == 0 ? part : key + "|" + part;
            if (!_places.TryGetValue(key, out var id))
            {
                id = _b.Insert("place", new Dictionary<string, object?> { ["name"] = part, ["parent_id"] = parent });
                _places[key] = id;
            }
            parent = id;
        }
        return parent;
    }

    /// <summary>
    /// Read against the gazetteer and its context, stored as the resolved record. The key a place is
    /// remembered by is its packed references rather than its names: many spellings of the same county are
    /// one record, and two towns written identically but read as lying in different counties are two.
    /// </summary>
    private Guid? PlaceRead(string text, string? date)
    {
        var (from, to) = DateRange(date);
        // The event's date range narrows which reading of the place is chosen.
        var parsed = _placeParser!.Parse(text, new PlaceContext(from, to, _defaultCountry));
        if (parsed.Best is not { } chosen)
        {
            return null;
        }
        var reading = chosen;
        // The place is counted for review under its folded written text, and the key below follows
        // the stored reading.
        if (parsed.IsAmbiguous)
        {
            // An ambiguous place is listed for review under its written name and stored as its last reading.
            _placesToReview.Add(PlaceNames.Fold(text));
            reading = parsed.Readings[^1];
        }
        else if (chosen.IsLinked)
        {
            _placesLinked.Add(PlaceNames.Fold(text));
        }

        // A part linked to the gazetteer is keyed by its reference. A part known only by name is
        // keyed by "=" and its folded name.
        var key = string.Join("|", reading.Parts.Select(p => p.Ref?.ToString() ?? "=" + PlaceNames.Fold(p.Name)));
        if (_places.TryGetValue(key, out var id))
        {
            return id;
        }
        var resolved = PlaceEditor.Resolve(_b, reading, _gazetteer!)
            ?? throw new InvalidOperationException("A place with parts has a record.");
        _places[key] = resolved;
        return resolved;
    }

    private (int? From, int? To) DateRange(string? date)
    {
        if (string.IsNullOrWhiteSpace(date))
        {
            return (null, null);
        }
        var columns = DateColumns.FromGedcom(date, null);
        if (columns.Value is null && _lenientDates.Parse(date).Date is { } lenient)
        {
            columns = DateColumns.FromDate(lenient, null);
        }
        return (columns.Min, columns.Max);
    }

    /// <summary>
    /// GEDCOM has no default-country concept: the country more than half of the file's distinct places
    /// end in, if there is one.
    /// </summary>
    private static string? MainCountry(GedcomDocument doc, Gazetteer places)
    {
        var counts = new Dictionary<string, int>(StringComparer.Ordinal);
        var total = 0;
        var seen = new HashSet<string>(StringComparer.Ordinal);
        // Every node at every depth is walked, not only the PLAC lines of events.
        var pending = new Stack<GedcomNode>(doc.Records);
        while (pending.Count > 0)
        {
            var node = pending.Pop();
            foreach (var child in node.Children)
            {
                pending.Push(child);
            }
            // Places are counted once per exact text. "Oslo, Norway" written twice counts once,
            // but two spellings of the same place count twice.
            if (node.Tag != "PLAC" || !seen.Add(node.Value))
            {
                continue;
            }
            var parts = PlaceNames.Split(node.Value);
            // Only a last part naming exactly one country counts, and only such places make up the
            // total.
            if (parts.Count > 0 && places.CountriesNamed(parts[^1]) is { Count: 1 } countries)
            {
                total++;
                counts[countries[0].Code] = counts.GetValueOrDefault(countries[0].Code) + 1;
            }
        }
        if (counts.Count == 0)
        {
            return null;
        }
        var top = counts.MaxBy(c => c.Value);
        // The top country must hold strictly more than half. 6 of 10 gives 12 > 10, so it is kept.
        // 5 of 10 gives 10, which is not more, so the result is null.
        return top.Value * 2 > total ? top.Key : null;
    }

    /// <summary>Decimal degrees, or GEDCOM's 49.83N form: a known direction becomes the sign instead.</summary>
    private static double? Coordinate(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }
        var trimmed = value.Trim();
        // Only a leading letter sets the sign. "S33.5" gives -33.5 and "E151.2" gives 151.2. A
        // letter anywhere else is left in the text, and the value does not parse.
        var sign = trimmed[0] is 'S' or 'W' or 's' or 'w' ? -1 : 1;
        trimmed = trimmed.TrimStart('N', 'S', 'E', 'W', 'n', 's', 'e', 'w');
        return double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out var magnitude) ? sign * magnitude : null;
    }

    #endregion

    #region Citations

    /// <summary>An owner's citation lines become references, one per citation and field.</summary>
    private void Citations(string entityType, Guid entityId, GedcomNode owner)
    {
        var order = 0;
        foreach (var line in owner.All("SOUR"))
        {
            string? field = line.ValueOf("_FIELD");
            // A null field and an empty one share the dedupe key, so one citation is referenced
            // once per entity and field.
            if (Citation(line) is not { } citation || !_citationRefs.Add((citation, entityType, entityId, field ?? "")))
            {
                continue;
            }
            var infoType = line.ValueOf("_INFTYPE")?.ToLowerInvariant();
            var evidence = line.ValueOf("_EVTYPE")?.ToLowerInvariant();
            // Quality is kept only for whole numbers 0 to 3. Information and evidence types are
            // kept only for the listed words and are otherwise null.
            _b.Insert("citation_ref", new Dictionary<string, object?>
            {
                ["citation_id"] = citation, ["entity_type"] = entityType, ["entity_id"] = entityId,
                ["field"] = field,
                ["quality"] = int.TryParse(line.ValueOf("QUAY"), out var quality) && quality is >= 0 and <= 3 ? quality : null,
                ["information_type"] = infoType is "primary" or "secondary" or "indeterminate" ? infoType : null,
                ["evidence_type"] = evidence is "direct" or "indirect" or "negative" ? evidence : null,
                ["sort_order"] = order++,
            });
            _citationLinks++;
        }
    }

    private Guid? Citation(GedcomNode sour)
    {
        Guid source;
        // An inline citation, which names no source record, is made into a source of its own.
        var xref = sour.Pointer;
        if (xref is not null)
        {
            if (!_sources.TryGetValue(xref, out source))
            {
                Warn(sour, Texts.Gedcom.MissingSource);
                return null;
            }
        }
        else
        {
            // The first line of an inline citation is the title, and the whole text becomes a
            // transcript note when there is more than one line. For example, "Parish register"
            // followed by a line "entry 12" gives the title "Parish register". Each inline
            // citation makes a source of its own, even when the text repeats.
            var inlineTitle = sour.Value.Length > 0 ? sour.Value.Split('\n')[0] : Texts.Gedcom.UntitledSource;
            source = _b.Insert("source", new Dictionary<string, object?> { ["title"] = inlineTitle });
            // The key is the map's size at the time, which is new while the map only grows. It is
            // never looked up again; it makes the source count in the report include these
            // sources.
            _sources[$"inline:{_sources.Count}"] = source;
            if (sour.Value.Contains('\n'))
            {
                AddNote("source", source, NoteText(sour), "transcript");
            }
        }

        var data = sour.Child("DATA");
        var page = sour.ValueOf("PAGE");
        var date = data?.ValueOf("DATE");
        var text = data?.ValueOf("TEXT");
        // A website may be given under the citation's DATA or on the citation itself.
        var website = data?.ValueOf("WWW") ?? sour.ValueOf("WWW");
        var apid = sour.ValueOf("_APID");
        var accessed = sour.ValueOf("_ACCESSED");
        var informant = sour.Child("_INFORMANT");
        var informantPerson = informant?.Child("_INDI")?.Pointer;
        // Citations that say the same thing are one citation, keyed by the eleven values that make one.
        var key = string.Join((char)31, source.ToString("D"), page, date, text, website, apid, accessed, informant?.Value,
            informantPerson, informant?.ValueOf("_RELA"), sour.ValueOf("_CONTEMPORARY"));
        // The parts are joined with character 31 so that values holding commas, bars or spaces
        // cannot run into one another. A null part joins as empty, so a missing page and an empty
        // page make the same key. A repeated citation returns the first one's id before its notes,
        // media, informant and extras are read, so all of these come from the first occurrence
        // only.
        if (_citations.TryGetValue(key, out var existing))
        {
            return existing;
        }

        var id = _b.Insert("citation", new Dictionary<string, object?>
        {
            ["source_id"] = source, ["page"] = page,
            ["transcription"] = data?.Child("TEXT") is { } transcribed ? PlainText(transcribed, ref _htmlCitations) : null,
            ["accessed_date"] = accessed, ["informant_name"] = informant?.Value is { Length: > 0 } name ? name : null,
            ["informant_relation"] = informant?.ValueOf("_RELA"),
            ["is_contemporary"] = sour.ValueOf("_CONTEMPORARY")?.ToUpperInvariant() switch { "Y" => 1L, "N" => 0L, _ => null },
        });
        SetDate("citation", id, date, data?.Child("DATE")?.ValueOf("PHRASE"));
        if (website != null && IsWebAddress(website))
        {
            WebLink("citation", id, website, "record");
        }
        if (informantPerson != null)
        {
            _informants.Add((id, informantPerson));
        }
        Notes("citation", id, sour);
        MediaLinks("citation", id, sour);
        if (data is not null)
        {
            KeepRest("citation", id, data, "DATE", "TEXT", "WWW");
        }
        KeepRest("citation", id, sour, "PAGE", "DATA", "QUAY", "NOTE", "OBJE", "WWW",
            "_FIELD", "_INFTYPE", "_EVTYPE", "_ACCESSED", "_INFORMANT", "_CONTEMPORARY");
        _citations[key] = id;
        return id;
    }

    #endregion

    #region Notes

    /// <summary>
    /// A shared note is imported once and referenced; a note written where it is used is made for that one place.
    /// </summary>
    private void Notes(string entityType, Guid entityId, GedcomNode owner)
    {
        var order = 0;
        // An SNOTE without a pointer, or a blank NOTE, makes nothing.
        foreach (var noteLine in owner.Children.Where(c => c.Tag is "NOTE" or "SNOTE"))
        {
            Guid id;
            if (noteLine.Pointer is { } xref)
            {
                if (!_notes.TryGetValue(xref, out id))
                {
                    Warn(noteLine, Texts.Gedcom.MissingNote);
                    continue;
                }
            }
            else if (noteLine.Tag == "NOTE" && noteLine.Value.Trim().Length > 0)
            {
                id = _b.Insert("note", NoteFields(noteLine));
                _inlineNotes++;
                Citations("note", id, noteLine);
                KeepRest("note", id, noteLine, "_NTYPE", "LANG", "_LANG", "SOUR");
            }
            else continue;

            // An owner pointing at the same note twice gets one note_ref, and sort_order counts
            // only the rows written.
            if (!_noteRefs.Add((id, entityType, entityId))) continue;
            _b.Insert("note_ref", new Dictionary<string, object?>
            {
                ["note_id"] = id, ["entity_type"] = entityType, ["entity_id"] = entityId, ["sort_order"] = order++,
            });
        }
    }

    /// <summary>A note's text, as plain text.</summary>
    private string NoteText(GedcomNode note)
    {
        return PlainText(note, ref _htmlNotes);
    }

    /// <summary>
    /// A text given as HTML is converted into plain text, the kind the columns are named for: where the file
    /// says it is HTML, or, in a file another program wrote without saying so, where the text looks like HTML.
    /// </summary>
    private string PlainText(GedcomNode note, ref int converted)
    {
        var type = note.Child("MIME")?.Value.Trim();
        var html = string.Equals(type, "text/html", StringComparison.OrdinalIgnoreCase);
        // A MIME value other than html or plain is not consumed. It is kept as an extra, and the
        // text is used as written.
        if (note.Child("MIME") is { } mine && (html || string.Equals(type, "text/plain", StringComparison.OrdinalIgnoreCase)))
        {
            // A MIME line understood here is not kept as an extra.
            _consumed.Add(mine);
        }
        // The text is converted when MIME says text/html. It is left as written when MIME names
        // anything else, when the file comes from Solnolio, or when the text does not look like
        // HTML. Only a file from another program with no MIME line is ever tested by appearance.
        if (!html && (note.Child("MIME") is not null || _fromSolnolio || !HtmlText.LooksLikeHtml(note.Value)))
        {
            return note.Value;
        }
        converted++;
        return HtmlText.ToPlainText(note.Value);
    }

    /// <summary>One text, written once and referenced once, under the heading the name says.</summary>
    private void AddNote(string entityType, Guid entityId, string text, string noteType)
    {
        var id = _b.Insert("note", new Dictionary<string, object?> { ["text"] = text, ["note_type"] = noteType });
        _b.Insert("note_ref", new Dictionary<string, object?> { ["note_id"] = id, ["entity_type"] = entityType, ["entity_id"] = entityId, ["sort_order"] = 0 });
        _inlineNotes++;
    }

    #endregion

    #region Media and links

    /// <summary>OBJE pointers resolve to the imported media records, with the crop each link gives.</summary>
    private void MediaLinks(string entityType, Guid entityId, GedcomNode owner)
    {
        var order = 0;
        foreach (var line in owner.All("OBJE"))
        {
            var xref = line.Pointer;
            // An embedded OBJE has no pointer, so it is only counted. A pointer to an unknown
            // record is warned about. In both cases the loop continues without a link.
            if (xref == null || !_media.TryGetValue(xref, out var media))
            {
                // A pointer to a record the file lacks is warned about; an embedded OBJE is only counted.
                if (line.Pointer != null)
                {
                    Warn(line, Texts.Gedcom.MissingMedia);
                }
                else
                {
                    Count(line.Path);
                }
                continue;
            }
            // An owner pointing at the same media twice gets one link, and sort_order counts only
            // the links written.
            if (!_mediaRefs.Add((media, entityType, entityId))) continue;
            var link = new Dictionary<string, object?>
            {
                ["media_id"] = media, ["entity_type"] = entityType, ["entity_id"] = entityId,
                ["caption"] = line.ValueOf("TITL"), ["is_primary"] = line.ValueOf("_PRIM")?.ToUpperInvariant() is "Y" or "YES",
                ["sort_order"] = order++,
            };
            // A crop given as shares of the image, or in pixels that the image's size turns into shares.
            if (Fractions(line.ValueOf("_FRAME")) is [var x, var y, var width, var height] && width > 0d && height > 0d)
            {
                link["crop_x"] = x;
                link["crop_y"] = y;
                link["crop_width"] = width;
                link["crop_height"] = height;
            }
            else if (line.Child("_CROP") is { } crop && _mediaSize.TryGetValue(xref, out var size)
                && size.Width is > 0d && size.Height is > 0d)
            {
                var left = Number(crop.ValueOf("_LEFT"));
                var top = Number(crop.ValueOf("_TOP"));
                var cropWidth = Number(crop.ValueOf("_WDTH"));
                var cropHeight = Number(crop.ValueOf("_HGHT"));
                if (left is not null && top is not null && cropWidth is > 0d && cropHeight is > 0d)
                {
                    // For example, on a 2000 by 1000 image, left 500, top 250, width 1000 and
                    // height 500 give 0.25, 0.25, 0.5 and 0.5. Clamping keeps a crop larger than
                    // the image at 1.
                    link["crop_x"] = Math.Clamp(left.Value / size.Width.Value, 0d, 1d);
                    link["crop_y"] = Math.Clamp(top.Value / size.Height.Value, 0d, 1d);
                    link["crop_width"] = Math.Clamp(cropWidth.Value / size.Width.Value, 0d, 1d);
                    link["crop_height"] = Math.Clamp(cropHeight.Value / size.Height.Value, 0d, 1d);
                }
            }
            _b.Insert("media_ref", link);
        }
    }

    /// <summary>Four shares between 0 and 1, separated by spaces, or null when the value is not that.</summary>
    private static double[]? Fractions(string? value)
    {
        var parts = value?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts is not { Length: 4 })
        {
            return null;
        }
        var numbers = parts.Select(Number).ToArray();
        // A part that does not parse is null and fails the range test, so one bad part rejects all
        // four.
        return numbers.All(n => n is >= 0d and <= 1d) ? numbers.Select(n => n!.Value).ToArray() : null;
    }

    #endregion

    #region Generic links

    private void Links(string entityType, Guid entityId, GedcomNode owner)
    {
        foreach (var line in owner.All("WWW"))
        {
            if (IsWebAddress(line.Value)) WebLink(entityType, entityId, line.Value, "website");
        }
    }

    private void WebLink(string entityType, Guid entityId, string url, string linkType, string? label = null)
    {
        _b.Insert("web_link", new Dictionary<string, object?>
        {
            ["entity_type"] = entityType, ["entity_id"] = entityId, ["url"] = url.Trim(), ["link_type"] = linkType, ["label"] = label,
        });
        _webLinks++;
    }

    /// <summary>External identifiers are recorded, not interpreted.</summary>
    private void Identifiers(string entityType, Guid entityId, GedcomNode owner)
    {
        foreach (var line in owner.Children)
        {
            if (line.Tag is not ("REFN" or "RIN" or "AFN" or "EXID" or "_UID" or "UID")) continue;
            // A UID taken as the record's id is already stored, and it is skipped here.
            if (line.Value.Trim().Length == 0 || _consumed.Contains(line)) continue;
            // REFN, RIN and AFN keep their kind. EXID, _UID and UID are all stored as EXID, with
            // the UID tag as the id type.
            _b.Insert("identifier", new Dictionary<string, object?>
            {
                ["entity_type"] = entityType, ["entity_id"] = entityId,
                ["kind"] = line.Tag switch { "REFN" => "REFN", "RIN" => "RIN", "AFN" => "AFN", _ => "EXID" },
                ["value"] = line.Value.Trim(), ["id_type"] = line.Tag is "_UID" or "UID" ? line.Tag : line.ValueOf("TYPE"),
            });
        }
    }

    /// <summary>
    /// Solnolio's own export carries the record's id, and the id is what ties a file back to the same records.
    /// Only where the file's id is a valid version 7 id and not one this import has already used, so a file written
    /// some other way still imports, under a fresh one.
    /// </summary>
    private Dictionary<string, object?> WithId(GedcomNode record, Dictionary<string, object?> values)
    {
        foreach (var line in record.Children.Where(c => c.Tag is "UID" or "_UID"))
        {
            // The first UID or _UID that parses as a version 7 id and is new to this import is
            // taken. A second record carrying the same id moves on to its next such line, or gets
            // no id from the file. The line is marked consumed so Identifiers and KeepRest do not
            // store it again.
            if (!Guid.TryParse(line.Value.Trim(), out var id) || id.Version != 7 || !_usedIds.Add(id)) continue;
            values["id"] = id;
            _consumed.Add(line);
            break;
        }
        return values;
    }

    /// <summary>
    /// What was in the record and was not otherwise imported is counted, and kept as GEDCOM text with its
    /// entity rather than dropped.
    /// </summary>
    private void KeepRest(string entityType, Guid? entityId, GedcomNode owner, params string[] handled)
    {
        KeepRest(entityType, entityId, owner, Array.Empty<GedcomNode>(), handled);
    }

    private void KeepRest(string entityType, Guid? entityId, GedcomNode owner, IReadOnlyCollection<GedcomNode> handledNodes,
        params string[] handled)
    {
        // A handled NOTE also covers SNOTE, because Notes reads both. Lines taken as the record's
        // id, or as a MIME type that was understood, are in _consumed and are skipped here.
        var rest = owner.Children.Where(c => !handled.Contains(c.Tag) && !handledNodes.Contains(c)
            && !_consumed.Contains(c) && (c.Tag != "SNOTE" || !handled.Contains("NOTE"))).ToList();
        if (rest.Count == 0) return;
        foreach (var child in rest) Count(child.Path);
        // With no entity the leftovers are only counted. This is the case for tasks, historical
        // events, online searches, collections, and families that have no couple.
        if (entityId is null) return;
        // One row is written per call. A source can therefore get one row for each EVEN in its
        // DATA, one for the DATA line and one for the record.
        _b.Insert("gedcom_extra", new Dictionary<string, object?>
        {
            ["entity_type"] = entityType, ["entity_id"] = entityId.Value,
            // The children's own serialization: the same text a file would hold for them.
            ["gedcom"] = string.Concat(rest.Select(n => n.ToGedcom(owner.Level + 1))),
            ["source_system"] = _sourceSystem,
        });
    }

    #endregion

    #region Small readers

    private Guid? Person(GedcomNode? pointerLine)
    {
        if (pointerLine?.Pointer is not { } xref) return null;
        if (_persons.TryGetValue(xref, out var id)) return id;
        Warn(pointerLine, Texts.Gedcom.MissingPerson);
        return null;
    }

    /// <summary>A date and its phrase, read as GEDCOM first.</summary>
    private void SetDate(string table, Guid id, string? value, string? phrase)
    {
        // A phrase alone still sets a date. Only when both the value and the phrase are blank is
        // nothing written.
        if (string.IsNullOrWhiteSpace(value) && string.IsNullOrWhiteSpace(phrase)) return;
        var columns = DateColumns.FromGedcom(value, phrase);
        // Lenient reading is tried only when GEDCOM reading gave no value. A date read neither way
        // keeps its text, and it is counted.
        if (columns.Value is null && !string.IsNullOrWhiteSpace(value))
        {
            // A date as people type it is read leniently.
            if (_lenientDates.Parse(value).Date is { } lenient)
            {
                columns = DateColumns.FromDate(lenient, phrase);
                _lenient++;
            }
            else
            {
                // Still text, and counted.
                _textDates++;
            }
        }
        _b.SetDate(table, id, columns, "date");
    }

    /// <summary>The kind of media the type, format and extension name, checked in this order of kinds.</summary>
    private static string MediaType(string? type, string? format, string? file)
    {
        // The checks are substrings in this order, so image words win. For example, "image/tiff"
        // is an image, and ".docx" or "book" is a document. The file name decides only when none
        // of the words matches.
        var words = $"{type} {format} {Path.GetExtension(file ?? "")}".ToLowerInvariant();
        return words.Contains("photo") || words.Contains("image") || words.Contains("jpg") || words.Contains("jpeg")
            || words.Contains("png") || words.Contains("gif") || words.Contains("tif") || words.Contains("bmp") ? "image"
            : words.Contains("pdf") || words.Contains("doc") || words.Contains("book") ? "document"
            : words.Contains("audio") || words.Contains("mp3") || words.Contains("wav") ? "audio"
            : words.Contains("video") || words.Contains("mp4") ? "video" : MediaTypes.FromFileName(file ?? "");
    }

    /// <summary>A remote address rather than a file: an http or https address.</summary>
    internal static bool IsWebAddress(string? value) => value is not null
        && (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Invariant culture is used, so "1,5" gives null.
    /// </summary>
    private static double? Number(string? value) =>
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : null;

    /// <summary>A GEDCOM personal name is the parts with the surname between the first pair of slashes.</summary>
    internal static (string? Given, string? Surname, string? Suffix) SplitName(string value)
    {
        // For example, "John /Smith/ Jr." gives "John", "Smith" and "Jr.", and "/Smith/" gives
        // only the surname. Without a closing slash the whole value is the given name.
        var first = value.IndexOf('/');
        var second = first < 0 ? -1 : value.IndexOf('/', first + 1);
        if (first < 0 || second < 0)
            return (NullIfBlank(value), null, null);
        return (NullIfBlank(value[..first]), NullIfBlank(value[(first + 1)..second]), NullIfBlank(value[(second + 1)..]));
    }

    private static string? OneOf(string? value, params string[] allowed)
    {
        // The accepted value is trimmed and lowercased. Anything not listed gives null.
        var trimmed = value?.Trim().ToLowerInvariant();
        return trimmed is not null && allowed.Contains(trimmed) ? trimmed : null;
    }
    private static string? NullIfBlank(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    /// <summary>One record imported: the progress moves on, and a cancellation stops the import here.</summary>
    private void Done()
    {
        _cancellation.ThrowIfCancellationRequested();
        _progress?.Report(Math.Min(1, (double)++_recordsDone / _recordsTotal));
    }

    /// <summary>
    /// Counts are keyed by path, so the report shows how often each unhandled line occurred.
    /// </summary>
    private void Count(string path) => _extras[path] = _extras.GetValueOrDefault(path) + 1;
    private void Warn(GedcomNode node, Func<object, object, string> problem)
    {
        // The cap also counts the reader's own warnings, which the constructor adds first. A
        // document whose reader already reported 500 or more problems gets no further warnings
        // from the import.
        if (_warnings.Count < 500) _warnings.Add(problem(node.LineNumber, node.Tag));
    }

    /// <summary>
    /// Sources include those made from inline citations. Notes are shared plus inline notes. Places
    /// are distinct keys, which includes every enclosing part. Families counts couples only.
    /// </summary>
    private GedcomImportReport Report(TimeSpan duration) => new()
    {
        Persons = _persons.Count, Names = _names, Families = _couples.Count, SiblingGroups = _siblingGroups,
        ParentLinks = _parentLinks, Events = _events, Places = _places.Count, PlacesLinked = _placesLinked.Count,
        PlacesToReview = _placesToReview.Count, DefaultCountry = _defaultCountry, Sources = _sources.Count,
        Citations = _citations.Count, CitationLinks = _citationLinks, Repositories = _repositories.Count,
        Notes = _notes.Count + _inlineNotes, Media = _media.Count, MediaFiles = _mediaFiles,
        MediaFilesMissing = _files.Missing, WebLinks = _webLinks, NotesFromHtml = _htmlNotes,
        CitationsFromHtml = _htmlCitations, DatesReadLeniently = _lenient, DatesKeptAsText = _textDates,
        KeptAsExtra = _extras, Warnings = _warnings, Duration = duration,
    };

    #endregion
}
