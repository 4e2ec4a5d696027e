/*
 * Turns the exporter's settled plan into the files of the site. First come the page, its script
 * and its style sheet; then the media, then one script file per data set, each calling the page's
 * load function with a JSON value. The planned person list gives every person a number, and every
 * reference to a person, source, media item or place is written as an index into one of these
 * lists. Write runs its steps in a fixed order because later steps read tables that earlier ones
 * fill: media are numbered before any page cites them, and sources and places are gathered while
 * the batches are written, so their files follow.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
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
using Solnolio.Data.Search;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using SiteTexts = Solnolio.Core.Localization.Texts;

namespace Solnolio.Data.Website;

public sealed partial class WebsiteExporter
{
    /// <summary>What the writer counted of the media, for the summary.</summary>
    private sealed record WrittenMedia(int MediaFiles, int MediaLeftOut, int MediaMissing);

    /// <summary>One written media file, with its kind, its path, its thumbnail and its title.</summary>
    private sealed record SiteFile(string Kind, string Path, string? Thumbnail, string Title);

    /// <summary>
    /// Writes out the site from what the exporter has settled: who stays hidden, what they are
    /// called and what their events say.
    /// </summary>
    private sealed partial class SiteWriter(WebsiteExporter plan, string folder, MediaStore store,
        IWebsitePictures pictures, IProgress<double>? progress, CancellationToken cancellation)
    {
        /// <summary>
        /// Read through the plan once, so every query in the writer goes to the same export data
        /// the plan was built from.
        /// </summary>
        private readonly GedcomExportData _data = plan._data;
        /// <summary>
        /// Lookup by id, so a reference to a media item that is absent from the export data can be
        /// skipped rather than failing.
        /// </summary>
        private readonly Dictionary<Guid, GedcomExportData.Media> _mediaById =
            plan._data.MediaItems.ToDictionary(m => m.Id);

        /// <summary>
        /// Lookup by id, so a citation whose source is absent is skipped in CitationsOf.
        /// </summary>
        private readonly Dictionary<Guid, GedcomExportData.Source> _sourceById =
            plan._data.Sources.ToDictionary(s => s.Id);
        /// <summary>
        /// A media item's position in this list is its number on the site, and _mediaIndex maps
        /// back from id to number. The sorted sets hold person numbers, so they come out ascending
        /// and without duplicates.
        /// </summary>
        private readonly List<Guid> _media = [];
        private readonly Dictionary<Guid, int> _mediaIndex = [];
        private readonly Dictionary<Guid, SortedSet<int>> _mediaPersons = [];
        /// <summary>
        /// Keyed by media number. Each array holds one slot per stored file, and a null slot is a
        /// file that was left out or could not be written.
        /// </summary>
        private readonly Dictionary<int, SiteFile[]> _mediaFiles = [];
        /// <summary>
        /// Concurrent because portraits are drawn from several threads at once in WriteMedia.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> _portraits = [];
        /// <summary>
        /// Sources are numbered in the order they are first cited, so a source's position here is
        /// its number in the sources file.
        /// </summary>
        private readonly List<Guid> _sources = [];
        private readonly Dictionary<Guid, int> _sourceIndex = [];
        private readonly Dictionary<Guid, SortedSet<int>> _sourcePersons = [];
        /// <summary>
        /// Keyed by the exact place text under ordinal comparison, so texts that differ only in
        /// case stay as separate entries. The coordinates kept are those of the first event that
        /// named the place.
        /// </summary>
        private readonly Dictionary<string, (double? Latitude, double? Longitude, SortedSet<int> Persons)> _places =
            new(StringComparer.Ordinal);
        /// <summary>
        /// These counters are raised with Interlocked because files are written in parallel.
        /// </summary>
        private int _mediaFileCount;
        private int _mediaLeftOut;
        private int _mediaMissing;

        /// <summary>
        /// The steps must keep this order. PlanMedia numbers the media before WriteMedia writes
        /// them. The portraits drawn there are read by WritePersons. WriteBatches fills the source
        /// and place tables that WriteSources and WritePlaces then write.
        /// </summary>
        public WrittenMedia Write()
        {
            WriteSiteFiles();
            PlanMedia();
            WriteMedia();
            // Media writing takes the progress to 0.6, and the batches then carry it from there to
            // 0.9.
            progress?.Report(0.6);
            WritePersons();
            WriteSearch();
            WriteBatches();
            WriteSources();
            WritePlaces();
            WriteMediaList();
            WriteSurnames();
            WriteSite();
            return new WrittenMedia(_mediaFileCount, _mediaLeftOut, _mediaMissing);
        }

        private void WriteSiteFiles()
        {
            // Fills the page template's placeholders with HTML-encoded text, so a title containing
            // characters such as < or & cannot break the markup.
            var page = Resource("index.html")
                .Replace("{{lang}}", WebUtility.HtmlEncode(TextCatalog.Language), StringComparison.Ordinal)
                .Replace("{{title}}", WebUtility.HtmlEncode(plan._options.Title), StringComparison.Ordinal)
                .Replace("{{noscript}}", WebUtility.HtmlEncode(SiteTexts.Website.NeedsScript), StringComparison.Ordinal);
            File.WriteAllText(Path.Combine(folder, "index.html"), page);
            File.WriteAllText(Path.Combine(folder, "site.css"), Resource("site.css"));
            File.WriteAllText(Path.Combine(folder, "site.js"), Resource("site.js"));
        }

        private static string Resource(string name)
        {
            // The files ship as embedded resources named after this namespace. One that is not
            // found stops the export with an exception before anything else is written.
            using var stream = typeof(WebsiteExporter).Assembly.GetManifestResourceStream($"Solnolio.Data.Website.Site.{name}")
                ?? throw new InvalidOperationException($"The website file {name} is not in the assembly.");
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        // ---------------------------------------------------------- the pictures ------

        /// <summary>
        /// Numbers the media the site shows, those of the people shown in full, in the order of the
        /// person list, and notes whom each is shown with.
        /// </summary>
        private void PlanMedia()
        {
            // Only people with a shown record take part. Because the person list is walked in
            // order, a media item's number follows the first person to show it. For example, if
            // person 0 has media A and B and person 3 has B and C, then A is 0, B is 1 and C is 2,
            // and B notes persons {0, 3}.
            foreach (var id in plan._persons.Where(plan._records.ContainsKey))
            {
                foreach (var media in PersonMedia(id))
                {
                    if (!_mediaIndex.ContainsKey(media))
                    {
                        _mediaIndex[media] = _media.Count;
                        _media.Add(media);
                        _mediaPersons[media] = [];
                    }
                    // The person is noted even when the item was already numbered, so the set
                    // collects everyone the item is shown with.
                    _mediaPersons[media].Add(plan._index[id]);
                }
            }
        }

        /// <summary>
        /// Writes the files of every media item listed, then each shown person's portrait, several
        /// at a time.
        /// </summary>
        private void WriteMedia()
        {
            Directory.CreateDirectory(Path.Combine(folder, "media"));
            var options = new ParallelOptions { CancellationToken = cancellation };
            // One slot per media item, so each parallel iteration writes only its own slot. The
            // results are copied into the dictionary afterwards on one thread.
            var written = new SiteFile?[_media.Count][];
            Parallel.For(0, _media.Count, options, i =>
            {
                // A media item with no stored files gets an empty array and is still listed.
                var files = _data.MediaFiles.GetValueOrDefault(_media[i]) ?? [];
                // The file index passed on becomes part of the file name, so two files of one item
                // never overwrite each other.
                written[i] = [.. files.Select((file, index) => WriteFile(i, index, file))];
            });
            for (var i = 0; i < written.Length; i++) _mediaFiles[i] = written[i]!;
            // A portrait is the person's own picture cut to its region, drawn only when the site
            // lists that picture.
            Parallel.ForEach(plan._persons.Where(plan._records.ContainsKey), options, id =>
            {
                // A portrait is drawn only when the person has a picture, its media item is in the
                // export data, and PlanMedia listed it. This keeps a private or unlisted picture
                // from appearing as a portrait.
                if (plan._details.Picture(id) is not { } picture
                    || !_mediaById.TryGetValue(picture.MediaId, out var item) || IsNotListed(item)) return;
                // Drawn at size 200 as "media/p" followed by the person's number. With count:
                // false, a failure here does not add to the missing count, which tallies the media
                // files only.
                var path = Draw(picture.File, picture.Display, 200,
                    $"media/p{plan._index[id].ToString(CultureInfo.InvariantCulture)}", count: false);
                // People whose portrait could not be drawn have no entry, and WritePersons writes
                // an empty string for them.
                if (path is not null) _portraits[id] = path;
            });
        }

        /// <summary>
        /// The media of a person, of their events and of the couples the site shows them in.
        /// </summary>
        private List<Guid> PersonMedia(Guid id)
        {
            // The order is the person's own media, then those of their shown events, then those of
            // couples that ShownCouples lets through. Distinct keeps the first occurrence.
            // PlanMedia and WritePerson both call this for the same people, so every id returned
            // in WritePerson already has a number.
            var record = plan._records[id];
            var media = new List<Guid>(MediaOf("person", id));
            foreach (var e in record.Events) media.AddRange(MediaOf("event", e.Id));
            foreach (var couple in ShownCouples(id)) media.AddRange(MediaOf("couple", couple));
            return media.Distinct().ToList();
        }

        /// <summary>
        /// Keeps only references to media that exist in the export data and pass Shown. A withheld
        /// item is therefore noted in the plan's left-out set. An entity without references yields
        /// an empty sequence.
        /// </summary>
        private IEnumerable<Guid> MediaOf(string entityType, Guid id) =>
            _data.MediaRefs.GetValueOrDefault((entityType, id))?.Select(r => r.MediaId)
                .Where(m => _mediaById.TryGetValue(m, out var item) && plan.Shown(item.Id, item.Private))
            ?? [];

        private bool IsNotListed(GedcomExportData.Media m) => !_mediaIndex.ContainsKey(m.Id);

        /// <summary>
        /// Writes one media file: documents, audio and video as they are, pictures redrawn; <c>null</c>
        /// when it is left out.
        /// </summary>
        private SiteFile? WriteFile(int number, int index, GedcomExportData.MediaFile file)
        {
            // A stored MIME type wins; otherwise the type is guessed from the file name and may
            // stay null.
            var mime = file.MimeType ?? MediaTypes.MimeType(file.FileName);
            // The base name is the media number and the file's index. For example, the second file
            // of media item 12 becomes "media/12-1" before an extension is added.
            var stored = $"media/{number.ToString(CultureInfo.InvariantCulture)}-{index.ToString(CultureInfo.InvariantCulture)}";
            var record = Record(file, mime);
            // Without stored display settings the picture is drawn with only its orientation
            // applied.
            var display = file.Display ?? new MediaDisplay(file.Orientation, 0, null, PictureTone.None, 0, 0);

            // PDFs and the playable audio and video types are copied byte for byte; everything
            // else goes through the picture path below.
            if (mime == "application/pdf" || mime is not null && Playable.Contains(mime))
            {
                // The extension is lower-cased from the original name. With no usable extension
                // the file ends in ".bin": "Clip.MP3" becomes ".mp3" and "clip" becomes ".bin".
                var extension = Path.GetExtension(file.FileName).ToLowerInvariant();
                var path = $"{stored}{(extension.Length > 1 ? extension : ".bin")}";
                if (!Copy(file, path)) return null;
                Interlocked.Increment(ref _mediaFileCount);
                // The type is not null here, because only a PDF or a member of Playable reaches
                // this branch.
                var kind = mime == "application/pdf" ? "pdf" : mime.StartsWith("audio/", StringComparison.Ordinal) ? "audio" : "video";
                // Only a PDF gets a thumbnail, drawn at 400. It is null when drawing fails, and
                // that failure is not counted.
                var thumbnail = kind == "pdf" ? Draw(record, display, 400, $"{stored}-t", count: false) : null;
                return new SiteFile(kind, path, thumbnail, file.Title);
            }

            // A type that cannot be previewed is counted as left out, which is a separate tally
            // from a missing file.
            if (!MediaTypes.CanPreview(mime))
            {
                Interlocked.Increment(ref _mediaLeftOut);
                return null;
            }
            // The full picture is drawn at 1600 and counts as missing if it fails. Its 400
            // thumbnail is drawn uncounted and may be null while the picture itself exists.
            var picture = Draw(record, display, 1600, stored);
            if (picture is null) return null;
            Interlocked.Increment(ref _mediaFileCount);
            return new SiteFile("image", picture, Draw(record, display, 400, $"{stored}-t", count: false), file.Title);
        }

        /// <summary>
        /// Carries the file's id, hash, name, MIME type, title, size and orientation; the remaining
        /// fields are filled with null or zero.
        /// </summary>
        private static MediaFileRecord Record(GedcomExportData.MediaFile file, string? mime) =>
            new(file.Id, file.Hash, file.FileName, mime, file.Title, file.Width, file.Height, null, file.Orientation, null,
                0, null, PictureTone.None, 0, 0);

        private string? Draw(MediaFileRecord file, MediaDisplay display, int size, string name, bool count = true)
        {
            // The stored content is found by its hash and file name. A null stream means the
            // content is not in the store.
            using var stream = store.OpenRead(file.ContentHash, file.FileName);
            if (stream is null)
            {
                if (count) Interlocked.Increment(ref _mediaMissing);
                return null;
            }
            // A null result means the picture could not be drawn. Like an absent file, it counts
            // as missing only when count is true.
            var picture = pictures.Draw(stream, file, display, size);
            if (picture is null)
            {
                if (count) Interlocked.Increment(ref _mediaMissing);
                return null;
            }
            // The extension follows the format the drawing produced, so the same base name may end
            // in .png or .jpg.
            var path = name + (picture.IsPng ? ".png" : ".jpg");
            File.WriteAllBytes(Path.Combine(folder, path), picture.Bytes);
            return path;
        }

        private bool Copy(GedcomExportData.MediaFile file, string path)
        {
            // An absent source file is always counted as missing, because copied files have no
            // uncounted variant.
            using var stream = store.OpenRead(file.Hash, file.FileName);
            if (stream is null)
            {
                Interlocked.Increment(ref _mediaMissing);
                return false;
            }
            // The target name already carries its extension and sits in the media folder that
            // WriteMedia created.
            using var target = File.Create(Path.Combine(folder, path));
            stream.CopyTo(target);
            return true;
        }

        // ---------------------------------------------------------- the pages ---------

        /// <summary>
        /// The list of everyone the site shows, one column per field, with parents and
        /// partnerships written as numbers into that list.
        /// </summary>
        private void WritePersons()
        {
            // Every property below is an array with one entry per person, in list order, so index
            // i in every column belongs to person number i.
            var persons = plan._persons;
            WriteData("data/persons.js", "persons", json =>
            {
                json.WriteStartObject();
                Strings(json, "id", persons.Select(p => plan._siteIds[p]));
                Strings(json, "n", persons.Select(plan.DisplayName));
                // The life summary is written only for people with a shown record; everyone else
                // gets an empty string, which keeps the columns aligned.
                Strings(json, "l", persons.Select(p => plan._records.ContainsKey(p) ? plan._words.Life(plan.ShownInfo(p)) ?? "" : ""));
                // Sex is packed as one character per person into a single string. For example,
                // "MFU" describes persons 0, 1 and 2.
                json.WriteString("s", new string(persons.Select(p => SexCode(plan._graph.SexOf(p))).ToArray()));
                // Living is checked first because living people are also in the protected set. A
                // protected person who is not living is '2', and everyone else is '0'.
                json.WriteString("x", new string(persons.Select(p =>
                    plan._living.Contains(p) ? '1' : plan._protected.Contains(p) ? '2' : '0').ToArray()));
                Strings(json, "q", persons.Select(p => _portraits.GetValueOrDefault(p) ?? ""));
                // The shorter forms of the name are joined with '|'. People without a shown record
                // get an empty string.
                Strings(json, "v", persons.Select(p => plan._records.ContainsKey(p)
                    ? string.Join('|', ShorterNames(plan.ShownName(p))) : ""));

                // Parents are two small numbers for everybody, so the chart reads in one pass and
                // never asks for a file per generation. A parent that is not shown, or whose link is
                // private, is written as -1.
                var chart = persons.Select(ChartParents).ToList();
                // The fathers and mothers are written as two parallel number columns, with -1
                // where no parent is drawn.
                Numbers(json, "f", chart.Select(p => p.Father));
                Numbers(json, "m", chart.Select(p => p.Mother));

                // The partnerships and their children, so the drill tree reads in one file.
                json.WriteStartArray("d");
                foreach (var id in persons)
                {
                    // A union is kept when its partner is in the person list or it has shown
                    // children. An absent partner is written as -1.
                    var unions = plan._graph.FamilyOf(id).Ordered(plan._details).Unions
                        .Select(u => (With: u.PartnerId is { } p && plan._index.TryGetValue(p, out var wi) ? wi : -1,
                            Children: ShownChildren(id, u)))
                        .Where(u => u.With >= 0 || u.Children.Count > 0).ToList();
                    // A person with no kept unions is written as the number 0 rather than an empty
                    // array, while the others get nested arrays. For example, [[3,[5,6]]] means a
                    // partnership with person 3 and children 5 and 6.
                    if (unions.Count == 0) { json.WriteNumberValue(0); continue; }
                    json.WriteStartArray();
                    foreach (var (with, children) in unions)
                    {
                        json.WriteStartArray();
                        json.WriteNumberValue(with);
                        json.WriteStartArray();
                        // Every child here passed ShownChildren, which requires the child to be in
                        // the index, so this lookup always finds it.
                        foreach (var child in children) json.WriteNumberValue(plan._index[child.PersonId]);
                        json.WriteEndArray();
                        json.WriteEndArray();
                    }
                    json.WriteEndArray();
                }
                json.WriteEndArray();
                json.WriteEndObject();
            });
        }

        /// <summary>The children to show with <paramref name="parent"/>, in the order they rank.</summary>
        private List<FamilyChild> ShownChildren(Guid parent, FamilyUnion union) => union.Children
            .Where(c => plan._index.ContainsKey(c.PersonId))
            .Where(c => ParentLink(parent, c.PersonId) is not { } link || plan.Shown(link.Id, link.Private)).ToList();

        /// <summary>
        /// Any sex outside the three named ones is written as 'U'.
        /// </summary>
        private static char SexCode(Sex sex) => sex switch
        {
            Sex.Male => 'M', Sex.Female => 'F', Sex.Other => 'X', _ => 'U'
        };

        /// <summary>Father and mother, in that order, to draw the chart upward from anyone.</summary>
        private (int Father, int Mother) ChartParents(Guid id)
        {
            // -1 means no parent is drawn in that slot.
            int father = -1, mother = -1;
            foreach (var parent in plan._graph.FamilyOf(id).Parents)
            {
                // Only birth parents with a link that is not disproven are drawn on the chart.
                if (parent.Pedigree != Pedigree.Birth || parent.Status == LinkStatus.Disproven) continue;
                // Parents left out of the person list are skipped, as are parents whose link
                // exists but is withheld as private.
                if (!plan._index.TryGetValue(parent.PersonId, out var index)) continue;
                if (ParentLink(parent.PersonId, id) is { } link && !plan.Shown(link.Id, link.Private)) continue;
                // A female parent fills the mother slot first. Any other parent fills the father
                // slot, then the mother slot. With two male birth parents, the first becomes the
                // father and the second the mother. A female parent met after the mother slot is
                // filled takes the father slot if it is free.
                if (plan._graph.SexOf(parent.PersonId) == Sex.Female && mother < 0) mother = index;
                else if (father < 0) father = index;
                else if (mother < 0) mother = index;
            }
            return (father, mother);
        }

        /// <summary>
        /// Links are keyed by (parent, child). The result is null when the pair has no stored link,
        /// and callers then treat the relationship as shown.
        /// </summary>
        private GedcomExportData.ParentChild? ParentLink(Guid parent, Guid child) =>
            _data.ParentLinks.GetValueOrDefault((parent, child));

        // ---------------------------------------------------------- the search --------

        /// <summary>
        /// One line per person for the search: the names, the years of birth and death and their
        /// places, separated by tabs.
        /// </summary>
        private void WriteSearch()
        {
            // One string per person in list order. People without a shown record get an empty
            // string, so search result i is person number i.
            WriteData("data/search.js", "search", json =>
            {
                json.WriteStartArray();
                foreach (var id in plan._persons)
                {
                    if (!plan._records.TryGetValue(id, out var record)) { json.WriteStringValue(""); continue; }
                    // Only birth and death take part, and only those that the record has.
                    var events = new[] { record.Birth?.Item1, record.Death?.Item1 }.OfType<PersonEventRecord>().ToList();
                    // Each shown name adds its separate name terms and its full text.
                    var names = record.Names.SelectMany(n => PersonSearchTerms.NameTexts(n.Parts).Append(n.Text));
                    // Years come from the event's date range in the export data. An event not
                    // found there adds no years.
                    var years = events.SelectMany(e => _data.Events.TryGetValue(e.Id, out var data)
                        ? PersonSearchIndex.Years(data.DateMin, data.DateMax) : []);
                    // The linked place name is preferred over the recorded place text.
                    var doc = PersonSearchTerms.Doc(names, years, events.Select(e => e.Place ?? e.PlaceRecorded));
                    // The three parts are joined by tabs, so the page can split each line into
                    // names, years and places.
                    json.WriteStringValue($"{doc.Names}\t{doc.Years}\t{doc.Places}");
                }
                json.WriteEndArray();
            });
        }

        // ---------------------------------------------------------- the batches -------

        /// <summary>
        /// The people in batches of 250, each with their events, family, notes, sources and media.
        /// </summary>
        private void WriteBatches()
        {
            // A home person counts only when they have a shown record; otherwise no relations are
            // worked out.
            var home = plan._options.Home is { } h && plan._records.ContainsKey(h) ? h : (Guid?)null;
            // This is ceiling division. For example, 251 people give 2 batches, and person n is
            // found in batch n / 250 at position n % 250.
            var pages = (plan._persons.Count + 250 - 1) / 250;
            for (var page = 0; page < pages; page++)
            {
                var numbered = page;
                // A batch holds at most 250 people, and the last one holds the remainder.
                var ids = plan._persons.Skip(page * 250).Take(250).ToList();

                // How each one is related to the home person is worked out in parallel before the
                // batch is written.
                var relations = new string[ids.Count];
                // Without a home person the relations all stay null, so OptionalString leaves
                // "rel" out for everyone.
                if (home is { } homeId)
                {
                    Parallel.For(0, ids.Count, new ParallelOptions { CancellationToken = cancellation }, i =>
                    {
                        // Each iteration writes only its own slot. People without a shown record
                        // get no relation.
                        if (plan._records.ContainsKey(ids[i]))
                            relations[i] = plan._words.HomeRelation(plan._graph, homeId, ids[i], plan.DisplayName);
                    });
                }

                // Batch 3, for example, is written to "data/p/3.js" and loaded under the key "p3".
                WriteData($"data/p/{numbered.ToString(CultureInfo.InvariantCulture)}.js", $"p{numbered.ToString(CultureInfo.InvariantCulture)}", json =>
                {
                    json.WriteStartArray();
                    for (var i = 0; i < ids.Count; i++)
                        WritePerson(json, ids[i], relations[i]);
                    json.WriteEndArray();
                });
                // Batches carry the progress from 0.6 to 0.9 in equal steps; the last batch
                // reports exactly 0.9.
                progress?.Report(0.6 + 0.3 * (page + 1) / pages);
            }
        }

        /// <summary>
        /// One person's details: other names, events, family, notes, sources and media.
        /// </summary>
        private void WritePerson(Utf8JsonWriter json, Guid id, string? relation)
        {
            // Cancellation is checked once per person, so a long batch can stop partway through.
            cancellation.ThrowIfCancellationRequested();
            json.WriteStartObject();
            // This person's number is what the sources and places note as showing them.
            var at = plan._index[id];
            var sex = plan._graph.SexOf(id);

            // Without a shown record, only x = 1 and the family are written. Passing null for cite
            // leaves out all labels and citations.
            if (!plan._records.TryGetValue(id, out var record))
            {
                // Nothing is known of this person beyond their place in the tree.
                json.WriteNumber("x", 1);
                WriteFamily(json, id, Sex.Unknown, null);
                json.WriteEndObject();
                return;
            }

            // Citation ids are collected in the order they are first cited. Cite returns a
            // citation's position plus one, so the first citation cited is 1, and the "c" numbers
            // of events point into the "src" array written below.
            var citations = new List<Guid>();

            OptionalString(json, "age", plan._words.LifeAge(record, plan._today));
            OptionalString(json, "rel", relation);

            // The person's own citations are cited first, so they take the lowest numbers.
            foreach (var citation in CitationsOf("person", id)) Cite(citation);
            json.WriteStartArray("names");
            // Every shown name after the first is written as [kind, name, date or null].
            foreach (var name in record.Names.Skip(1))
            {
                json.WriteStartArray();
                json.WriteStringValue(plan._words.NameKind(name.Type, name.TypePhrase));
                json.WriteStringValue(plan._words.Name(name.Parts));
                NullableString(json, plan._words.Date(name.DateValue, name.DatePhrase));
                json.WriteEndArray();
            }
            json.WriteEndArray();
            // The citations of every name, the first included, are cited here.
            foreach (var name in record.Names)
            {
                foreach (var citation in CitationsOf("person_name", name.Id)) Cite(citation);
            }

            json.WriteStartArray("ev");
            foreach (var e in record.Events)
                WriteEvent(json, record, e, at, Cite);
            json.WriteEndArray();

            // Parent and couple citations go through the same Cite, so they join this person's
            // list.
            WriteFamily(json, id, sex, Cite);
            Notes(json, "no", "person", id);

            // The sources come last so they are resolved once, whichever names and events cited
            // them, and so each carries everyone it is shown on.
            json.WriteStartArray("src");
            // Each entry is [source number, page, date, transcription]. Source numbers are
            // assigned here on first use, so a source's number depends on the first person in list
            // order who cites it.
            for (var i = 0; i < citations.Count; i++)
            {
                var citation = _data.Citations[citations[i]];
                json.WriteStartArray();
                json.WriteNumberValue(SourceNumber(citation.SourceId, at));
                NullableString(json, citation.Page);
                NullableString(json, plan._words.Date(citation.DateValue, citation.DatePhrase));
                NullableString(json, citation.Transcription);
                json.WriteEndArray();
            }
            json.WriteEndArray();
            // These are the same ids that PlanMedia numbered for this person, so every lookup
            // succeeds.
            Numbers(json, "med", PersonMedia(id).Select(m => _mediaIndex[m]));
            json.WriteEndObject();

            int Cite(GedcomExportData.Citation citation)
            {
                // A citation already in the list keeps its number, so citing it from several names
                // or events does not repeat it.
                var index = citations.IndexOf(citation.Id);
                if (index < 0)
                {
                    citations.Add(citation.Id);
                    index = citations.Count - 1;
                }
                return index + 1;
            }
        }

        /// <summary>One event, as a person's page reads it.</summary>
        private void WriteEvent(Utf8JsonWriter json, PersonRecord record, PersonEventRecord e, int person,
            Func<GedcomExportData.Citation, int> cite)
        {
            json.WriteStartObject();
            json.WriteString("t", plan._words.EventTitle(e));
            // OptionalString leaves the date out when it is empty or whitespace.
            OptionalString(json, "d", plan._words.Date(e.DateValue, e.DatePhrase));
            // Not stored, and so written only when it says something.
            OptionalString(json, "a", plan._words.EventAge(record, e));
            // The linked place is preferred over the recorded text. The person's number is added
            // under that place for the place list.
            if ((e.Place ?? e.PlaceRecorded) is { } place)
            {
                json.WriteString("p", place);
                // The first event to name a place supplies its coordinates; later events naming
                // the same text only add their person.
                if (!_places.TryGetValue(place, out var entry))
                    _places[place] = entry = (e.PlaceLatitude, e.PlaceLongitude, []);
                entry.Persons.Add(person);
            }
            // Coordinates are written only when both are present, rounded to six decimal places.
            if (e.PlaceLatitude is { } lat && e.PlaceLongitude is { } lon)
            {
                json.WriteStartArray("g");
                json.WriteNumberValue(Math.Round(lat, 6));
                json.WriteNumberValue(Math.Round(lon, 6));
                json.WriteEndArray();
            }
            // For the generic EVEN and FACT types, the value is left out.
            OptionalString(json, "v", e.Type is "EVEN" or "FACT" ? null : e.Value);
            OptionalString(json, "x", e.Description);
            OptionalString(json, "k", e.Cause is null ? null : SiteTexts.Website.Cause(e.Cause));
            // Couple events also name the partner's number, with -1 when the partner is absent or
            // not in the list.
            if (e.CoupleId is not null)
            {
                json.WriteString("lw", plan._words.CoupleWord(e.Type));
                json.WriteNumber("w", e.Partner is { } p && plan._index.TryGetValue(p.Id, out var wid) ? wid : -1);
            }
            // The principal participant is the one matching the couple for a couple event, or this
            // person otherwise. Its citations are added to those of the event itself.
            var role = _data.ParticipantsOfEvent.GetValueOrDefault(e.Id)?
                .FirstOrDefault(p => p.Role == "_PRIN" && (e.CoupleId is not null ? p.CoupleId == e.CoupleId : p.PersonId == record.Id));
            var cited = CitationsOf("event", e.Id)
                .Concat(role is not null ? CitationsOf("event_participant", role.Id) : []);

            // Passing each citation through cite registers it in the person's list. The resulting
            // numbers are written without duplicates, in ascending order.
            Numbers(json, "c", cited.Select(cite).Distinct().Order());
            Notes(json, "n", "event", e.Id);
            // Event media are part of what PersonMedia returns for this person, so each one
            // already has a number.
            Numbers(json, "m", MediaOf("event", e.Id).Select(m => _mediaIndex[m]).Distinct());
            json.WriteEndObject();
        }

        /// <summary>The immediate family: the parents, the siblings and every partnership in turn.</summary>
        private void WriteFamily(Utf8JsonWriter json, Guid id, Sex sex, Func<GedcomExportData.Citation, int>? cite)
        {
            // The family comes back ordered by the plan's details, and that order is kept in every
            // array below.
            var family = plan._graph.FamilyOf(id).Ordered(plan._details);
            json.WriteStartArray("par");
            foreach (var parent in family.Parents)
            {
                var link = ParentLink(parent.PersonId, id);
                // Parents outside the person list are skipped, and so are parents whose stored
                // link is withheld as private.
                if (!plan._index.TryGetValue(parent.PersonId, out var at)) continue;
                if (link is not null && !plan.Shown(link.Id, link.Private)) continue;
                // Citations are looked up only when cite is given. Without cite, the row is
                // written with a null label.
                var proof = link is null || cite is null ? new List<GedcomExportData.Citation>() : CitationsOf("parent_child", link.Id).ToList();
                // cite is non-null whenever proof has entries, because proof is empty when cite is
                // null.
                foreach (var citation in proof) cite!(citation);
                Row(json, at, cite is null ? null : plan._words.LinkLabel(parent.Pedigree, parent.Status, proof.Count, parent: true));
            }
            json.WriteEndArray();

            json.WriteStartArray("sib");
            foreach (var sibling in family.Siblings)
            {
                // Siblings are written only when they are in the person list.
                if (!plan._index.TryGetValue(sibling.PersonId, out var at)) continue;
                Row(json, at, cite is null ? null : plan._words.SiblingLabel(sibling));
            }
            json.WriteEndArray();

            // One object per partnership, with its children inside it: the same person as a parent in
            // two of these is then shown with their children in two separate groups rather than merged.
            json.WriteStartArray("fam");
            foreach (var union in family.Unions)
            {
                // The partner's number, or -1 when there is none or they are not in the list.
                var with = union.PartnerId is { } p && plan._index.TryGetValue(p, out var at) ? at : -1;
                var children = ShownChildren(id, union);
                // A union with neither a listed partner nor any shown child is left out.
                if (with < 0 && children.Count == 0) continue;
                json.WriteStartObject();
                json.WriteNumber("p", with);
                if (union.CoupleId is { } couple && _data.Couples.TryGetValue(couple, out var coupling))
                {
                    // Couple details are given only on a full record, and only when the partner is
                    // not protected and the couple is not private.
                    var shown = cite is not null && union.PartnerId is { } withWhom &&
                        !plan.IsProtected(withWhom) && plan.Shown(coupling.Id, coupling.Private);
                    var facts = plan._details.Couples.GetValueOrDefault(couple);
                    var state = plan._details.CoupleState(couple);
                    // The label depends on both partners' sex and on whether the couple is
                    // married. It marks the partnership as former only when its details are shown.
                    json.WriteString("r", plan._words.PartnerLabel(union.PartnerId is { } partner ? plan._graph.SexOf(partner) : Sex.Unknown, sex, facts?.Kind == CoupleKind.Married, shown && state.IsFormer));
                    if (shown)
                    {
                        OptionalString(json, "o", plan._words.CoupleNote(facts, state, id, sex));
                        // The couple's citations join this person's list only when the couple's
                        // details are shown.
                        foreach (var citation in CitationsOf("couple", couple)) cite!(citation);
                    }
                }
                json.WriteStartArray("c");
                foreach (var child in children)
                {
                    var link = ParentLink(id, child.PersonId);
                    // Only the number of proofs feeds the child's label; these citations are not
                    // added to the person's list.
                    var proof = link is null || cite is null ? 0 : CitationsOf("parent_child", link.Id).Count();
                    Row(json, plan._index[child.PersonId], cite is null ? null : plan._words.LinkLabel(child.Pedigree, child.Status, proof, parent: false));
                }
                json.WriteEndArray();
                json.WriteEndObject();
            }
            json.WriteEndArray();
        }

        /// <summary>The partnerships of <paramref name="id"/> whose partners the site shows.</summary>
        private IEnumerable<Guid> ShownCouples(Guid id) => (plan._couplesOf.GetValueOrDefault(id) ?? [])
            .Where(c =>
            {
                // A couple is shown only when none of its partners is protected and the couple
                // itself passes Shown.
                var couple = _data.Couples[c];
                return new[] { couple.Partner1, couple.Partner2 }.OfType<Guid>().All(p => !plan.IsProtected(p)) &&
                       plan.Shown(couple.Id, couple.Private);
            });

        /// <summary>
        /// A row is written as [person number, label or null].
        /// </summary>
        private static void Row(Utf8JsonWriter json, int person, string? label)
        {
            json.WriteStartArray();
            json.WriteNumberValue(person);
            NullableString(json, label);
            json.WriteEndArray();
        }

        // ---------------------------------------------------------- citations ---------

        /// <summary>
        /// The citations of one entity that the site shows, in the order its rows keep them.
        /// </summary>
        private IEnumerable<GedcomExportData.Citation> CitationsOf(string entityType, Guid id)
        {
            // Skips any citation that is missing or private, and any whose source is missing or
            // private. An entity with no rows yields nothing.
            foreach (var row in _data.CitationRefs.GetValueOrDefault((entityType, id)) ?? [])
            {
                if (!_data.Citations.TryGetValue(row.CitationId, out var citation)) continue;
                if (!plan.Shown(citation.Id, citation.Private)) continue;
                if (!_sourceById.TryGetValue(citation.SourceId, out var source)) continue;
                if (!plan.Shown(source.Id, source.Private)) continue;
                yield return citation;
            }
        }

        /// <summary>
        /// The number of a source in the list of sources, numbering it when it is first met, and
        /// noting the person it is shown for.
        /// </summary>
        private int SourceNumber(Guid source, int person)
        {
            // Numbers start at 0 and follow the order sources are first met. The person is noted
            // on every call, so the source lists everyone it is shown for.
            if (!_sourceIndex.TryGetValue(source, out var number))
            {
                number = _sources.Count;
                _sourceIndex[source] = number;
                _sources.Add(source);
                _sourcePersons[source] = [];
            }
            _sourcePersons[source].Add(person);
            return number;
        }

        // ---------------------------------------------------------- notes -------------

        /// <summary>
        /// The notes of one entity, leaving out research notes and private ones.
        /// </summary>
        private void Notes(Utf8JsonWriter json, string property, string entityType, Guid id)
        {
            // Skips notes that are missing, notes of a research type and notes that are private.
            var notes = (_data.NoteRefs.GetValueOrDefault((entityType, id)) ?? [])
                .Select(n => _data.Notes.GetValueOrDefault(n))
                .Where(n => n is not null && !ResearchNotes.Contains(n.Type) && plan.Shown(n.Id, n.Private))
                .Select(n => n!.Text)
                .ToList();
            // The property is written only when at least one note remains.
            if (notes.Count > 0) Strings(json, property, notes);
        }

        // ---------------------------------------------------------- sources -----------

        private void WriteSources()
        {
            WriteData("data/sources.js", "sources", json =>
            {
                json.WriteStartArray();
                // Sources are written in number order, so a source's position in this array is the
                // number that SourceNumber gave it.
                foreach (var id in _sources)
                {
                    var source = _sourceById[id];
                    json.WriteStartObject();
                    json.WriteString("t", source.Title);
                    OptionalString(json, "a", source.Author);
                    // The publication is preferred over the publisher.
                    OptionalString(json, "p", source.Publication ?? source.Publisher);
                    // Repositories without a name, or not found among the repositories, are
                    // skipped. "r" is written only when at least one name remains.
                    var kept = _data.SourceRepositories.GetValueOrDefault(id)
                        ?.Select(r => _data.Repositories.FirstOrDefault(x => x.Id == r.RepositoryId)?.Name)
                        .OfType<string>().ToList();
                    if (kept?.Count > 0) Strings(json, "r", kept);
                    Numbers(json, "x", _sourcePersons[id]);
                    json.WriteEndObject();
                }
                json.WriteEndArray();
            });
        }

        // ---------------------------------------------------------- places ------------

        private void WritePlaces()
        {
            var compare = CultureInfo.CurrentCulture.CompareInfo;
            WriteData("data/places.js", "places", json =>
            {
                json.WriteStartArray();
                // Sorted under the current culture, ignoring case. The keys themselves were
                // gathered by ordinal comparison, so "Paris" and "paris" stay as two entries
                // placed next to each other.
                foreach (var (name, (latitude, longitude, persons)) in _places.OrderBy(p => p.Key, Comparer<string>.Create((a, b) =>
                             compare.Compare(a, b, CompareOptions.IgnoreCase))))
                {
                    json.WriteStartObject();
                    json.WriteString("n", name);
                    // Coordinates are written only when both are known.
                    if (latitude is { } lat && longitude is { } lon)
                    {
                        json.WriteStartArray("g");
                        json.WriteNumberValue(Math.Round(lat, 6));
                        json.WriteNumberValue(Math.Round(lon, 6));
                        json.WriteEndArray();
                    }
                    Numbers(json, "x", persons);
                    json.WriteEndObject();
                }
                json.WriteEndArray();
            });
        }

        /// <summary>
        /// Every surname the people shown in full bear, in any of their names, with the people who
        /// bear it, in the order of the reader's language.
        /// </summary>
        private void WriteSurnames()
        {
            var compare = CultureInfo.CurrentCulture.CompareInfo;
            // Keys are compared under the current culture, ignoring case. "Smith" and "SMITH"
            // therefore merge under whichever spelling is met first.
            var surnames = new Dictionary<string, SortedSet<int>>(StringComparer.CurrentCultureIgnoreCase);
            foreach (var id in plan._persons)
            {
                // Only people with a shown record add surnames.
                if (!plan._records.TryGetValue(id, out var record)) continue;
                foreach (var name in record.Names)
                {
                    // A name without a leading surname gives an empty string and is skipped.
                    var surname = PersonListOrder.Lead(name.Parts);
                    if (surname.Length == 0) continue;
                    if (!surnames.TryGetValue(surname, out var persons)) surnames[surname] = persons = [];
                    persons.Add(plan._index[id]);
                }
            }
            WriteData("data/surnames.js", "surnames", json =>
            {
                json.WriteStartArray();
                foreach (var (name, persons) in surnames.OrderBy(s => s.Key, Comparer<string>.Create((a, b) =>
                             compare.Compare(a, b, CompareOptions.IgnoreCase))))
                {
                    json.WriteStartObject();
                    json.WriteString("n", name);
                    Numbers(json, "x", persons);
                    json.WriteEndObject();
                }
                json.WriteEndArray();
            });
        }

        /// <summary>The shorter forms of a name, widest first, for where the whole of it does not fit.</summary>
        private static IEnumerable<string> ShorterNames(NameParts name) =>
            NameTruncator.AllVariants(name).Select(v => v.Text).Where(t => t.Length > 0).Distinct().Skip(1);

        private void WriteMediaList()
        {
            WriteData("data/media.js", "media", json =>
            {
                json.WriteStartArray();
                // Media are written in number order, so position i matches the number that pages
                // and portraits refer to.
                for (var i = 0; i < _media.Count; i++)
                {
                    var media = _mediaById[_media[i]];
                    json.WriteStartObject();
                    OptionalString(json, "t", media.Title);
                    OptionalString(json, "d", plan._words.Date(media.DateValue, media.DatePhrase));
                    OptionalString(json, "e", media.Description);
                    json.WriteStartArray("f");
                    // Slots left null in WriteMedia are skipped, so a media item whose files all
                    // failed is listed with an empty file array.
                    foreach (var file in _mediaFiles.GetValueOrDefault(i) ?? [])
                    {
                        if (file is null) continue;
                        json.WriteStartObject();
                        json.WriteString("k", file.Kind);
                        json.WriteString("u", file.Path);
                        OptionalString(json, "s", file.Thumbnail);
                        OptionalString(json, "t", file.Title);
                        json.WriteEndObject();
                    }
                    json.WriteEndArray();
                    // The numbers of the people the item is shown with, collected in PlanMedia.
                    Numbers(json, "x", _mediaPersons.GetValueOrDefault(_media[i]) ?? []);
                    json.WriteEndObject();
                }
                json.WriteEndArray();
            });
        }

        /// <summary>The site's settings: where it starts, its title and the words the page shows.</summary>
        private void WriteSite()
        {
            var options = plan._options;

            // The person the site is limited to, else the home person, else the first one shown;
            // -1 when nobody is shown.
            var start = options.Scope is not WebsiteScope.WholeTree &&
                        options.Person is { } limited && plan._index.TryGetValue(limited, out var at)
                ? at
                : options.Home is { } home && plan._index.TryGetValue(home, out var fallback)
                ? fallback
                : plan._persons.Count > 0 ? 0 : -1;

            // start is -1 only when the person list is empty.
            WriteData("data/site.js", "site", json =>
            {
                json.WriteStartObject();
                json.WriteNumber("start", start);
                OptionalString(json, "title", options.Title);
                OptionalString(json, "subtitle", options.Subtitle);
                OptionalString(json, "welcome", options.Welcome);
                OptionalString(json, "rights", options.Rights);

                json.WriteStartObject("t");
                // The site's words are written under "t", each keyed by the name the page uses.
                foreach (var (key, value) in Texts())
                    json.WriteString(key, value);
                json.WriteEndObject();
                json.WriteEndObject();
            });
        }

        /// <summary>The words the page shows, read here once, in the reader's language.</summary>
        private static IEnumerable<(string Key, string Value)> Texts() =>
        [
            ("people", SiteTexts.Website.SitePeople),
            ("peopleIntro", SiteTexts.Website.SitePeopleIntro),
            ("places", SiteTexts.Website.SitePlaces),
            ("sources", SiteTexts.Website.SiteSources),
            ("media", SiteTexts.Website.SiteMedia),
            ("search", SiteTexts.Website.SiteSearch),
            ("searchPlaceholder", SiteTexts.Website.SiteSearchPlaceholder),
            ("searchResults", SiteTexts.Website.SiteSearchResults),
            ("noResults", SiteTexts.Website.SiteNoResults),
            ("events", SiteTexts.Website.SiteEvents),
            ("family", SiteTexts.Website.SiteFamily),
            ("parents", SiteTexts.Website.SiteParents),
            ("siblings", SiteTexts.Website.SiteSiblings),
            ("children", SiteTexts.Website.SiteChildren),
            ("unknownPartner", SiteTexts.Website.SiteUnknownPartner),
            ("notes", SiteTexts.Website.SiteNotes),
            ("otherNames", SiteTexts.Website.SiteOtherNames),
            ("fanChart", SiteTexts.Website.SiteFanChart),
            ("ancestors", SiteTexts.Website.SiteAncestors),
            ("descendants", SiteTexts.Website.SiteDescendants),
            ("livingNote", SiteTexts.Website.SiteLivingNote),
            ("privateNote", SiteTexts.Website.SitePrivateNote),
            ("showOnMap", SiteTexts.Website.SiteShowOnMap),
            ("noneKnown", SiteTexts.Website.SiteNoneKnown),
            ("filter", SiteTexts.Website.SiteFilter),
            ("keptAt", SiteTexts.Website.SiteKeptAt("{repository}")),
            ("kindDocument", SiteTexts.Website.SiteKindDocument),
            ("kindAudio", SiteTexts.Website.SiteKindAudio),
            ("kindVideo", SiteTexts.Website.SiteKindVideo),
            ("openDocument", SiteTexts.Website.SiteOpenDocument),
            ("startHere", SiteTexts.Website.SiteStartHere),
            ("loading", SiteTexts.Website.SiteLoading),
            ("notFound", SiteTexts.Website.SiteNotFound),
            ("failed", SiteTexts.Website.SiteFailed),
        ];

        /// <summary>
        /// Writes a data file the page loads as a script: it calls the function the page defines
        /// with what follows, so the site can be opened locally as well as served.
        /// </summary>
        private void WriteData(string path, string key, Action<Utf8JsonWriter> write)
        {
            // Checked before every data file, so cancellation takes effect between files even
            // outside the parallel loops.
            cancellation.ThrowIfCancellationRequested();
            // Forward slashes in the path become the platform's separator, and any missing folder
            // is created.
            var target = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            using var stream = File.Create(target);
            // The file reads as a call to the page's load function. For example, key "sources"
            // gives a file that starts load("sources", and then holds the JSON.
            stream.Write(Encoding.UTF8.GetBytes($"Solnolio.load(\"{key}\","));
            // The JSON writer is disposed, which flushes it, before the closing bytes are written,
            // so the JSON lands ahead of ");".
            using (var json = new Utf8JsonWriter(stream, JsonOptions)) write(json);
            stream.Write(");\n"u8);
        }

        /// <summary>
        /// Letters of every script are written as they are rather than escaped, which keeps the
        /// files small.
        /// </summary>
        private static readonly JsonWriterOptions JsonOptions = new()
        {
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
        };

        private static void Strings(Utf8JsonWriter json, string property, IEnumerable<string> values)
        {
            json.WriteStartArray(property);
            foreach (var value in values) json.WriteStringValue(value);
            json.WriteEndArray();
        }

        private static void Numbers(Utf8JsonWriter json, string property, IEnumerable<int> values)
        {
            json.WriteStartArray(property);
            foreach (var value in values) json.WriteNumberValue(value);
            json.WriteEndArray();
        }

        /// <summary>Leaves a property out when there is nothing to write under it.</summary>
        private static void OptionalString(Utf8JsonWriter json, string property, string? value)
        {
            // A null, empty or whitespace-only value leaves the property out altogether.
            if (!string.IsNullOrWhiteSpace(value)) json.WriteString(property, value);
        }

        private static void NullableString(Utf8JsonWriter json, string? value)
        {
            // Within arrays, positions must be kept, so an empty value becomes JSON null rather
            // than being left out.
            if (string.IsNullOrWhiteSpace(value)) json.WriteNullValue();
            else json.WriteStringValue(value);
        }
    }
}
