using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Display-ready text for media items: the user's title (or the file name
/// when there is none), the localised type, and file sizes.
/// </summary>
public static class MediaText
{
    /// <summary>
    /// A title that is null, empty or only whitespace falls back to the file name, and to the
    /// untitled text only when the file name is null as well.
    /// </summary>
    public static string Title(string? title, string fileName) =>
        string.IsNullOrWhiteSpace(title) ? (fileName ?? Texts.Media.Untitled) : title;

    /// <summary>
    /// The kind shown for an item: the image format (Jpeg, Png, Tiff...) or
    /// Pdf for documents, falling back to the media type.
    /// </summary>
    public static string Kind(string type, string? mimeType) => mimeType switch
    {
        "image/jpeg" => Texts.MediaKinds.Jpeg,
        "image/png" => Texts.MediaKinds.Png,
        "image/gif" => Texts.MediaKinds.Gif,
        "image/bmp" => Texts.MediaKinds.Bmp,
        "image/webp" => Texts.MediaKinds.WebP,
        "image/tiff" => Texts.MediaKinds.Tiff,
        "image/heic" or "image/heif" => Texts.MediaKinds.Heic,
        "application/pdf" => Texts.MediaKinds.Pdf,
        _ => MediaTypes.Name(type)
    };

    /// <summary>A file size for display.</summary>
    public static string Bytes(long bytes) => bytes switch
    {
        < 1024 => Texts.Media.SizeBytes(bytes),
        < 1024 * 1024 => Texts.Media.SizeKilobytes(bytes / 1024d),
        < 1024L * 1024 * 1024 => Texts.Media.SizeMegabytes(bytes / (1024d * 1024)),
        _ => Texts.Media.SizeGigabytes(bytes / (1024d * 1024 * 1024))
    };

    /// <summary>What kind of link a media link record is.</summary>
    public static string LinkKind(MediaLinkRecord link) => link.EntityType switch
    {
        "person" => link.IsPrimary ? Texts.Media.LinkMainPicture : Texts.Common.Person,
        "couple" => Texts.Common.Family,
        "event" => Texts.Common.Event,
        "source" => Texts.Common.Source,
        "citation" or "citation_ref" => Texts.Common.Citation,
        "place" => Texts.Common.Place,
        "note" => Texts.Common.Note,
        _ => Texts.Media.LinkRecord
    };

    /// <summary>
    /// The entity a link record stands for, as a single line built from the
    /// snapshot stored on the link.
    /// </summary>
    public static string Link(
        MediaLinkRecord link,
        IReadOnlyDictionary<Guid, NameParts>? names,
        Func<string, string>? eventTypeName,
        DateFormatter dates)
    {
        // Each person id with no entry in the names map, or a null map, still takes a place in the
        // list as an unknown person, so the count of people stays right.
        string persons = SourceTexts.And(
            (link.Persons ?? Array.Empty<Guid>()).Select(id =>
                names?.TryGetValue(id, out var p) == true ? PersonText.Name(p) : Texts.Sources.UnknownPerson));
        // A year that formats as "?" counts as no year, so it never appears in the link text.
        string? year = dates.FormatYear(link.DateValue, link.DatePhrase) is { } y && y != "?" ? y : null;

        // An event without a type, and a source or citation without a title, falls through to the
        // deleted wording, as does any entity type not listed here. A citation_ref link always
        // shows as deleted here, even though LinkKind names it a citation.
        return link.EntityType switch
        {
            "person" or "couple" => persons.Length > 0 ? persons : Texts.Media.LinkDeleted,
            "event" when link.EventType is { } type =>
                EventLink(eventTypeName?.Invoke(type) ?? type, persons, year),
            "source" when link.Title is { } title =>
                SourceLink(title, link.Detail, null),
            "citation" when link.Title is { } title =>
                SourceLink(title, link.Detail, year),
            _ => Texts.Media.LinkDeleted
        };
    }

    /// <summary>
    /// Each pairing of people present and year present has its own wording. With neither, only the
    /// event type is shown.
    /// </summary>
    private static string EventLink(string type, string persons, string? year) =>
        (persons.Length > 0, year) switch
        {
            (true, not null) => Texts.Media.LinkEventOfYear(type, persons, year),
            (true, null) => Texts.Sources.FactEventOf(type, persons),
            (false, not null) => Texts.Media.LinkEventYear(type, year),
            (false, null) => type
        };

    /// <summary>
    /// A page is stored as the link's detail. Sources pass a null year, so they only ever take the
    /// page-only or title-only forms.
    /// </summary>
    private static string SourceLink(string title, string? page, string? year) =>
        (page, year) switch
        {
            (not null, not null) => Texts.Media.LinkCitationPageYear(title, page, year),
            (not null, _) => Texts.Sources.CitationName(title, page),
            (_, not null) => Texts.Media.LinkCitationYear(title, year),
            _ => title
        };

    /// <summary>The status wording for deleted items.</summary>
    public static Phrase Deleted(IReadOnlyList<string> titles) =>
        titles.Count == 1 ? Texts.MediaHistory.DeletedMediaItem(titles[0]) : Texts.MediaHistory.DeletedMediaItems(titles.Count);
}
