using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>One shelf entry in the collections column. The synthetic "All media" shelf has
/// the null id; every other names its host collection.</summary>
public sealed partial class MediaCollectionChoice(Guid? id, string name, int count, string description) : ViewModelBase
{
    public Guid? Id { get; } = id;
    public string Name { get; } = name;
    public int Count { get; } = count;
    public string Description { get; } = description;

    /// <summary>True only for the synthetic entry; membership edits need a real host collection.</summary>
    public bool IsAll => !Id.HasValue;

    /// <summary>
    /// Set by the view, not fixed at construction like the values above.
    /// </summary>
    [ObservableProperty] public partial bool IsShown { get; set; }
    [ObservableProperty] public partial bool IsDropTarget { get; set; }

    /// <summary>The shelf's name as a menu command reads: "Show Audio visits".</summary>
    public string ShowName => Texts.Media.ShowNamed(Name);

    /// <summary>The host's name as a menu command reads: "Edit Audio visits".</summary>
    public string EditName => Texts.Media.EditNamed(Name);

    /// <summary>
    /// Lets pickers and combo boxes show the name without a template.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>A host collection a file sits in, chip style — a stable copy of its id and name.</summary>
public sealed record MediaCollectionLink(Guid Id, string Name)
{
    /// <summary>The host's name for interface text.</summary>
    public string ShowName => Texts.Media.ShowNamed(Name);
}

/// <summary>One media file for a picker, showing its name.</summary>
public sealed record MediaChoice(string Id, string Name)
{
    public string Id { get; } = Id;

    /// <summary>
    /// Pickers show the file name without a template.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>A "Linked to" row that can open the entry behind it. Rows whose kind has no edit window
/// here (tags) are shown but not openable.</summary>
public sealed record MediaLinkRow(Guid LinkId, string Text, string Kind, Guid? PersonId)
{
    public Guid LinkId { get; } = LinkId;

    /// <summary>Whether activating the row opens the person or event behind it.</summary>
    public bool CanOpen => PersonId.HasValue;

    /// <summary>The row as an "Open" menu command reads — its full linked text.</summary>
    public string OpenName => Texts.Media.OpenNamed(Text);

    /// <summary>The row as an "Unlink" menu command reads.</summary>
    public string UnlinkName => Texts.Media.UnlinkFromNamed(Text);
}

public sealed partial class MediaDetails : ViewModelBase
{
    public MediaDetails(MediaRecord record, DateFormatter dates,
        Func<string, string>? eventTypeName = null)
    {
        Record = record;
        // Every file-based row below, and the preview state, follows this first file alone; the
        // others only surface through the file count row.
        var file = record.Files.FirstOrDefault();
        File = file;
        Title = MediaText.Title(record.Title, file?.FileName);

        var fields = new List<DetailField>();
        // Fields are added in display order, and absent ones simply drop out without leaving gaps.
        fields.AddRange(Field(Texts.Common.Date, dates.Format(record.DateValue, record.DatePhrase)));
        fields.AddRange(Field(Texts.Common.Place, record.Place));
        fields.AddRange(Field(Texts.Common.Description, record.Description));
        Fields = [.. fields];

        var shown = file?.ShownSize;
        var fileFields = new List<DetailField>();
        fileFields.AddRange(Field(Texts.Media.FieldFile, file?.FileName ?? Texts.Media.NoFileInFolder));
        fileFields.AddRange(Field(Texts.Media.FieldKind,
            file == null ? MediaTypes.Name(record.Type) : MediaText.Kind(record.Type, file.MimeType)));
        fileFields.AddRange(Field(Texts.Media.FieldSize, file?.Size is { } size ? MediaText.Bytes(size) : null));
        // Pixel size comes from ShownSize rather than the stored size, and is left out entirely
        // when there is none.
        fileFields.AddRange(Field(Texts.Media.FieldPixels, shown is not { } s ? null
            : $"{s.Width.ToString("N0", System.Globalization.CultureInfo.CurrentCulture)} × {s.Height.ToString("N0", System.Globalization.CultureInfo.CurrentCulture)}"));
        // The count row appears only from two files up, since one file needs no "first shown"
        // note.
        fileFields.AddRange(Field(Texts.Media.FieldFiles,
            record.Files.Count > 1 ? Texts.Media.FilesFirstShown(record.Files.Count) : null));
        // CreatedAt is read as Unix milliseconds and shown in local time, so the same record can
        // show a different added time on another machine's time zone.
        fileFields.AddRange(Field(Texts.Media.FieldAdded,
            DateTimeOffset.FromUnixTimeMilliseconds(record.CreatedAt).ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture)));
        FileFields = [.. fileFields];

        // A null file passes null JSON here; the rest of this block relies on a null Exif whenever
        // there is nothing to show.
        Exif = ExifData.FromJson(file?.ExifJson);
        ExifFields = Exif is null ? [] : [.. Exif.Display().Select(d => new DetailField(d.Label, d.Value))];
        // Both coordinates must be present; a latitude without a longitude gives no position.
        if (Exif is { Latitude: { } latitude, Longitude: { } longitude })
        {
            // The link's coordinates use the invariant culture so a comma decimal separator never
            // enters the query; six places keep roughly ten-centimetre precision, e.g. 60.1234567
            // becomes "60.123457".
            var la = latitude.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            var lo = longitude.ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
            // The shown text uses the current culture and five places, so it may read "60,12346,
            // 24,95" while the link still carries dots.
            Position = new DetailLink($"https://www.openstreetmap.org/?mlat={la}&mlon={lo}#map=16/{la}/{lo}",
                $"{latitude.ToString("0.#####", System.Globalization.CultureInfo.CurrentCulture)}, {longitude.ToString("0.#####", System.Globalization.CultureInfo.CurrentCulture)}",
                Texts.Media.FieldPosition);
        }

        // A null collection list is treated as empty, which hides the collections row.
        InCollections = [.. (record.Collections ?? []).Select(c => new MediaCollectionLink(c.Id, c.Name))];

        Links = [.. record.Links.Select(l =>
        {
            var persons = l.Persons;
            return new MediaLinkRow(
                l.Id,
                MediaText.Link(l, record.Names, eventTypeName, dates),
                MediaText.LinkKind(l),
                persons is { Count: > 0 } ? persons[0] : null);
        })];
    }

    public MediaRecord Record { get; }

    /// <summary>The file on display when a record has more than one — the first. Null for a
    /// record without a file.</summary>
    public MediaFileRecord? File { get; }

    /// <summary>The record's title, or its file's name when it has none.</summary>
    public string Title { get; }
    public IReadOnlyList<DetailField> Fields { get; }

    /// <summary>The file rows of the metadata area — name, kind, size, pixel size, file count and
    /// added date — labelled like the rest of the area so the two read as one list.</summary>
    public IReadOnlyList<DetailField> FileFields { get; }

    /// <summary>The metadata embedded in the file, parsed; null when there is none to show.</summary>
    public ExifData? Exif { get; }

    /// <summary>Those fields where they say something, labelled and formatted.</summary>
    public IReadOnlyList<DetailField> ExifFields { get; }

    /// <summary>Whether the info area has an "Image" section to show at all.</summary>
    public bool HasExif => ExifFields.Count > 0 || Position is not null;

    /// <summary>Where the picture was taken, as an OpenStreetMap link, or null without GPS.</summary>
    public DetailLink? Position { get; }

    /// <summary>Whether the tags area has a position button to show.</summary>
    public bool HasPosition => Position is not null;

    /// <summary>Table links and event links, shaped for a button each.</summary>
    public IReadOnlyList<MediaLinkRow> Links { get; }

    /// <summary>The host collections this file is in, for the tags area's collection chips.</summary>
    public IReadOnlyList<MediaCollectionLink> InCollections { get; }

    /// <summary>Whether the tags area has a collections row to show.</summary>
    public bool HasCollections => InCollections.Count > 0;
    /// <summary>
    /// Mirrors HasCollections for the "Linked to" block.
    /// </summary>
    public bool HasLinks => Links.Count > 0;

    /// <summary>Heading of the "Linked to" block, naming the count.</summary>
    public string LinksHeading => Links.Count == 0 ? Texts.Media.LinkedTo : Texts.Sources.Heading(Texts.Media.LinkedTo, Links.Count);

    /// <summary>The picture that would stand in for the right-hand preview — the file's decoded
    /// thumbnail, pushed down by the view. Null while it is still being read back, and for files
    /// without a display class.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsIcon), nameof(ShowsVideoMark))]
    public partial Avalonia.Media.Imaging.Bitmap? Preview { get; set; }

    /// <summary>Whether <see cref="Preview"/> was refused by the decoder, so the class icon stands.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsIcon), nameof(ShowsVideoMark))]
    public partial bool PreviewFailed { get; set; }

    /// <summary>Whether the class icon stands in for the file: always for kinds that have no
    /// thumbnail, and for the rest while there is no decoded bitmap to show.</summary>
    public bool ShowsIcon => File is not { HasThumbnail: true } || PreviewFailed;

    /// <summary>Whether the preview area marks the picture as a video — a video preview is always
    /// a still, so there is a play mark under it.</summary>
    public bool ShowsVideoMark => IsVideo && !ShowsIcon;

    /// <summary>
    /// These compare the record's type string exactly, so any other casing matches none of them.
    /// </summary>
    public bool IsDocument => Record.Type == "document";
    public bool IsAudio => Record.Type == "audio";
    public bool IsVideo => Record.Type == "video";

    /// <summary>
    /// Blank or whitespace-only values yield no row at all, so every field list holds only rows
    /// with something to read.
    /// </summary>
    private static IEnumerable<DetailField> Field(string label, string? value) =>
        string.IsNullOrWhiteSpace(value) ? [] : [new DetailField(label, value)];
}

/// <summary>What is selected, for the summary shown when more than one item is selected.</summary>
public sealed record MediaSelectionSummary(int Count, long Size, int Files)
{
    public int Count { get; } = Count;
    public long Size { get; } = Size;
    public int Files { get; } = Files;

    public string Heading => Texts.Media.ItemsSelected(Count);

    /// <summary>
    /// With no files the size is not shown, so a zero size never reads as a real total.
    /// </summary>
    public string Detail => Files == 0
        ? Texts.Media.NoneHasFile
        : Texts.Media.SizeInFiles(MediaText.Bytes(Size), Files);
}
