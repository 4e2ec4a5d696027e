using System.Globalization;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Printing;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// Prints family sheets. It sits apart from the views that open it: the pages say what to print,
/// and this decides how - who's on the page and what they may learn about the living.
/// </summary>
public sealed partial class SheetPrinting
{
    private readonly IDatabaseService _database;
    private readonly ISheetPrinter _printer;
    private readonly PrintSettings _settings;
    private readonly DatePreferences _dates;
    private readonly PrivacySettings _privacy;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly Func<IFileDialogs> _files;
    private readonly IMediaDecoder? _decoder;
    private readonly Func<DateOnly> _today;
    private readonly Func<string?> _region;

    public SheetPrinting(IDatabaseService database, ISheetPrinter printer, PrintSettings settings,
        DatePreferences dates, Func<DialogViewModel, Task<bool>> showDialog, Func<IFileDialogs> files,
        IMediaDecoder? decoder = null, Func<DateOnly>? today = null, Func<string?>? region = null,
        PrivacySettings? privacy = null)
    {
        _database = database;
        _printer = printer;
        _settings = settings;
        _dates = dates;
        _privacy = privacy ?? new PrivacySettings();
        _showDialog = showDialog;
        _files = files;
        _decoder = decoder;
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        _region = region ?? CurrentRegion;
    }

    /// <summary>
    /// One person and their families on one sheet: their parents, each union and its children.
    /// </summary>
    public async Task PrintPersonAsync(Guid personId)
    {
        // Without a loaded graph there is no family to lay out, so nothing prints and no message
        // is shown.
        if (_database.Graph is not { } graph) return;
        var record = await _database.ReadPersonAsync(personId);
        if (record is null) return;

        // Walking the graph can be slow, so it runs off the UI thread.
        var near = await Task.Run(() => graph.FamilyOf(personId));

        // Everyone in the person's near family, with the couples they form.
        var population = new[] { personId }.Concat(near.Persons).ToList();
        var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(population, near.Couples));
        var family = near.Ordered(details);
        var related = family.Parents.Select(parent => parent.PersonId)
            .Concat(family.Unions.Select(union => union.PartnerId).OfType<Guid>())
            .Concat(family.Unions.SelectMany(union => union.Children).Select(child => child.PersonId))
            .ToList();
        // The subject's own record came from the fetch above; everyone related is read here.
        var records = await RecordsAsync(related.Prepend(personId).ToList(), record);

        // The subject is in the population sent to ReadTreeDetailsAsync, so their details are
        // present for the title.
        var choice = await AskAsync(Texts.Printing.PrintPersonTitle(PersonText.Name(details.Person(personId).Name)), records, details, graph);
        if (choice is not { } given) return;
        // The dialog judged sensitivity with protection off; the page is built again here with the
        // choice the user made.
        var people = People(records, details, graph, given.Protect);

        // One portrait for the page: this person's own, and only if it's allowed to show.
        var picture = people.IsHidden(personId) ? null : await PictureAsync(details.Picture(personId));
        await WriteAsync(() => PersonSheet.Build(record, family, people, _dates.Formatter, picture, Footer()), given.Paper);
    }

    /// <summary>
    /// A couple or parent group and their shared children on one sheet.
    /// </summary>
    public async Task PrintFamilyAsync(FamilyKey key)
    {
        if (_database.Graph is not { } graph) return;
        var family = await Task.Run(() => graph.Family(key));
        if (family is null) return;

        // Both lookups walk the graph, so they run together off the UI thread. Every child gets a
        // key here, which the childFamilies lookup further down relies on.
        var (parents, childFamilies) = await Task.Run(() => (
            family.Partners.ToDictionary(p => p, p => graph.FamilyOf(p).Parents),
            family.Children.ToDictionary(c => c.PersonId, c => graph.FamiliesOf(c.PersonId))));

        // The couples on the page: this one and every union of every child.
        var related = new[] { family.CoupleId }
            .Concat(childFamilies.Values.SelectMany(f => f).Select(f => f.CoupleId))
            .OfType<Guid>()
            .Distinct()
            .ToList();
        // The people: the partners, the children, the partners' parents and the partners in the
        // children's unions.
        var persons = family.Partners
            .Concat(family.Children.Select(c => c.PersonId))
            .Concat(parents.Values.SelectMany(p => p).Select(p => p.PersonId))
            .Concat(childFamilies.Values.SelectMany(f => f).SelectMany(f => f.Partners))
            .Distinct()
            .ToList();
        var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(persons, related));

        // A group with no couple id has no family record, and the sheet is built with null.
        var record = family.CoupleId is { } union ? await _database.ReadFamilyAsync(union) : null;
        var records = await RecordsAsync(persons);

        // The title: both partners' names.
        NameParts? Line(Guid? id) => id is { } partner ? details.Person(partner).Name : null;
        var title = FamilyText.Title(Line(family.Partner1Id), Line(family.Partner2Id));
        var choice = await AskAsync(Texts.Printing.PrintFamilyTitle(title), records, details, graph);
        if (choice is not { } given) return;
        var people = People(records, details, graph, given.Protect);

        // The detail: the couple's facts (omitted when any partner is hidden) and the children's line.
        var detail = PersonFacts.Join(
            family.CoupleId is { } couple && !family.Partners.Any(people.IsHidden) ? people.CoupleNote(couple, null) : null,
            FamilyText.Children(family.Children.Count));

        var partners = family.Partners.ToArray();
        // The children are sorted by the partners and details, and each child's label and unions
        // are taken from the same data.
        var children = ChildOrdering.Sort(family.Children, c => c.PersonId, partners, details, null)
            .Select(c => new FamilySheetChild(
                c,
                FamilyViewModel.ChildLabel(family, c, details).Item1,
                FamilyViewModel.Ordered(childFamilies[c.PersonId], c.PersonId, details)))
            .ToList();

        // Each parent's own parents, so their names print above the parents' own.
        var parentsOf = parents.ToDictionary(p => p.Key, p => p.Value);
        await WriteAsync(() => FamilySheet.Build(family, record, title, detail, parentsOf, children, people, _dates.Formatter, Footer()),
            given.Paper);
    }

    /// <summary>Reads the given people's records, starting from one the caller already read.</summary>
    private async Task<Dictionary<Guid, PersonRecord>> RecordsAsync(IEnumerable<Guid> ids, PersonRecord? read = null)
    {
        var records = new Dictionary<Guid, PersonRecord>();
        // Seeding with the caller's record saves reading that person a second time.
        if (read is not null) records[read.Id] = read;

        // Ids already present or repeated are read only once. Ids with no record are left out, so
        // the dictionary may hold fewer entries than ids.
        foreach (var id in ids.Distinct().Where(id => !records.ContainsKey(id)))
        {
            var record = await _database.ReadPersonAsync(id);
            if (record is not null) records[id] = record;
        }
        return records;
    }

    /// <summary>
    /// Privacy for one sheet: today's date, the household's living names, and whether to
    /// protect the living.
    /// </summary>
    private SheetPeople People(IReadOnlyDictionary<Guid, PersonRecord> records, TreeDetails details,
        FamilyGraph graph, bool protect) =>
        new(records, details, graph.SexOf, _today(), protect, LivingNames.Parse(_privacy.LivingNames));

    /// <summary>
    /// Asks for paper and protection in one dialog.
    /// </summary>
    /// <remarks>
    /// Returns null when the dialog is cancelled.
    /// </remarks>
    private async Task<(PaperSize Paper, bool Protect)?> AskAsync(string title,
        IReadOnlyDictionary<Guid, PersonRecord> records, TreeDetails details, FamilyGraph graph)
    {
        // Protection is off here so that AnySensitive sees every detail before the user decides
        // whether to hide any.
        var people = People(records, details, graph, protect: false);

        var dialog = new PrintDialogViewModel(_settings, people.AnySensitive, _region(), _privacy.ProtectSheets)
        {
            Title = title
        };
        // A cancelled dialog gives null, and the caller then prints nothing.
        if (!await _showDialog(dialog)) return null;
        return (dialog.Paper, dialog.Protect);
    }

    /// <summary>
    /// A portrait decoded for drawing, at a size that prints clear. This is real work, so it is
    /// done off the UI thread.
    /// </summary>
    private async Task<PrintPicture?> PictureAsync(PersonPicture? picture)
    {
        // Only file types that can be previewed are decoded; any other portrait is left off the
        // page.
        if (picture is null || !MediaTypes.CanPreview(picture.File.MimeType)) return null;

        await using var stream = await _database.OpenMediaFileAsync(picture.File.ContentHash, picture.File.FileName);
        if (stream is null) return null;

        // Decoding runs off the UI thread; 600 is the size the portrait is drawn at.
        var drawn = await Task.Run(() => WebPictures.Draw(stream, picture.File, picture.Display, 600, _decoder));
        return drawn is null ? null : new PrintPicture(drawn.Bytes, drawn.Width, drawn.Height);
    }

    /// <summary>
    /// Builds the sheet off the UI thread, writes it and opens the file; a sheet that can't be
    /// written or opened is told in a message.
    /// </summary>
    private async Task WriteAsync(Func<PrintDocument> build, PaperSize paper)
    {
        string path;
        try
        {
            path = await Task.Run(() => _printer.Write(build(), paper));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            await ShowAsync(Texts.Printing.WriteFailed(e.Message));
            return;
        }
        if (!await _files().OpenFileAsync(path))
            await ShowAsync(Texts.Printing.OpenFailed(path));
    }

    private Task ShowAsync(string message) => _showDialog(new MessageDialogViewModel
    {
        Title = Texts.Printing.Print,
        Message = message,
        // No confirmation to make - read and dismiss it.
        ConfirmText = Texts.Common.Ok,
        CancelText = ""
    });

    /// <summary>Stamps the date the sheet was printed - in the same format it prints every date in.</summary>
    private string Footer()
    {
        // The invariant culture keeps the month abbreviation fixed whatever the device language,
        // so the formatter reads it the same way it reads stored dates. The day has no leading
        // zero.
        var today = _today().ToString("d MMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
        // When the formatter can't handle the text, the raw invariant date is printed instead.
        return Texts.Printing.Footer(_dates.Formatter.Format(today, null) ?? today);
    }

    /// <summary>
    /// The device's two-letter region, or null when the platform won't say.
    /// </summary>
    public static string? CurrentRegion()
    {
        // RegionInfo.CurrentRegion can throw ArgumentException when the platform reports no usable
        // region.
        try
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
}
