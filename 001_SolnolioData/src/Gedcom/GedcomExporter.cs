/*
 * Writes a family tree from the database into one GEDCOM file, in version 5.5.1 or 7, either
 * alone, inside a zip archive with its media, or with the media copied to a folder beside it.
 * Export reads every table through one connection and builds the exporter. Plan then fixes
 * protection, xrefs, families and media file names. Write emits the records into a temporary file,
 * which replaces the target only once everything has succeeded. All writing methods share the
 * writer _w, the counters and the used-sets. Persons, families and sources fill those sets, and
 * media, tasks, collections, notes and tags are written afterwards from them, so the record order
 * in Write must be kept.
 */
using System.Text;

using Solnolio.Core.Gedcom;
using Solnolio.Core.Media;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Data.Media;
using Solnolio.Data.Records;
using Solnolio.Data.Tree;
using Solnolio.Graph;
using Solnolio.Graph.Layout;

using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Gedcom;

/// <summary>Writes the tree as one GEDCOM file.</summary>
public sealed partial class GedcomExporter {
  private readonly GedcomExportData _data;
  private readonly GedcomExportOptions _options;
  private readonly GedcomVersion _version;
  private readonly PlaceStyle _placeStyle;
  /// <summary>
  /// True for GEDCOM 7; almost every writing method branches on it between the version 7 structure
  /// and the 5.5.1 one.
  /// </summary>
  private readonly bool _seven;
  private readonly DateTimeOffset _now;
  private readonly TreeDetails _details;
  private readonly IReadOnlyList<FamilyUnit> _units;
  private readonly CancellationToken _cancellation;
  private readonly IProgress<double>? _progress;

  /// <summary>
  /// Created only in Write, so every record method depends on Write having run first; until then it
  /// is null.
  /// </summary>
  private GedcomWriter _w = null!;
  /// <summary>
  /// Tallies that Result hands back; _recordsDone and _recordsTotal only drive the progress
  /// fraction in Done.
  /// </summary>
  private int _treatedAsLiving, _privateLeftOut, _events, _mediaFiles, _mediaMissing, _recordsDone, _recordsTotal;

  /// <summary>
  /// Built on first use from ParticipantsOfEvent: person id to that person's principal events,
  /// sorted by ByDate.
  /// </summary>
  private readonly Lazy<Dictionary<Guid, List<(GedcomExportData.Event Event, GedcomExportData.Participant)>>> _ownEvents;
  /// <summary>
  /// Couple id to every event participation that names the couple, sorted by ByDate, built lazily
  /// like _ownEvents.
  /// </summary>
  private readonly Lazy<Dictionary<Guid, List<(GedcomExportData.Event Event, GedcomExportData.Participant)>>> _coupleEvents;
  /// <summary>
  /// Persons whose events, links and record end are withheld while their names and family pointers
  /// still go out; filled only when ProtectLiving is set.
  /// </summary>
  private readonly HashSet<Guid> _protected = [];
  private readonly HashSet<Guid> _hiddenSources = [];
  /// <summary>
  /// Record id to xref, settled in Plan; an id missing from one of these maps means that record is
  /// not written and pointers to it are skipped.
  /// </summary>
  private readonly Dictionary<Guid, string> _personX = [];
  private readonly Dictionary<Guid, string> _sourceX = [];
  private readonly Dictionary<Guid, string> _repositoryX = [];
  private readonly Dictionary<Guid, string> _mediaX = [];
  private readonly Dictionary<Guid, string> _noteX = [];
  private readonly Dictionary<Guid, string> _tagX = [];
  private readonly Dictionary<Guid, string> _taskX = [];
  private readonly Dictionary<Guid, string> _submitterX = [];
  /// <summary>
  /// Filled while records are written by the pointers that reach them; Write, CopyMedia and
  /// CollectionRecord later consult them to decide what to emit.
  /// </summary>
  private readonly HashSet<Guid> _usedMedia = [];
  private readonly HashSet<Guid> _usedNotes = [];
  private readonly HashSet<Guid> _usedTags = [];
  private readonly HashSet<Guid> _usedTasks = [];
  private readonly List<Family> _families = [];
  /// <summary>
  /// Person id to each planned family listing them as a child, with the child entry that carries
  /// the parent links.
  /// </summary>
  private readonly Dictionary<Guid, List<(Family, FamilyChild)>> _childIn = [];
  /// <summary>
  /// Person id to each family they are a partner in, with a sort key: (0, stored couple order) for
  /// couples and (1, arrival index) otherwise, so couples sort first.
  /// </summary>
  private readonly Dictionary<Guid, List<(Family, (int, int))>> _partnerIn = [];
  /// <summary>
  /// Category name to how many items GEDCOM could not carry; ordinal keys, reported in the result.
  /// </summary>
  private readonly Dictionary<string, int> _leftOut = new(StringComparer.Ordinal);
  /// <summary>
  /// Keyed by media id and file index; the planned unique file name used by both FILE lines and
  /// CopyMedia.
  /// </summary>
  private readonly Dictionary<(Guid, int), string> _mediaPaths = [];
  /// <summary>
  /// The written file's own name, used to derive the media folder name in FILE paths.
  /// </summary>
  private string _fileName = "";

  private GedcomExporter(GedcomExportData data, TreeDetails details, IReadOnlyList<FamilyUnit> units,
      GedcomExportOptions options, DateTimeOffset now, IProgress<double>? progress, CancellationToken cancellation) {
    _data = data; _details = details; _units = units; _options = options; _version = options.Version;
    _seven = _version == GedcomVersion.Gedcom7;
    _now = now; _progress = progress; _cancellation = cancellation;
    // Places are shown in the requested form, in the tree's language style, with the modern form
    // as the fallback.
    _placeStyle = new PlaceStyle(options.PlaceForm, PlaceDisplay.Style.Language, PlaceForm.Modern);
    _ownEvents = new(ReadOwnEvents);
    _coupleEvents = new(ReadCoupleEvents);
  }

  // ===== the file ====================================================================

  /// <summary>Writes the tree to <paramref name="path"/> in one pass. <paramref name="media"/> is
  /// only read, and only when the <see cref="GedcomExportOptions.IsArchive"/> bundle is chosen
  /// — unless <see cref="GedcomExportOptions.IncludeMediaFiles"/> puts the files in a folder beside
  /// an otherwise bare GEDCOM.</summary>
  public static GedcomExportResult Export(FamilyDatabase database, FamilyGraph graph,
      MediaStore media, GedcomExportOptions options, string path, DateTimeOffset now, string programVersion,
      IProgress<double>? progress = null, CancellationToken cancellationToken = default) {
    // Times the whole export, including reading the database and copying media.
    var stopwatch = System.Diagnostics.Stopwatch.StartNew();
    GedcomExportData data;
    TreeDetails details;
    // The connection is closed before any writing; from here on the exporter works only on the
    // data held in memory.
    using (var connection = database.OpenConnection()) {
      details = TreeDetailsReader.ReadAllPersons(connection, cancellationToken);
      data = GedcomExportData.Read(connection, cancellationToken);
    }
    var exporter = new GedcomExporter(data, details, graph.Families(), options, now, progress, cancellationToken);
    // Plan must finish before Write, because records point at xrefs and families that Plan
    // settles.
    exporter.Plan();

    // The output is built under a side name, so a failed or cancelled export never leaves a
    // half-written file at the target path.
    var temporary = path + ".tmp";
    try {
      using (var output = new FileStream(temporary, FileMode.Create, FileAccess.Write, FileShare.None)) {
        if (options.IsArchive) {
          // The archive is disposed at the end of this branch, before the file stream closes,
          // which lets it finish its directory into the stream.
          using var zip = new System.IO.Compression.ZipArchive(output, System.IO.Compression.ZipArchiveMode.Create);
          // The writer is closed before any media entry is created, since an archive in create
          // mode keeps only one entry open at a time.
          using (var writer = new StreamWriter(zip.CreateEntry("gedcom.ged", System.IO.Compression.CompressionLevel.NoCompression).Open(),
              new UTF8Encoding(false))) {
            exporter.Write(writer, Path.GetFileName(path), programVersion);
          }
          // Media is copied after Write, because _usedMedia is only complete once every record has
          // been written.
          exporter.CopyMedia(media, (name, source) => {
            using var entry = zip.CreateEntry(name, System.IO.Compression.CompressionLevel.Fastest).Open();
            source.CopyTo(entry);
          });
        } else {
          using (var writer = new StreamWriter(output, new UTF8Encoding(false))) {
            exporter.Write(writer, Path.GetFileName(path), programVersion);
          }
        }
      }
      // The media folder is filled only after the GEDCOM has been fully written and its stream
      // closed.
      if (!options.IsArchive && options.IncludeMediaFiles) {
        var folder = Path.Combine(Path.GetDirectoryName(path) ?? "", GedcomExportOptions.MediaFolderName(path));
        exporter.CopyMedia(media, (name, source) => {
          var destination = Path.Combine(folder, name);
          Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
          using var file = File.Create(destination);
          source.CopyTo(file);
        });
      }
      // Replaces any existing file at the target; after this the temporary name no longer exists.
      File.Move(temporary, path, overwrite: true);
    } finally {
      // Reached with the file still present only when something threw before the move, so a
      // partial output is removed.
      if (File.Exists(temporary)) {
        File.Delete(temporary);
      }
    }
    return exporter.Result(path, stopwatch.Elapsed);
  }

  // ===== planning: xrefs, families, extras ==========================================

  /// <summary>Settles before writing who is protected, what is left out and every record's xref,
  /// so a pointer and the record it points at never disagree.</summary>
  private void Plan() {
    // Protection is worked out only when the option is on; otherwise nobody is protected and
    // Hidden is false for every private mark.
    if (_options.ProtectLiving) {
      var rule = _data.LivingRule;
      // The current day as year*10000 + month*100 + day, so two such numbers compare in calendar
      // order.
      var today = _now.Year * 10000 + _now.Month * 100 + _now.Day;
      foreach (var person in _data.Persons) {
        // A recorded living flag wins; otherwise the rule decides from the death and the birth.
        var info = _details.Person(person.Id);
        // living stays null only when neither a recorded flag nor the rule gives an answer.
        var living = person.Living ?? rule.Derive(info.IsDeceased, info.BirthSort, today);
        if (rule.ProtectsAsLiving(living)) {
          _protected.Add(person.Id);
          // Counts people protected with no recorded or derived living state.
          if (living is null) {
            _treatedAsLiving++;
          }
        } else if (person.Private) {
          _protected.Add(person.Id);
          _privateLeftOut++;
        }
      }
    }
    // A private source is hidden only under protection; hidden sources get no xref, so citations
    // of them drop out.
    foreach (var source in _data.Sources.Where(s => Hidden(s.Private))) {
      _hiddenSources.Add(source.Id);
    }
    // Every person gets an xref, protected or not, numbered I1, I2, … in data order; the other
    // kinds follow with their own prefixes.
    Number(_data.Persons.Select(p => p.Id), "I", _personX);
    Number(_data.Sources.Where(s => !_hiddenSources.Contains(s.Id)).Select(s => s.Id), "S", _sourceX);
    Number(_data.Repositories.Select(r => r.Id), "R", _repositoryX);
    Number(_data.MediaItems.Where(m => !Hidden(m.Private)).Select(m => m.Id), "M", _mediaX);
    // A note pointed at more than once is written once, as a shared record; citations count
    // double, since a citation's notes are written wherever it is cited.
    Number(_data.Notes.Keys.Where(n => _data.NoteUses.GetValueOrDefault(n) > 1).Order(), "N", _noteX);
    Number(_data.Tags.Select(t => t.Id), "G", _tagX);
    Number(_data.Tasks.Select(t => t.Id), "T", _taskX);
    Number(_data.Submitters.Select(s => s.Id), "U", _submitterX);
    PlanFamilies();
    PlanMediaPaths();
    // Counts the four record kinds that call Done; the floor of 1 keeps the progress division away
    // from zero.
    _recordsTotal = Math.Max(1, _data.Persons.Count + _families.Count + _sourceX.Count + _mediaX.Count);
  }

  /// <summary>
  /// Maps each person to every event they take part in, whatever their role, in the order
  /// ParticipantsOfEvent yields them.
  /// </summary>
  private Dictionary<Guid, List<GedcomExportData.Event>> PrincipalEvents() {
    var result = new Dictionary<Guid, List<GedcomExportData.Event>>();
    foreach (var (eventId, participants) in _data.ParticipantsOfEvent) {
      foreach (var participant in participants.Where(p => p.PersonId != null)) {
        if (!result.TryGetValue(participant.PersonId!.Value, out var list)) {
          result[participant.PersonId!.Value] = list = [];
        }
        list.Add(_data.Events[eventId]);
      }
    }
    return result;
  }

  /// <summary>Whether this person is a principal participant of the event whose evidence is
  /// marked as preferred.</summary>
  private bool IsPreferred(GedcomExportData.Event e, Guid person) {
    // False when the event has no participants at all.
    var participants = _data.ParticipantsOfEvent.GetValueOrDefault(e.Id);
    return participants is not null && participants.Any(p =>
        p.PersonId == person && p.Role == "_PRIN" && p.IsPreferred);
  }

  /// <summary>
  /// Gives ids prefix+1, prefix+2, …; for example, two sources become "S1" and "S2". A repeated id
  /// keeps the later number and still uses up one.
  /// </summary>
  private static void Number(IEnumerable<Guid> ids, string prefix, Dictionary<Guid, string> into) {
    var number = 0;
    foreach (var id in ids) {
      into[id] = prefix + ++number;
    }
  }

  /// <summary>Families for the couples and parent units of the graph, one per parent for
  /// disproven links no unit placed, and one per sibling group.</summary>
  private void PlanFamilies() {
    // One counter serves couple, disproven and sibling-group families, so the F numbers follow
    // that order.
    var serial = 0;
    var placed = new HashSet<(Guid Parent, Guid Child)>();

    // Couple units come first (false sorts before true), then units are ordered by couple or
    // first-parent id and then by second parent, which keeps F numbers deterministic.
    foreach (var unit in _units.OrderBy(u => !u.CoupleId.HasValue)
        .ThenBy(u => u.CoupleId ?? u.Key.Parent1Id).ThenBy(u => u.Key.Parent2Id)) {
      var partner1 = unit.Partner1Id;
      var partner2 = unit.Partner2Id;
      // For a known couple, the couple's own partners replace the unit's; a partner who is not a
      // written person becomes null.
      if (unit.CoupleId is { } coupleId && _data.Couples.TryGetValue(coupleId, out var couple)) {
        partner1 = couple.Partner1 is { } p1 && _personX.ContainsKey(p1) ? p1 : null;
        partner2 = couple.Partner2 is { } p2 && _personX.ContainsKey(p2) ? p2 : null;
      }
      // A unit left with no partner produces no family.
      if (partner1 is null && partner2 is null) {
        continue;
      }
      var family = new Family("F" + ++serial, unit.CoupleId, null, partner1, partner2);
      foreach (var child in unit.Children) {
        // The parent link of each partner to this child, or null when that partner has no stored
        // link.
        var fromFirst = partner1 is { } p1p ? _data.ParentLinks.GetValueOrDefault((p1p, child.PersonId)) : null;
        var fromSecond = partner2 is { } p2p ? _data.ParentLinks.GetValueOrDefault((p2p, child.PersonId)) : null;
        // A child whose link from either partner is private is dropped from the family under
        // protection and counted.
        if (Hidden(fromFirst?.Private == true || fromSecond?.Private == true)) {
          _privateLeftOut++;
          continue;
        }
        family.Children.Add(new FamilyChild(child.PersonId, fromFirst, fromSecond));
        if (fromFirst is not null) {
          // Recording placed links lets the next loop find disproven links that no unit took up.
          placed.Add((fromFirst.Parent, fromFirst.Child));
        }
        if (fromSecond is not null) {
          placed.Add((fromSecond.Parent, fromSecond.Child));
        }
      }
      _families.Add(family);
    }

    // Disproven links that no unit placed get a family per parent rather than being dropped.
    foreach (var byChild in _data.ParentLinks.Values.Where(l => !placed.Contains((l.Parent, l.Child)) && l.Status == "DISPROVEN")
        .GroupBy(l => l.Parent).OrderBy(g => g.Key)) {
      var family = new Family("F" + ++serial, null, null, byChild.Key, null);
      foreach (var link in byChild.Where(l => !Hidden(l.Private)).OrderBy(l => l.Child)) {
        family.Children.Add(new FamilyChild(link.Child, link, null));
      }
      if (family.Children.Count > 0) {
        _families.Add(family);
      }
    }

    // Each sibling group becomes a partnerless family whose children carry no parent links.
    foreach (var group in _data.SiblingGroups) {
      var family = new Family("F" + ++serial, null, group.Id, null, null) { SiblingKind = group.Kind };
      family.Children.AddRange(group.Members.Select(m => new FamilyChild(m, null, null)));
      _families.Add(family);
    }

    // Children are sorted with the lower of the two partners' explicit orders, Min ignoring nulls;
    // sibling groups keep their members' stored order.
    foreach (var family in _families) {
      if (family.SiblingGroupId is null) {
        var ordered = ChildOrdering.Sort(family.Children, c => c.PersonId,
            c => new[] { c.FromPartner1?.ChildOrder, c.FromPartner2?.ChildOrder }.Min(), _details);
        family.Children.Clear();
        family.Children.AddRange(ordered);
      }
      // The child and partner indexes are filled only after sorting, so they point at the final
      // family objects.
      foreach (var child in family.Children) {
        if (!_childIn.TryGetValue(child.PersonId, out var list)) {
          _childIn[child.PersonId] = list = [];
        }
        list.Add((family, child));
      }
      foreach (var partner in new[] { family.Partner1, family.Partner2 }.OfType<Guid>()) {
        if (!_partnerIn.TryGetValue(partner, out var list)) {
          _partnerIn[partner] = list = [];
        }
        // The tuple keys compare element by element. For example, a couple partner with order 3
        // gets (0,3) and sorts before a non-couple family's (1,0).
        var order = family.CoupleId is { } id && _data.Couples.TryGetValue(id, out var couple)
            ? (0, couple.Partner1 == partner ? couple.Partner1Order : couple.Partner2Order)
            : (1, list.Count);
        list.Add((family, order));
      }
    }
  }

  /// <summary>Which media file a record points at, by its file name in the tree — unique, with a
  /// number appended on a collision. Planned rather than derived while writing so a media record
  /// and a file reference as seen from another record never disagree.</summary>
  private void PlanMediaPaths() {
    // Names are compared case-insensitively, so "a.jpg" and "A.JPG" also count as a collision.
    var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    // Only media that received an xref get planned names.
    foreach (var m in _data.MediaItems.Where(m => _mediaX.ContainsKey(m.Id))) {
      var files = _data.MediaFiles.GetValueOrDefault(m.Id) ?? [];
      for (var i = 0; i < files.Count; i++) {
        // A GEDCOM 7 FILE is a URI: the separator is "/" whatever the machine does and the path
        // is a phrase of file-name characters, so GetFileName applies and separators do not.
        var name = SafeFileName(files[i].FileName);
        // A name already taken gets " (2)", " (3)" and so on before its extension.
        var stem = Path.GetFileNameWithoutExtension(name);
        // Stem and extension come from the first candidate, so suffixes do not pile up. For
        // example, a third "photo.jpg" becomes "photo (3).jpg", not "photo (2) (3).jpg".
        var extension = Path.GetExtension(name);
        for (var suffix = 2; !used.Add(name); suffix++) {
          name = $"{stem} ({suffix}){extension}";
        }
        _mediaPaths[(m.Id, i)] = name;
      }
    }
  }

  private static string SafeFileName(string name) {
    // Backslashes are turned into slashes so GetFileName keeps only the last segment on any
    // machine. For example, "C:\scans\a:b.jpg" gives "a:b.jpg", which is then cleaned to
    // "a_b.jpg".
    var leaf = Path.GetFileName(name.Replace('\\', '/'));
    // The platform's invalid characters plus those other systems reject, so a name fits every file
    // system.
    var invalid = Path.GetInvalidFileNameChars().Concat(['/', '\\', ':', '*', '?', '"', '<', '>', '|']).ToHashSet();
    // Forbidden and control characters become "_", then outer spaces and trailing dots go; "..."
    // ends as empty.
    var cleaned = new string([.. leaf.Select(c => invalid.Contains(c) || char.IsControl(c) ? '_' : c)]).Trim().TrimEnd('.');
    // An empty result falls back to "file".
    return cleaned.Length == 0 ? "file" : cleaned;
  }

  // ===== little helpers ==============================================================

  private bool Hidden(bool isPrivate) => isPrivate && _options.ProtectLiving;

  /// <summary>
  /// Zero or negative counts are ignored, so a category appears only when something was actually
  /// left out.
  /// </summary>
  private void LeaveOut(string what, int count = 1) {
    if (count > 0) {
      _leftOut[what] = _leftOut.GetValueOrDefault(what) + count;
    }
  }

  private GedcomExportResult Result(string path, TimeSpan duration) {
    // Place notes and media attached to places are counted as left out, since no place records are
    // written.
    LeaveOut("place_records", _data.PlaceNotes +
        _data.MediaRefs.Where(r => r.Key.EntityType == "place").Sum(r => r.Value.Count));
    // The family count leaves out sibling-group families, and the note and media counts are the
    // ones actually used.
    return new GedcomExportResult(path, _data.Persons.Count, _families.Count(f => f.SiblingGroupId is null), _events,
        _sourceX.Count, _repositoryX.Count, _usedNotes.Count, _usedMedia.Count, _mediaFiles, _mediaMissing,
        _protected.Count, _treatedAsLiving, _privateLeftOut, _leftOut, duration);
  }

  /// <summary>Hands every file of the written media to <paramref name="write"/> under the name its
  /// FILE line gives it; a file the store no longer has is counted as missing.</summary>
  private void CopyMedia(MediaStore media, Action<string, Stream> write) {
    // Only media whose records were written are copied, which includes unlinked media that Write
    // added to _usedMedia.
    foreach (var item in _data.MediaItems.Where(m => _usedMedia.Contains(m.Id))) {
      var files = _data.MediaFiles.GetValueOrDefault(item.Id) ?? [];
      for (var i = 0; i < files.Count; i++) {
        _cancellation.ThrowIfCancellationRequested();
        // A missing store file comes back as null and is counted rather than failing the export.
        using var stream = media.OpenRead(files[i].Hash, files[i].FileName);
        if (stream is null) {
          _mediaMissing++;
          continue;
        }
        // Uses the name planned for this file, so the copied file matches its FILE line.
        var name = _mediaPaths.GetValueOrDefault((item.Id, i)) ?? SafeFileName(files[i].FileName);
        // In an archive the files sit under "media/", the same prefix FilePath writes.
        write(_options.IsArchive ? "media/" + name : name, stream);
        _mediaFiles++;
      }
    }
  }

  /// <summary>One record written: the progress moves on, and a cancellation stops the export here.</summary>
  private void Done() {
    // Checked once per record, so cancellation stops between records, and the temporary file is
    // then deleted by Export.
    _cancellation.ThrowIfCancellationRequested();
    // The fraction is capped at 1 in case more records call Done than were counted.
    _progress?.Report(Math.Min(1, (double)++_recordsDone / _recordsTotal));
  }

  // ===== writing ======================================================================

  private void Write(TextWriter output, string fileName, string programVersion) {
    // The writer is tied to this output and version for the whole run.
    _w = new GedcomWriter(output, _version);
    _fileName = fileName;

    Header(fileName, programVersion);
    foreach (var submitter in _data.Submitters) {
      SubmitterRecord(submitter);
    }
    // GEDCOM 5.5.1 needs a submitter, so a placeholder U1 is written when none exist; Header
    // points at the same xref.
    if (_data.Submitters.Count == 0 && !_seven) {
      _w.Line(0, "SUBM", null, "U1");
      _w.Line(1, "NAME", "Unknown");
    }
    // Persons, families and sources come first; writing them fills the used-sets that the later
    // record kinds depend on.
    foreach (var person in _data.Persons) {
      PersonRecord(person);
      Done();
    }
    foreach (var family in _families) {
      FamilyRecord(family);
      Done();
    }
    foreach (var source in _data.Sources.Where(s => _sourceX.ContainsKey(s.Id))) {
      SourceRecord(source);
      Done();
    }
    foreach (var repository in _data.Repositories) {
      RepositoryRecord(repository);
    }
    // Media is written when something pointed at it, or when nothing links to it at all; marking
    // it used lets CopyMedia and collections include it.
    foreach (var media in _data.MediaItems.Where(m => _mediaX.ContainsKey(m.Id)
        && (_usedMedia.Contains(m.Id) || !_data.LinkedMedia.Contains(m.Id)))) {
      _usedMedia.Add(media.Id);
      MediaRecord(media);
      Done();
    }
    // Tasks follow the same rule: referenced, or never referenced anywhere.
    foreach (var task in _data.Tasks.Where(t => _usedTasks.Contains(t.Id) || !_data.TasksWithRefs.Contains(t.Id))) {
      _usedTasks.Add(task.Id);
      TaskRecord(task);
    }
    // Collections come after media, so their media members can be checked against the completed
    // _usedMedia.
    foreach (var collection in _data.Collections) {
      CollectionRecord(collection);
    }
    {
      // History entries and searches carry no stored xref and are numbered H1…, W1… in data order.
      var block = 0;
      foreach (var entry in _data.History) {
        HistoryRecord(entry, "H" + ++block);
      }
    }
    {
      var block = 0;
      foreach (var search in _data.Searches) {
        SearchRecord(search, "W" + ++block);
      }
    }
    // Only shared notes that some written structure pointed at get their own record, written after
    // every place that can point at one.
    foreach (var (id, xref) in _noteX.Where(n => _usedNotes.Contains(n.Key))) {
      NoteRecord(_data.Notes[id], xref);
    }
    // Tags come last, after every record that can point at a tag.
    foreach (var tag in _data.Tags.Where(t => _usedTags.Contains(t.Id))) {
      _w.Line(0, "_MTTAG", null, _tagX[tag.Id]);
      _w.Line(1, "NAME", tag.Name);
      Optional(1, "_COLOR", tag.Color);
    }
    // TRLR closes the file.
    _w.Line(0, "TRLR");
  }

  private void Header(string fileName, string programVersion) {
    _w.Line(0, "HEAD");
    // GEDCOM 7 puts GEDC first and declares each extension tag in SCHMA.
    if (_seven) {
      _w.Line(1, "GEDC");
      _w.Line(2, "VERS", "7.0");
      _w.Line(1, "SCHMA");
      foreach (var tag in ExtensionTags) {
        _w.Line(2, "TAG", tag + " https://solnolio.example/docs/gedcom-extensions.md#"
            + tag.ToLowerInvariant());
      }
    }
    _w.Line(1, "SOUR", "SOLNOLIO");
    _w.Line(2, "VERS", programVersion);
    _w.Line(2, "NAME", "Ættir");
    _w.Line(1, "DATE", GedcomWriter.Date(_now));
    _w.Line(2, "TIME", _w.Time(_now));
    // The tree's chosen submitter when it was written; otherwise the first submitter, or none.
    var submitter = _data.TreeSubmitter is { } s && _submitterX.TryGetValue(s, out var x) ? x
        : _submitterX.Values.FirstOrDefault();
    if (submitter is not null) {
      _w.Pointer(1, "SUBM", submitter);
    } else if (!_seven) {
      _w.Pointer(1, "SUBM", "U1");
    }
    // FILE, GEDC FORM and CHAR exist only in 5.5.1 headers; GEDCOM 7 fixes the encoding as UTF-8.
    if (!_seven) {
      _w.Line(1, "FILE", fileName);
    }
    Optional(1, "COPR", _data.Copyright);
    if (!_seven) {
      _w.Line(1, "GEDC");
      _w.Line(2, "VERS", "5.5.1");
      _w.Line(2, "FORM", "LINEAGE-LINKED");
      _w.Line(1, "CHAR", "UTF-8");
    }
    Optional(1, "LANG", Language(_data.Language));
  }

  /// <summary>GEDCOM 7 takes standard codes as they are; the 5.5.1 enumeration taught readers
  /// written English, which is what <see cref="TreeLanguages.EnglishName"/> provides.</summary>
  private string? Language(string? code) =>
      code is null ? null : _seven ? code : TreeLanguages.Find(code)?.EnglishName;

  /// <summary>
  /// Uses the same structures as other records, and the record end carries its UID and change
  /// dates.
  /// </summary>
  private void SubmitterRecord(GedcomExportData.Submitter s) {
    _w.Line(0, "SUBM", null, _submitterX[s.Id]);
    _w.Line(1, "NAME", s.Name);
    Optional(1, "ADDR", s.Address);
    Optional(1, "PHON", s.Phone);
    Optional(1, "EMAIL", s.Email);
    Optional(1, "LANG", Language(s.Language));
    WebLinks(1, "submitter", s.Id);
    Notes(1, "submitter", s.Id);
    Identifiers(1, "submitter", s.Id);
    RecordEnd(s.Id, "submitter", s.Created, s.Updated);
  }

  private void PersonRecord(GedcomExportData.Person person) {
    // Protected persons keep their names' parts, sex and family pointers, but lose everything
    // else.
    var protect = _protected.Contains(person.Id);
    _w.Line(0, "INDI", null, _personX[person.Id]);
    // RESN goes first, directly under INDI.
    Restriction(1, person.Private, person.Locked);
    // Private names are dropped under protection and counted; for protected persons, name details
    // beyond the parts are omitted.
    foreach (var name in _data.Names.GetValueOrDefault(person.Id, [])) {
      if (Hidden(name.Private)) {
        _privateLeftOut++;
        continue;
      }
      Name(name, details: !protect);
    }
    var sex = person.Sex;
    // 5.5.1 has no X, so it is written as U and counted.
    if (sex == "X" && !_seven) {
      LeaveOut("sex_x");
      sex = "U";
    }
    _w.Line(1, "SEX", sex);
    // Gathers the ASSO lines written after the family links; in 5.5.1 Event adds the person's
    // co-participants here.
    var associations = new List<(Guid Target, string Role, string Description, Guid? Link)>();
    if (!protect) {
      // Only the person's principal events are written here, sorted by date.
      foreach (var (e, principal) in OwnEvents(person.Id)) {
        Event(1, e, principal, associations);
      }
    }
    // The FAMC from a family where the first partner's link is a birth link is written first
    // (false sorts before true); only the first partner's link is consulted.
    foreach (var (family, child) in _childIn.GetValueOrDefault(person.Id, [])
        .OrderBy(c => c.Item2.FromPartner1?.Pedigree != "BIRTH")) {
      ChildOf(family, child);
    }
    // FAMS in the planned order: couples by their stored order, then other families in planning
    // order.
    foreach (var (family, _) in _partnerIn.GetValueOrDefault(person.Id, []).OrderBy(p => p.Item2)) {
      _w.Pointer(1, "FAMS", family.Xref);
    }
    if (!protect) {
      foreach (var association in _data.Associations.GetValueOrDefault(person.Id, [])) {
        if (Hidden(association.Private)) {
          _privateLeftOut++;
        } else {
          associations.Add((association.AssociateId, association.Role, association.RolePhrase, association.Id));
        }
      }
      foreach (var (target, role, phrase, link) in associations) {
        _w.Pointer(1, "ASSO", _personX[target]);
        Role(2, role, phrase);
        if (link is { } a) {
          Citations(2, "association", a);
          Notes(2, "association", a);
          Kept(2, "association", a);
        }
      }
      Citations(1, "person", person.Id);
      Notes(1, "person", person.Id);
      MediaLinks(1, "person", person.Id);
      WebLinks(1, "person", person.Id);
      Identifiers(1, "person", person.Id);
      TagsAndTasks(1, "person", person.Id);
    }
    // A protected person's record ends with its family links: no _LIVING, UID or change dates.
    if (protect) {
      return;
    }
    // _LIVING is written only for a recorded flag, never for a derived one.
    if (person.Living is { } living) {
      _w.Line(1, "_LIVING", living ? "Y" : "N");
    }
    RecordEnd(person.Id, "person", person.Created, person.Updated);
  }

  private void FamilyRecord(Family family) {
    _w.Line(0, "FAM", null, family.Xref);
    // Null for sibling groups, for parents who are no couple and for couples missing from the
    // data.
    var couple = family.CoupleId is { } coupleId ? _data.Couples.GetValueOrDefault(coupleId) : null;
    // A couple's own details go out only when the couple is not private and neither partner is
    // protected, so a protected person's marriage does not show through the family.
    var details = couple is not null && !Hidden(couple.Private) && !family.Partners().Any(_protected.Contains);
    // A private couple under protection is counted, and its details are left out.
    if (couple is not null && Hidden(couple.Private)) {
      _privateLeftOut++;
    }
    if (details) {
      Restriction(1, couple!.Private, couple.Locked);
    }
    // A family that is a sibling group, parents without a couple, or a couple each get their own
    // marker tags.
    if (family.SiblingGroupId is not null) {
      Optional(1, "_SIBK", family.SiblingKind);
    } else if (couple is null) {
      // Parents who share children but are no couple.
      _w.Line(1, "_PARENTS", "Y");
    } else if (details) {
      // "unknown" is the default couple type and is not written.
      if (couple.Type != "unknown") {
        _w.Line(1, "_CTYPE", couple.Type);
      }
      Optional(1, "_CSTAT", couple.Status);
    }
    // HUSB is the man and WIFE the woman where the sexes say so the other way round; otherwise
    // the partners keep their order.
    var swapped = IsSex(family.Partner1, "F") && !IsSex(family.Partner2, "F")
        || IsSex(family.Partner2, "M") && !IsSex(family.Partner1, "M");
    if ((swapped ? family.Partner2 : family.Partner1) is { } husband) {
      _w.Pointer(1, "HUSB", _personX[husband]);
    }
    if ((swapped ? family.Partner1 : family.Partner2) is { } wife) {
      _w.Pointer(1, "WIFE", _personX[wife]);
    }
    foreach (var child in family.Children) {
      _w.Pointer(1, "CHIL", _personX[child.PersonId]);
      // The per-parent tags follow the swap, so _FREL always describes the HUSB parent's link.
      ChildLink("_FREL", "_FSTAT", swapped ? child.FromPartner2 : child.FromPartner1);
      ChildLink("_MREL", "_MSTAT", swapped ? child.FromPartner1 : child.FromPartner2);
    }
    // Without details, a family ends after its children: no events, citations, UID or change
    // dates.
    if (!details) {
      return;
    }
    foreach (var (e, participant) in CoupleEvents(couple!.Id)) {
      Event(1, e, participant, null);
    }
    Citations(1, "couple", couple.Id);
    Notes(1, "couple", couple.Id);
    MediaLinks(1, "couple", couple.Id);
    WebLinks(1, "couple", couple.Id);
    Identifiers(1, "couple", couple.Id);
    TagsAndTasks(1, "couple", couple.Id);
    RecordEnd(couple.Id, "couple", couple.Created, couple.Updated);

    // Each parent's own link with the child under its CHIL line: the status in both versions, and
    // in 5.5.1, whose FAMC carries a single PEDI, a relation other than birth as its word.
    void ChildLink(string relationTag, string statusTag, GedcomExportData.ParentChild? link) {
      // A child with no link from this partner gets nothing under CHIL.
      if (link is null) {
        return;
      }
      // A birth link needs no word in 5.5.1; GEDCOM 7 carries the relation on FAMC PEDI instead.
      if (!_seven && link.Pedigree != "BIRTH") {
        _w.Line(2, relationTag, RelationWord(link));
      }
      Optional(2, statusTag, link.Status);
    }
  }

  private IEnumerable<(GedcomExportData.Event Event, GedcomExportData.Participant Principal)> OwnEvents(Guid personId) =>
      _ownEvents.Value.GetValueOrDefault(personId) ?? [];

  private static int ByDate(GedcomExportData.Event a, GedcomExportData.Event b) {
    // Undated events sort last; ties fall to type, then to the date text, then to id, so the order
    // is total and repeatable.
    var c = (a.DateSort ?? int.MaxValue).CompareTo(b.DateSort ?? int.MaxValue);
    if (c == 0) {
      c = string.CompareOrdinal(a.Type, b.Type);
    }
    if (c == 0) {
      c = string.CompareOrdinal(a.DatePhrase ?? a.DateValue, b.DatePhrase ?? b.DateValue);
    }
    return c == 0 ? a.Id.CompareTo(b.Id) : c;
  }

  /// <summary>
  /// Only principal participants that are persons count as owning an event.
  /// </summary>
  private Dictionary<Guid, List<(GedcomExportData.Event Event, GedcomExportData.Participant Principal)>> ReadOwnEvents() {
    var result = new Dictionary<Guid, List<(GedcomExportData.Event, GedcomExportData.Participant)>>();
    foreach (var (eventId, participants) in _data.ParticipantsOfEvent) {
      var e = _data.Events[eventId];
      foreach (var participant in participants.Where(p => p.PersonId != null
          && p.Role == "_PRIN")) {
        if (!result.TryGetValue(participant.PersonId!.Value, out var list)) {
          result[participant.PersonId!.Value] = list = [];
        }
        list.Add((e, participant));
      }
    }
    foreach (var list in result.Values) {
      list.Sort((a, b) => ByDate(a.Item1, b.Item1));
    }
    return result;
  }

  private void Name(GedcomExportData.Name name, bool details) {
    // The stored full text, or the parts joined by NameValue.
    _w.Line(1, "NAME", NameValue(name));
    // TYPE is left out only for a plain birth name with no phrase.
    if (name.Type != "BIRTH" || name.TypePhrase is not null) {
      // 5.5.1 has no OTHER, so its phrase, or "other", stands as the TYPE text; other types are
      // lowercased there.
      if (name.Type == "OTHER" && !_seven) {
        _w.Line(2, "TYPE", name.TypePhrase ?? "other");
      } else {
        _w.Line(2, "TYPE", _seven ? name.Type : name.Type.ToLowerInvariant());
        if (_seven) {
          Optional(3, "PHRASE", name.TypePhrase);
        }
      }
    }
    Optional(2, "NPFX", name.Prefix);
    Optional(2, "GIVN", name.Given);
    Optional(2, "NICK", name.Nickname);
    Optional(2, "SPFX", name.SurnamePrefix);
    Optional(2, "SURN", name.Surname);
    Optional(2, "NSFX", name.Suffix);
    // Protected persons stop here, with only the name's parts written.
    if (!details) {
      return;
    }
    if (name.Form != "normalized") {
      _w.Line(2, "_NFORM", name.Form);
    }
    Optional(2, "_LANG", name.Language);
    Date(2, "_DATE", name.DateValue, name.DatePhrase);
    Citations(2, "person_name", name.Id);
    Notes(2, "person_name", name.Id);
    Kept(2, "person_name", name.Id);
  }

  /// <summary>The NAME line of a name: the stored text where there is one, otherwise the parts
  /// joined.</summary>
  private static string NameValue(GedcomExportData.Name name) {
    // Stored text wins whenever it is non-empty.
    if (name.Text is { Length: > 0 } text) {
      return text;
    }
    // With parts P, G, SP, S and X, the parts join as "P G /SP S/ X"; without a surname, "P G X";
    // blank parts drop out.
    var given = string.Join(" ", new[] { name.Prefix, name.Given }.Where(p => !string.IsNullOrWhiteSpace(p)));
    var surname = string.Join(" ", new[] { name.SurnamePrefix, name.Surname }.Where(p => !string.IsNullOrWhiteSpace(p)));
    var core = surname.Length > 0 ? $"{given} /{surname}/" : given;
    return string.Join(" ", new[] { core, name.Suffix }.Where(p => !string.IsNullOrWhiteSpace(p))).Trim();
  }

  private void ChildOf(Family family, FamilyChild child) {
    // GEDCOM has a single PEDI per FAMC, so the two parents' links are merged into one.
    _w.Pointer(1, "FAMC", family.Xref);
    var links = new[] { child.FromPartner1, child.FromPartner2 }.OfType<GedcomExportData.ParentChild>().ToList();
    if (links.Count == 0) {
      return;
    }
    // The most birth-like link sets the PEDI; for example, BIRTH from one parent and ADOPTED from
    // the other gives birth.
    var link = links.OrderBy(l => PedigreeRank(l.Pedigree)).First();
    // PEDI is written only when some link is not birth, so an all-birth child gets no PEDI.
    if (link.Pedigree != "BIRTH" || links.Exists(l => l.Pedigree != "BIRTH")) {
      // In 5.5.1, step, guardian and other relations give no value, and no PEDI line is written
      // for them.
      var (written, phrase) = Pedigree(link);
      if (written is not null) {
        _w.Line(2, "PEDI", written);
        if (_seven) {
          Optional(3, "PHRASE", phrase);
        }
      }
    }
    // The most doubtful status wins: DISPROVEN, then CHALLENGED, then PROVEN; a null ranks last
    // and suppresses STAT only when every link lacks one.
    var status = links.Select(l => l.Status).OrderBy(s => s switch {
      "DISPROVEN" => 0,
      "CHALLENGED" => 1,
      "PROVEN" => 2,
      _ => 3
    }).First();
    if (status is not null) {
      _w.Line(2, "STAT", _seven ? status : status.ToLowerInvariant());
    }
    foreach (var l in links) {
      Notes(2, "parent_child", l.Id);
      // Citations on parent-child links have no place on FAMC and are counted as left out.
      if (_data.CitationRefs.ContainsKey(("parent_child", l.Id))) {
        LeaveOut("link_citations", _data.CitationRefs[("parent_child", l.Id)].Count);
      }
    }
  }

  /// <summary>
  /// Lower numbers are closer to birth; unknown pedigrees rank last.
  /// </summary>
  private static int PedigreeRank(string pedigree) => pedigree switch {
    "BIRTH" => 0,
    "ADOPTED" => 1,
    "FOSTER" => 2,
    "_STEP" => 3,
    "_GUARDIAN" => 4,
    "SEALING" => 5,
    _ => 6
  };

  /// <summary>The relationship as wire element and phrase.</summary>
  private (string? Value, string? Phrase) Pedigree(GedcomExportData.ParentChild link) => link.Pedigree switch {
    "BIRTH" or "ADOPTED" or "FOSTER" or "SEALING" =>
        _seven ? (link.Pedigree, link.Phrase) : (link.Pedigree.ToLowerInvariant(), null),
    "_STEP" => _seven ? ("OTHER", "Step") : (null, null),
    "_GUARDIAN" => _seven ? ("OTHER", "Guardian") : (null, null),
    _ => _seven ? ("OTHER", link.Phrase) : (null, null)
  };

  /// <summary>The relationship as a word.</summary>
  private static string RelationWord(GedcomExportData.ParentChild link) => link.Pedigree switch {
    "BIRTH" => "Birth",
    "ADOPTED" => "Adopted",
    "FOSTER" => "Foster",
    "SEALING" => "Sealing",
    "_STEP" => "Step",
    "_GUARDIAN" => "Guardian",
    _ => link.Phrase ?? "Other"
  };

  private void Event(int level, GedcomExportData.Event e, GedcomExportData.Participant? principal,
      List<(Guid Target, string Role, string Description, Guid? Link)>? associations) {
    // A private event under protection is dropped and counted.
    if (Hidden(e.Private)) {
      _privateLeftOut++;
      return;
    }
    var type = _data.EventTypes.GetValueOrDefault(e.Type);
    // Underscore types are custom, except _MILT, which is written under its own tag.
    var custom = e.Type.StartsWith('_') && e.Type != "_MILT";
    // A custom type becomes FACT when its definition says attribute, otherwise EVEN.
    var writtenTag = custom
        ? type?.IsAttribute == true ? "FACT" : "EVEN"
        : e.Type;
    // 5.5.1 cannot say an event did not happen, and GEDCOM 7's NO takes only standard tags; other
    // cases are dropped and counted.
    if (!e.Occurred) {
      if (!_seven || custom) {
        LeaveOut("not_happened");
        return;
      }
      _w.Line(level, "NO", writtenTag);
      Date(level + 1, "DATE", e.DateValue, e.DatePhrase);
      Notes(level + 1, "event", e.Id);
      Citations(level + 1, "event", e.Id);
      _events++;
      return;
    }
    // The place is computed before the tag line, because it decides whether the line needs a
    // value.
    var place = PlaceText(e.PlaceId, e.PlaceRecorded, e.DateMin, e.DateMax);
    bool attribute = (type?.IsAttribute ?? false)
        || writtenTag is "EVEN" or "FACT";
    // Attributes carry their value. An event with no date, phrase or place gets "Y" to assert it
    // happened; for example, a bare BIRT is written "1 BIRT Y".
    var value = attribute ? e.Value : e.DateValue is null && e.DatePhrase is null && place is null ? "Y" : null;
    _w.Line(level, writtenTag, value);
    if (!attribute) {
      // An event's own value has no standard place and goes in _VALUE.
      Optional(level + 1, "_VALUE", e.Value);
    }
    // Custom types name themselves in TYPE; for example, type name T with descriptor D gives "T:
    // D", and T alone without a descriptor. Standard types use only the descriptor.
    var typeValue = !custom ? e.Descriptor : e.Descriptor is null ? type?.Name ?? e.Type : (type?.Name ?? e.Type) + ": " + e.Descriptor;
    Optional(level + 1, "TYPE", typeValue);
    Date(level + 1, "DATE", e.DateValue, e.DatePhrase);
    if (place is not null) {
      _w.Line(level + 1, "PLAC", place);
      // MAP is written only when the stored place has both coordinates.
      if (e.PlaceId is { } placeId && _data.Places.TryGetValue(placeId, out var stored)
          && stored.Latitude is { } lat && stored.Longitude is { } longitude) {
        _w.Line(level + 2, "MAP");
        _w.Line(level + 3, "LATI", Coordinate(lat, 'N', 'S'));
        _w.Line(level + 3, "LONG", Coordinate(longitude, 'E', 'W'));
      }
    }
    Optional(level + 1, "ADDR", e.Address);
    Optional(level + 1, "AGNC", e.Agency);
    Optional(level + 1, "RELI", e.Religion);
    Optional(level + 1, "CAUS", e.Cause);
    var age = principal?.Age;
    // Only an age attached to a person participant is written.
    if (age is not null && principal!.PersonId is not null) {
      Age(level + 1, age);
    }
    Restriction(level + 1, e.Private, e.Locked);
    // The other participants come after the core event details and before its citations.
    Others(level + 1, e, principal, associations);
    Citations(level + 1, "event", e.Id);
    Notes(level + 1, "event", e.Id);
    MediaLinks(level + 1, "event", e.Id);
    WebLinks(level + 1, "event", e.Id);
    Optional(level + 1, "_DESC", e.Description);
    Optional(level + 1, "_PLACE_DETAIL", e.PlaceDetail);
    Optional(level + 1, "_CONFIDENCE", e.Confidence);
    Optional(level + 1, "_POSITION", principal?.Position);
    // Marks the event that this principal prefers among competing versions.
    if (principal?.IsPreferred == true) {
      _w.Line(level + 1, "_PREF", "Y");
    }
    TagsAndTasks(level + 1, "event", e.Id);
    Kept(level + 1, "event", e.Id);
    _events++;
  }

  private void Others(int level, GedcomExportData.Event e, GedcomExportData.Participant? principal,
      List<(Guid Target, string Role, string Description, Guid? Link)>? associations) {
    // Writes everyone but principals, couple participants and the principal being written.
    foreach (var participant in _data.ParticipantsOfEvent.GetValueOrDefault(e.Id, [])) {
      if (participant.Role == "_PRIN" || participant.PersonId is not { } person
          || person == principal?.PersonId) {
        continue;
      }
      // Participant ages have no place here and are counted.
      if (participant.Age is not null) {
        LeaveOut("participant_ages");
      }
      // 5.5.1 has no ASSO under events, so each role becomes a person-level association described
      // as "role (event type, position)". Without a list, as for couple events, the participant is
      // not written.
      if (!_seven) {
        if (associations is not null) {
          var about = _data.EventTypes.GetValueOrDefault(e.Type)?.Name ?? e.Type;
          var description = participant.Position is null ? about : about + ", " + participant.Position;
          associations.Add((person, participant.Role,
              (participant.RolePhrase ?? RoleName(participant.Role)) + " (" + description + ")", null));
          LeaveOut("roles_as_associations");
        }
        continue;
      }
      _w.Pointer(level, "ASSO", _personX[person]);
      Role(level + 1, participant.Role, participant.RolePhrase);
      Optional(level + 1, "_POSITION", participant.Position);
      Citations(level + 1, "event_participant", participant.Id);
      Notes(level + 1, "event_participant", participant.Id);
      Kept(level + 1, "event_participant", participant.Id);
    }
  }

  /// <summary>
  /// The stored role name, or the code without its leading underscore.
  /// </summary>
  private string RoleName(string role) => _data.RoleNames.GetValueOrDefault(role) ?? role.TrimStart('_');

  private void Role(int level, string role, string? phrase) {
    // 5.5.1 RELA is free text, so the phrase or role name is written as is.
    if (!_seven) {
      _w.Line(level, "RELA", phrase ?? RoleName(role));
      return;
    }
    // Roles GEDCOM 7 knows are written as they are; any other becomes OTHER with its name in
    // PHRASE.
    if (GedcomRoles.Contains(role)) {
      _w.Line(level, "ROLE", role);
      Optional(level + 1, "PHRASE", phrase);
    } else {
      _w.Line(level, "ROLE", "OTHER");
      _w.Line(level + 1, "PHRASE", phrase ?? RoleName(role));
    }
  }

  /// <summary>An age as the GEDCOM grammar reads it; in GEDCOM 7 other wording goes in its
  /// PHRASE.</summary>
  private void Age(int level, string age) {
    // 5.5.1 takes any text. GEDCOM 7 takes it only if it matches the pattern; for example, "<3y
    // 2m" is written as is, while other wording goes into PHRASE under an empty AGE.
    if (!_seven || AgePattern().IsMatch(age)) {
      _w.Line(level, "AGE", age);
    } else {
      _w.Line(level, "AGE");
      _w.Line(level + 1, "PHRASE", age);
    }
  }

  /// <summary>
  /// The role values GEDCOM 7 accepts as they stand; Role sends every other role through OTHER.
  /// </summary>
  private static readonly HashSet<string> GedcomRoles = new(StringComparer.Ordinal)
  {
    "CHIL", "CLERGY", "FATH", "FRIEND", "GODP", "HUSB", "MOTH", "MULTIPLE", "NGHBR", "OFFICIATOR", "PARENT",
    "SPOU", "WIFE", "WITN", "OTHER"
  };

  /// <summary>An age as stored — "3y", "11m", "2w", "29d" in that order — with an optional
  /// <c>&lt;</c> or <c>&gt;</c> in front.</summary>
  [System.Text.RegularExpressions.GeneratedRegex(@"^[<>]?\s*(\d+y)?\s*(\d+m)?\s*(\d+w)?\s*(\d+d)?$")]
  private static partial System.Text.RegularExpressions.Regex AgePattern();

  /// <summary>
  /// The sign becomes the hemisphere letter, with up to six decimals in invariant culture; for
  /// example, -12.5 with 'E'/'W' gives "W12.5".
  /// </summary>
  private static string Coordinate(double degrees, char positive, char negative) =>
      (degrees < 0 ? negative : positive) + Math.Abs(degrees).ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);

  /// <summary>The text of a place as the chosen place style shows it, falling back on the text
  /// as recorded.</summary>
  private string? PlaceText(Guid? placeId, string? recorded, int? min, int? max) {
    // Without a stored place only the recorded text is available; the style's Pick chooses between
    // the two.
    var place = placeId is { } id ? _data.Places.GetValueOrDefault(id) : null;
    var display = place is null ? null : PlaceDisplay.Show(place, placeId, recorded, min, max, _placeStyle).Linked;
    return _placeStyle.Pick(display, recorded);
  }

  private bool IsSex(Guid? person, string sex) =>
      person is { } id && _data.PersonById.TryGetValue(id, out var record) && record.Sex == sex;

  private IEnumerable<(GedcomExportData.Event Event, GedcomExportData.Participant Principal)> CoupleEvents(Guid coupleId) =>
      _coupleEvents.Value.GetValueOrDefault(coupleId) ?? [];

  private Dictionary<Guid, List<(GedcomExportData.Event, GedcomExportData.Participant)>> ReadCoupleEvents() {
    var result = new Dictionary<Guid, List<(GedcomExportData.Event, GedcomExportData.Participant)>>();
    foreach (var (eventId, participants) in _data.ParticipantsOfEvent) {
      // Any participant carrying a couple id counts, whatever its role.
      foreach (var participant in participants.Where(p => p.CoupleId != null)) {
        if (!result.TryGetValue(participant.CoupleId!.Value, out var list)) {
          result[participant.CoupleId!.Value] = list = [];
        }
        list.Add((_data.Events[eventId], participant));
      }
    }
    foreach (var list in result.Values) {
      list.Sort((a, b) => ByDate(a.Item1, b.Item1));
    }
    return result;
  }

  private void SourceRecord(GedcomExportData.Source s) {
    _w.Line(0, "SOUR", null, _sourceX[s.Id]);
    // Events the source records, written under DATA together with its agency.
    var events = _data.SourceEvents.GetValueOrDefault(s.Id) ?? [];
    if (events.Count > 0 || s.Agency is not null) {
      _w.Line(1, "DATA");
      foreach (var e in events) {
        // An EVEN line is written even when it has no event types, because DATE and PLAC hang
        // under it.
        _w.Line(2, "EVEN", e.EventTypes ?? "");
        Date(3, "DATE", e.DateValue, e.DatePhrase);
        Optional(3, "PLAC", PlaceText(e.PlaceId, e.PlaceRecorded, e.DateMin, e.DateMax));
      }
      Optional(2, "AGNC", s.Agency);
    }
    Optional(1, "AUTH", s.Author);
    _w.Line(1, "TITL", s.Title);
    Optional(1, "ABBR", s.Abbreviation);
    Optional(1, "PUBL", s.Publication);
    foreach (var link in _data.SourceRepositories.GetValueOrDefault(s.Id, [])) {
      // Repositories without an xref are skipped.
      if (!_repositoryX.TryGetValue(link.RepositoryId, out var xref)) {
        continue;
      }
      _w.Pointer(1, "REPO", xref);
      // MEDI hangs under CALN, so an empty CALN is written when only a medium is known.
      if (link.CallNumber is not null || link.Medium is not null) {
        _w.Line(2, "CALN", link.CallNumber ?? "");
        if (link.Medium is { } medium) {
          if (_seven) {
            _w.Line(3, "MEDI", medium);
            Optional(4, "PHRASE", link.MediumPhrase);
          } else {
            // 5.5.1 uses lowercased enumeration words, and its phrase in place of OTHER.
            _w.Line(3, "MEDI", medium == "OTHER" ? link.MediumPhrase ?? "other" : medium.ToLowerInvariant());
          }
        }
      }
    }
    Notes(1, "source", s.Id);
    MediaLinks(1, "source", s.Id);
    WebLinks(1, "source", s.Id);
    Identifiers(1, "source", s.Id);
    Optional(1, "_PUBLISHER", s.Publisher);
    Optional(1, "_STYPE", s.Type);
    Optional(1, "_CLASS", s.Classification);
    TagsAndTasks(1, "source", s.Id);
    // A private source written because protection is off loses its mark, which is counted.
    if (s.Private) {
      LeaveOut("privacy_marks");
    }
    RecordEnd(s.Id, "source", s.Created, s.Updated);
  }

  private void RepositoryRecord(GedcomExportData.Repository r) {
    _w.Line(0, "REPO", null, _repositoryX[r.Id]);
    _w.Line(1, "NAME", r.Name);
    Optional(1, "ADDR", r.Address);
    Optional(1, "PHON", r.Phone);
    Optional(1, "EMAIL", r.Email);
    WebLinks(1, "repository", r.Id);
    Notes(1, "repository", r.Id);
    Identifiers(1, "repository", r.Id);
    Optional(1, "_RTYPE", r.Type);
    Optional(1, "_DESC", r.Description);
    TagsAndTasks(1, "repository", r.Id);
    RecordEnd(r.Id, "repository", r.Created, r.Updated);
  }

  private void Citations(int level, string entityType, Guid id) {
    foreach (var reference in _data.CitationRefs.GetValueOrDefault((entityType, id), [])) {
      // A citation is skipped when it is unknown, when its source was not numbered, or when it is
      // private under protection.
      if (!_data.Citations.TryGetValue(reference.CitationId, out var citation)
          || !_sourceX.TryGetValue(citation.SourceId, out var sourceXref) || Hidden(citation.Private)) {
        // Only skips caused by privacy are counted as privately left out.
        if (citation is not null && (Hidden(citation.Private) || _hiddenSources.Contains(citation.SourceId))) {
          _privateLeftOut++;
        }
        continue;
      }
      // A private citation that is written anyway loses its privacy mark.
      if (citation.Private) {
        LeaveOut("privacy_marks");
      }
      _w.Pointer(level, "SOUR", sourceXref);
      Optional(level + 1, "PAGE", citation.Page);
      // DATA is written only when it has a date, phrase or transcription to hold.
      if (citation.DateValue is not null || citation.DatePhrase is not null || citation.Transcription is not null) {
        _w.Line(level + 1, "DATA");
        Date(level + 2, "DATE", citation.DateValue, citation.DatePhrase);
        Optional(level + 2, "TEXT", citation.Transcription);
      }
      // Quality is written as an invariant number.
      if (reference.Quality is { } quality) {
        _w.Line(level + 1, "QUAY", quality.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
      Notes(level + 1, "citation", citation.Id);
      Notes(level + 1, "citation_ref", reference.Id);
      MediaLinks(level + 1, "citation", citation.Id);
      MediaLinks(level + 1, "citation_ref", reference.Id);
      WebLinks(level + 1, "citation", citation.Id);
      Optional(level + 1, "_FIELD", reference.Field);
      Optional(level + 1, "_INFTYPE", reference.InformationType);
      Optional(level + 1, "_EVTYPE", reference.EvidenceType);
      Optional(level + 1, "_ACCESSED", citation.Accessed);
      if (citation.InformantName is not null || citation.InformantPerson is not null) {
        _w.Line(level + 1, "_INFORMANT", citation.InformantName ?? "");
        if (citation.InformantPerson is { } informant) {
          _w.Pointer(level + 2, "_INDI", _personX[informant]);
        }
        Optional(level + 2, "_RELA", citation.InformantRelation);
      }
      if (citation.Contemporary is { } contemporary) {
        _w.Line(level + 1, "_CONTEMPORARY", contemporary ? "Y" : "N");
      }
      // Kept fragments of the citation and of this particular reference are written under the SOUR
      // pointer.
      Kept(level, "citation", citation.Id);
      Kept(level, "citation_ref", reference.Id);
    }
  }

  private void Notes(int level, string entityType, Guid id) {
    foreach (var noteId in _data.NoteRefs.GetValueOrDefault((entityType, id), [])) {
      // Note ids without a loaded note are skipped silently.
      if (!_data.Notes.TryGetValue(noteId, out var note)) {
        continue;
      }
      if (Hidden(note.Private)) {
        _privateLeftOut++;
        continue;
      }
      // Shared notes become pointers, SNOTE in GEDCOM 7. Either way the note is marked used, so
      // Write emits its record once.
      if (_noteX.TryGetValue(noteId, out var xref)) {
        _usedNotes.Add(noteId);
        _w.Pointer(level, _seven ? "SNOTE" : "NOTE", xref);
      } else {
        _usedNotes.Add(noteId);
        // A note used once is written in full at the place it is used.
        _w.Line(level, "NOTE", note.Text);
        NoteDetails(level + 1, note);
        Kept(level, "note", note.Id);
      }
    }
  }

  private void NoteRecord(GedcomExportData.Note note, string xref) {
    // The text goes on the record line itself, in GEDCOM 7 as SNOTE.
    _w.Line(0, _seven ? "SNOTE" : "NOTE", note.Text, xref);
    NoteDetails(1, note);
    Identifiers(1, "note", note.Id);
    RecordEnd(note.Id, "note", note.Created, note.Updated);
  }

  private void NoteDetails(int level, GedcomExportData.Note note) {
    // GEDCOM 7 has LANG on notes; 5.5.1 needs the extension tag.
    if (_seven) {
      Optional(level, "LANG", note.Language);
    } else {
      Optional(level, "_LANG", note.Language);
    }
    // "general" is the default note type and is not written.
    if (note.Type != "general") {
      _w.Line(level, "_NTYPE", note.Type);
    }
    if (note.Private) {
      LeaveOut("privacy_marks");
    }
    Citations(level, "note", note.Id);
  }

  private void MediaLinks(int level, string entityType, Guid id) {
    foreach (var reference in _data.MediaRefs.GetValueOrDefault((entityType, id), [])) {
      // A reference to media without an xref, such as private media under protection, is counted
      // as left out for privacy.
      if (!_mediaX.TryGetValue(reference.MediaId, out var xref)) {
        _privateLeftOut++;
        continue;
      }
      // Marks the media used, so its record is written and its files are copied.
      _usedMedia.Add(reference.MediaId);
      _w.Pointer(level, "OBJE", xref);
      if (reference.Caption is not null) {
        // 5.5.1 has no caption on a media link, so one is counted as lost.
        if (_seven) {
          _w.Line(level + 1, "TITL", reference.Caption);
        } else {
          LeaveOut("captions");
        }
      }
      // The crop is stored as fractions of the displayed image. GEDCOM 7's CROP wants pixels, so
      // it is scaled by the first file's size, with width and height swapped for a 90 or 270
      // degree rotation. For example, x=0.25 on an 800x600 file rotated 90 gives LEFT 150.
      if (reference is { CropX: { } x, CropY: { } y, CropWidth: { } width, CropHeight: { } height }) {
        if (_seven) {
          var file = FirstFile(reference.MediaId);
          if (file?.Width is { } width2 && file.Height is { } height2) {
            var (displayWidth, displayHeight) = file.Orientation is 90 or 270 ? (height2, width2) : (width2, height2);
            _w.Line(level + 1, "CROP");
            _w.Line(level + 2, "TOP", Pixels(y * displayHeight));
            _w.Line(level + 2, "LEFT", Pixels(x * displayWidth));
            _w.Line(level + 2, "HEIGHT", Pixels(height * displayHeight));
            _w.Line(level + 2, "WIDTH", Pixels(width * displayWidth));
          }
        }
        // The fractions are also kept as they are in _FRAME, in both versions.
        _w.Line(level + 1, "_FRAME", string.Join(" ",
            new[] { x, y, width, height }.Select(v => v.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture))));
      }
      if (reference.IsPrimary) {
        _w.Line(level + 1, "_PRIM", "Y");
      }
    }
  }

  /// <summary>
  /// Rounds to the nearest whole pixel with .NET's default to-even rule, so 2.5 becomes 2.
  /// </summary>
  private static string Pixels(double value) => ((int)Math.Round(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);

  private GedcomExportData.MediaFile? FirstFile(Guid mediaId) =>
      _data.MediaFiles.GetValueOrDefault(mediaId)?.FirstOrDefault();

  private void MediaRecord(GedcomExportData.Media item) {
    _w.Line(0, "OBJE", null, _mediaX[item.Id]);
    // RESN comes before the FILE lines.
    Restriction(1, item.Private, item.Locked);
    var files = _data.MediaFiles.GetValueOrDefault(item.Id) ?? [];
    for (var i = 0; i < files.Count; i++) {
      var file = files[i];
      _w.Line(1, "FILE", FilePath(item.Id, i, file));
      _w.Line(2, "FORM", Format(file));
      // The first file takes the media title, falling back to its own title; later files keep only
      // their own title.
      Optional(2, "TITL", i == 0 ? item.Title ?? file.Title : file.Title);
    }
    var web = _data.WebLinks.GetValueOrDefault(("media", item.Id)) ?? [];
    // Image web links stand in as FILE lines only for media with no stored files; otherwise they
    // are written as WWW below.
    var webInFiles = web.Where(l => l.Type == "image").ToList();
    if (files.Count == 0) {
      foreach (var link in webInFiles.ToList()) {
        var location = link.Url;
        _w.Line(1, "FILE", location);
        _w.Line(2, "FORM", MimeType(location) ?? "application/octet-stream");
        Optional(2, "TITL", item.Title);
      }
    }
    Optional(1, "_DSCR", item.Description);
    Date(1, "_DATE", item.DateValue, item.DatePhrase);
    Optional(1, "_PLAC", PlaceText(item.PlaceId, item.PlaceRecorded, item.DateMin, item.DateMax));
    Citations(1, "media", item.Id);
    Notes(1, "media", item.Id);
    foreach (var link in web.Where(l => l.Type != "image" || files.Count > 0)) {
      _w.Line(1, "WWW", link.Url);
    }
    Identifiers(1, "media", item.Id);
    TagsAndTasks(1, "media", item.Id);
    // Tells RecordEnd that FILE lines were written, which chooses the tags handed to the kept
    // fragments.
    RecordEnd(item.Id, "media", item.Created, item.Updated, writesFiles: files.Count > 0);
  }

  private string FilePath(Guid mediaId, int index, GedcomExportData.MediaFile file) {
    var name = _mediaPaths.GetValueOrDefault((mediaId, index)) ?? SafeFileName(file.FileName);
    // Without copied media the bare name is written; otherwise "media/name" in an archive, or the
    // folder beside the file and the name.
    var path = !_options.IncludeMediaFiles ? name
        : _options.IsArchive ? "media/" + name
        : GedcomExportOptions.MediaFolderName(_fileName) + "/" + name;
    // GEDCOM 7 FILE is a URI; a space or an accent in a file name has to travel escaped, once.
    return _seven ? string.Join("/", path.Split('/').Select(Uri.EscapeDataString)) : path;
  }

  private string Format(GedcomExportData.MediaFile file) {
    // The extension without its dot, lowercased, for 5.5.1's format word.
    var extension = Path.GetExtension(file.FileName).TrimStart('.').ToLowerInvariant();
    if (_seven) {
      // GEDCOM 7 wants a media type: the stored one, the one the name implies, or a generic binary
      // type.
      return file.MimeType ?? MimeType(file.FileName) ?? "application/octet-stream";
    }
    // The 5.5.1 forms use the short jpg and tif spellings, and "unknown" for a name without an
    // extension.
    return extension switch {
      "jpeg" => "jpg",
      "tiff" => "tif",
      "" => "unknown",
      _ => extension
    };
  }

  private static string? MimeType(string name) {
    // Drops a query string before reading the extension; for example, "page.html?x=1" yields
    // "text/html" when MediaTypes does not know the name.
    var path = name.Split('?')[0];
    return MediaTypes.MimeType(path) ?? (Path.GetExtension(path).ToLowerInvariant() is ".htm" or ".html" ? "text/html" : null);
  }

  private void TagsAndTasks(int level, string entityType, Guid id) {
    // Only tags and tasks with an xref are pointed at, and marking them used lets Write emit their
    // records.
    foreach (var tagId in _data.TagRefs.GetValueOrDefault((entityType, id), [])) {
      if (_tagX.TryGetValue(tagId, out var xref)) {
        _usedTags.Add(tagId);
        _w.Pointer(level, "_MTTAG", xref);
      }
    }
    foreach (var taskId in _data.TaskRefs.GetValueOrDefault((entityType, id), [])) {
      if (_taskX.TryGetValue(taskId, out var xref)) {
        _usedTasks.Add(taskId);
        _w.Pointer(level, "_TASK", xref);
      }
    }
  }

  private void TaskRecord(GedcomExportData.ResearchTask task) {
    _w.Line(0, "_TASK", null, _taskX[task.Id]);
    _w.Line(1, "TITL", task.Title);
    Optional(1, "_DESC", task.Description);
    _w.Line(1, "_STAT", task.Status);
    _w.Line(1, "_PRIO", task.Priority);
    Optional(1, "_RESOLUTION", task.Resolution);
    Notes(1, "research_task", task.Id);
    // Task details beyond these fields are counted as left out.
    if (task.HasMore) {
      LeaveOut("task_details");
    }
  }

  private void HistoryRecord(GedcomExportData.OwnHistory own, string xref) {
    // History entries carry their own date and place but no UID or change dates.
    _w.Line(0, "_HIST", null, xref);
    _w.Line(1, "TITL", own.Title);
    Date(1, "DATE", own.DateValue, own.DatePhrase);
    Optional(1, "PLAC", PlaceText(own.PlaceId, own.PlaceRecorded, own.DateMin, own.DateMax));
    Optional(1, "_REGION", own.Region);
    Optional(1, "_DESC", own.Description);
  }

  private void SearchRecord(GedcomExportData.OnlineSearch search, string xref) {
    _w.Line(0, "_SRCH", null, xref);
    _w.Line(1, "NAME", search.Name);
    _w.Line(1, "_TMPL", search.Template);
    // The year margin is written as an invariant number.
    _w.Line(1, "_MARGIN", search.YearMargin.ToString(System.Globalization.CultureInfo.InvariantCulture));
    // "utf-8" is the default encoding and is not written.
    if (search.Encoding != "utf-8") {
      _w.Line(1, "_ENC", search.Encoding);
    }
    if (search.ShippedId is { } shipped) {
      _w.Line(1, "_SHIPPED", shipped);
      // The shipped template sits under _SHIPPED, one level deeper.
      Optional(2, "_TMPL", search.ShippedTemplate);
    }
    if (search.Hidden) {
      _w.Line(1, "_HIDDEN", "Y");
    }
  }

  private void CollectionRecord(GedcomExportData.Collection collection) {
    // A collection holds media or, for any other type, sources.
    var xrefs = collection.Type == "media" ? _mediaX : _sourceX;
    // Only members that were written are listed; media members must also be in _usedMedia, which
    // is complete because media records come first.
    var members = collection.Items.Where(i => xrefs.ContainsKey(i) && (collection.Type != "media" || _usedMedia.Contains(i))).ToList();
    // Collections are numbered C1, C2, … by their position in the list.
    _w.Line(0, "_COLL", null, "C" + (_data.Collections.IndexOf(collection) + 1));
    _w.Line(1, "NAME", collection.Name);
    _w.Line(1, "TYPE", collection.Type);
    Optional(1, "_DESC", collection.Description);
    foreach (var member in members) {
      _w.Pointer(1, "_ITEM", xrefs[member]);
    }
  }

  private void Optional(int level, string tag, string? value) {
    // Null, empty and whitespace values produce no line.
    if (!string.IsNullOrWhiteSpace(value)) {
      _w.Line(level, tag, value);
    }
  }

  private void Date(int level, string tag, string? value, string? phrase) {
    // A value with neither a date nor a phrase writes no line.
    if (value is null && phrase is null) {
      return;
    }
    if (_seven) {
      // GEDCOM 7 always writes the date line, empty when only a phrase exists, with the phrase
      // below it.
      _w.Line(level, tag, value ?? "");
      Optional(level + 1, "PHRASE", phrase);
      return;
    }
    // 5.5.1 marks a Julian date with the calendar escape instead of a keyword.
    var formatted = value?.Replace("JULIAN ", "@#DJULIAN@ ", StringComparison.Ordinal);
    if (formatted is null) {
      // A phrase with no date becomes "(phrase)".
      _w.Line(level, tag, "(" + phrase + ")");
    } else if (phrase is null) {
      _w.Line(level, tag, formatted);
    } else if (!formatted.Contains(' ', StringComparison.Ordinal) || char.IsAsciiDigit(formatted[0]) || formatted.StartsWith('@')) {
      _w.Line(level, tag, $"INT {formatted} ({phrase})");
    } else {
      _w.Line(level, tag, formatted);
      LeaveOut("phrase_lost");
    }
  }

  private void Restriction(int level, bool isPrivate, bool locked) {
    var values = new List<string>();
    if (locked) {
      values.Add(_seven ? "LOCKED" : "locked");
    }
    if (isPrivate) {
      values.Add(_seven ? "PRIVACY" : "privacy");
    }
    if (values.Count > 0) {
      // GEDCOM 7 lists both flags; 5.5.1 takes one value, so privacy wins over locked.
      _w.Line(level, "RESN", _seven ? string.Join(", ", values) : values[^1]);
    }
  }

  private void WebLinks(int level, string entityType, Guid id) {
    foreach (var link in _data.WebLinks.GetValueOrDefault((entityType, id), [])) {
      _w.Line(level, "WWW", link.Url);
    }
  }

  private void Identifiers(int level, string entityType, Guid id) {
    foreach (var other in _data.Identifiers.GetValueOrDefault((entityType, id), [])) {
      switch (other.Kind) {
        case "REFN":
          _w.Line(level, "REFN", other.Value);
          Optional(level + 1, "TYPE", other.Type);
          break;
        case "EXID":
          // A UID kept as an external identifier becomes UID in GEDCOM 7 and _UID in 5.5.1.
          if (other.Type is "UID" or "_UID") {
            _w.Line(level, _seven ? "UID" : "_UID", other.Value);
          } else {
            _w.Line(level, "EXID", other.Value);
            Optional(level + 1, "TYPE", other.Type);
          }
          break;
        // GEDCOM 7 has no RIN or AFN; they are dropped and counted.
        case "RIN" or "AFN" when _seven:
          LeaveOut("old_ids");
          break;
        default:
          // Any other kind is written under its own name as the tag.
          _w.Line(level, other.Kind, other.Value);
          break;
      }
    }
  }

  /// <summary>UID and whatever was kept write at the same level, after every file reference:
  /// moved to the front they would leave the dates they describe a sibling of, not a child.</summary>
  private void RecordEnd(Guid id, string keptType, long created, long updated, bool writesFiles = false) {
    // UID first, then CHAN, then in GEDCOM 7 CREA, then kept fragments, all at level 1.
    OwnId(id);
    var kept = _data.Extras.GetValueOrDefault((keptType, id)) ?? [];
    // A record counts as changed only when its update time is later than its creation time.
    var changes = updated > created;
    // A kept CHAN takes the place of the written one while the record has not changed since; a
    // kept CREA always takes the place of the written one.
    var hasOwnChange = !changes && kept.Any(k => HasTop(k, "CHAN"));
    var hasOwnCreation = kept.Any(k => HasTop(k, "CREA"));

    void ChangeDate(string tag, long when) {
      // The stored times are Unix milliseconds.
      var stamp = DateTimeOffset.FromUnixTimeMilliseconds(when);
      _w.Line(1, tag);
      _w.Line(2, "DATE", GedcomWriter.Date(stamp));
      _w.Line(3, "TIME", _w.Time(stamp));
    }
    if (!hasOwnChange) {
      ChangeDate("CHAN", updated);
    }
    if (_seven && !hasOwnCreation) {
      ChangeDate("CREA", created);
    }
    foreach (var k in kept) {
      // Each fragment is handed the tags matching this record's state: CHAN when the record has
      // changed, FILE when it wrote its own files, and nothing otherwise. The count of pointers it
      // had to leave out is added to the tally.
      Count(_w.Kept(0, k, changes ? writesFiles ? FilesAndChanges : Changes
          : writesFiles ? Files : null));
    }
  }

  private void OwnId(Guid id) => _w.Line(1, _seven ? "UID" : "_UID", id.ToString("D"));

  private void Kept(int ownerLevel, string entityType, Guid id) {
    foreach (var k in _data.Extras.GetValueOrDefault((entityType, id)) ?? []) {
      // Fragments are placed relative to the owner's level, and their left-out pointers are
      // counted.
      Count(_w.Kept(ownerLevel, k));
    }
  }

  /// <summary>Counts the pointers a kept fragment had to leave out.</summary>
  private void Count(int keptPointersLeftOut) => LeaveOut("kept_pointers", keptPointersLeftOut);

  /// <summary>Whether a kept fragment carries its own statement of <paramref name="tag"/> at the
  /// level of its first line, so that the one the tree writes would duplicate it.</summary>
  private static bool HasTop(string gedcom, string tag) {
    // The first numbered line sets the top level; deeper lines never match. For example, in "1
    // CHAN" followed by "2 DATE", the tag CHAN is found at the top.
    int? level = null;
    foreach (var line in gedcom.Split('\n')) {
      var fields = line.TrimEnd('\r').Split(' ', 3);
      // NumberStyles.None accepts digits only, so a sign or padded number does not count as a
      // level.
      if (fields.Length >= 2 && int.TryParse(fields[0], System.Globalization.NumberStyles.None,
          System.Globalization.CultureInfo.InvariantCulture, out var n)) {
        level ??= n;
        if (n == level && fields[1] == tag) {
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Every extension tag the export may write; GEDCOM 7 headers declare each one in SCHMA.
  /// </summary>
  public static IReadOnlyList<string> ExtensionTags { get; } = new[]
  {
    "_ACCESSED", "_CLASS", "_COLL", "_COLOR", "_CONFIDENCE", "_CONTEMPORARY", "_CSTAT", "_CTYPE", "_DATE",
    "_DESC", "_ENC", "_EVTYPE", "_FIELD", "_FRAME", "_FSTAT", "_HIDDEN", "_HIST", "_INDI", "_INFORMANT",
    "_INFTYPE", "_ITEM", "_LANG", "_LIVING", "_MARGIN", "_MILT", "_MSTAT", "_NFORM", "_NTYPE", "_PARENTS",
    "_PLAC", "_PLACE_DETAIL", "_POSITION", "_PREF", "_PRIO", "_PUBLISHER", "_REGION", "_RELA", "_RESOLUTION",
    "_RTYPE", "_SHIPPED", "_SIBK", "_SRCH", "_STAT", "_STYPE", "_TASK", "_TMPL", "_VALUE"
  };

  /// <summary>
  /// Tag sets handed to the writer for kept fragments, chosen in RecordEnd by whether the record
  /// changed and writes files.
  /// </summary>
  private static readonly HashSet<string> Changes = new(StringComparer.Ordinal) { "CHAN" };
  private static readonly HashSet<string> Files = new(StringComparer.Ordinal) { "FILE" };
  private static readonly HashSet<string> FilesAndChanges = new(StringComparer.Ordinal)
      { "FILE", "CHAN" };

  /// <summary>
  /// A planned FAM record: a couple, parents who are no couple, one parent with disproven children,
  /// or a sibling group with no partners.
  /// </summary>
  private sealed class Family(string xref, Guid? coupleId, Guid? siblingGroupId, Guid? partner1, Guid? partner2) {
    public string Xref { get; } = xref;
    public Guid? CoupleId { get; } = coupleId;
    public Guid? SiblingGroupId { get; } = siblingGroupId;
    public Guid? Partner1 { get; } = partner1;
    public Guid? Partner2 { get; } = partner2;
    public string? SiblingKind { get; init; }
    /// <summary>
    /// Reordered in PlanFamilies after it is filled.
    /// </summary>
    public List<FamilyChild> Children { get; } = [];

    /// <summary>
    /// The partners that are present, in partner order.
    /// </summary>
    public IEnumerable<Guid> Partners() => new[] { Partner1, Partner2 }.OfType<Guid>();
  }

  /// <summary>
  /// Each parent link is null when that partner has no link with this child, as for every
  /// sibling-group member.
  /// </summary>
  private sealed record FamilyChild(Guid PersonId, GedcomExportData.ParentChild? FromPartner1, GedcomExportData.ParentChild? FromPartner2);
}
