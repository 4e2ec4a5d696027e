/*
 * Works out, from a file name's extension alone, what kind of media a file is and its MIME type,
 * then from that MIME type whether it can be previewed, gets a video still frame, or gets a
 * thumbnail at all. The extension lookup ignores case, so "photo.JPG" matches ".jpg", and an
 * extension not in the table gives the type "other" and no MIME type. Types are plain strings that
 * Name and PluralName turn into localized labels. IsPicture needs both the "image" type and a
 * previewable MIME type, so a ".heic" file is an image but not a picture.
 */
using System.IO;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Media;

/// <summary>
/// The known media types by file extension, with the MIME type of each.
/// </summary>
public static class MediaTypes
{
    /// <summary>extension → (mime type, media type)</summary>
    private static readonly Dictionary<string, (string Mime, string Type)> Known =
        new(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = ("image/jpeg", "image"),
            [".jpeg"] = ("image/jpeg", "image"),
            [".jpe"] = ("image/jpeg", "image"),
            [".png"] = ("image/png", "image"),
            [".gif"] = ("image/gif", "image"),
            [".bmp"] = ("image/bmp", "image"),
            [".webp"] = ("image/webp", "image"),
            [".tif"] = ("image/tiff", "image"),
            [".tiff"] = ("image/tiff", "image"),
            [".heic"] = ("image/heic", "image"),
            [".heif"] = ("image/heif", "image"),
            [".pdf"] = ("application/pdf", "document"),
            [".txt"] = ("text/plain", "document"),
            [".rtf"] = ("application/rtf", "document"),
            [".doc"] = ("application/msword", "document"),
            [".docx"] = ("application/vnd.openxmlformats-officedocument.wordprocessingml.document", "document"),
            [".odt"] = ("application/vnd.oasis.opendocument.text", "document"),
            [".mp3"] = ("audio/mpeg", "audio"),
            [".wav"] = ("audio/wav", "audio"),
            [".m4a"] = ("audio/mp4", "audio"),
            [".ogg"] = ("audio/ogg", "audio"),
            [".flac"] = ("audio/flac", "audio"),
            [".oga"] = ("audio/ogg", "audio"),
            [".opus"] = ("audio/opus", "audio"),
            [".aac"] = ("audio/aac", "audio"),
            [".aif"] = ("audio/aiff", "audio"),
            [".aiff"] = ("audio/aiff", "audio"),
            [".wma"] = ("audio/x-ms-wma", "audio"),
            [".amr"] = ("audio/amr", "audio"),
            [".mp4"] = ("video/mp4", "video"),
            [".m4v"] = ("video/mp4", "video"),
            [".mov"] = ("video/quicktime", "video"),
            [".avi"] = ("video/x-msvideo", "video"),
            [".mkv"] = ("video/x-matroska", "video"),
            [".webm"] = ("video/webm", "video"),
            [".mpg"] = ("video/mpeg", "video"),
            [".mpeg"] = ("video/mpeg", "video"),
            [".mpe"] = ("video/mpeg", "video"),
            [".m2v"] = ("video/mpeg", "video"),
            [".vob"] = ("video/mpeg", "video"),
            [".mts"] = ("video/mp2t", "video"),
            [".m2ts"] = ("video/mp2t", "video"),
            [".dv"] = ("video/x-dv", "video"),
            [".3gp"] = ("video/3gpp", "video"),
            [".3g2"] = ("video/3gpp2", "video"),
            [".wmv"] = ("video/x-ms-wmv", "video"),
            [".asf"] = ("video/x-ms-asf", "video"),
            [".flv"] = ("video/x-flv", "video"),
            [".ogv"] = ("video/ogg", "video"),
        };

    /// <summary>The MIME types that can be previewed directly.</summary>
    private static readonly HashSet<string> Previewable = new(StringComparer.OrdinalIgnoreCase)
    {
        "image/jpeg", "image/png", "image/gif", "image/bmp", "image/webp", "image/tiff", "application/pdf",
    };

    /// <summary>
    /// The type codes in display order, with "other" last; FromFileName only ever returns one of
    /// these strings.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = ["image", "document", "audio", "video", "other"];

    /// <summary>
    /// Matching is ordinal and case-sensitive, so "Image", an empty string or any unknown code
    /// falls to the Other label rather than failing.
    /// </summary>
    public static string Name(string type) => type switch
    {
        "image" => Texts.MediaKinds.Image,
        "document" => Texts.MediaKinds.Document,
        "audio" => Texts.MediaKinds.Audio,
        "video" => Texts.MediaKinds.Video,
        _ => Texts.MediaKinds.Other,
    };

    /// <summary>Whether the type is a recording: audio or video.</summary>
    public static bool IsRecording(string type) => type is "audio" or "video";

    /// <summary>
    /// Mirrors Name with plural labels, so a new type code needs a case in both switches or it
    /// shows as Other in one of them.
    /// </summary>
    public static string PluralName(string type) => type switch
    {
        "image" => Texts.MediaKinds.Images,
        "document" => Texts.MediaKinds.Documents,
        "audio" => Texts.MediaKinds.AudioPlural,
        "video" => Texts.MediaKinds.VideoPlural,
        _ => Texts.MediaKinds.OtherPlural,
    };

    /// <summary>What a file's name says it holds; "other" when it says nothing.</summary>
    public static string FromFileName(string fileName) =>
        Known.TryGetValue(Path.GetExtension(fileName), out var known) ? known.Type : "other";

    /// <summary>
    /// Uses the same table as FromFileName: "clip.MOV" gives "video/quicktime", while "notes" or
    /// "data.xyz" give null, which CanPreview, HasStillFrame and HasThumbnail all treat as false.
    /// </summary>
    public static string? MimeType(string fileName) =>
        Known.TryGetValue(Path.GetExtension(fileName), out var known) ? known.Mime : null;

    /// <summary>Whether the MIME type can be previewed directly.</summary>
    public static bool CanPreview(string? mimeType) => mimeType is not null && Previewable.Contains(mimeType);

    /// <summary>Videos get a still frame as their thumbnail.</summary>
    public static bool HasStillFrame(string? mimeType) => mimeType?.StartsWith("video/", StringComparison.Ordinal) is true;

    /// <summary>Whether a thumbnail can be made of this media at all.</summary>
    public static bool HasThumbnail(string? mimeType) => CanPreview(mimeType) || HasStillFrame(mimeType);

    /// <summary>Only previewable images count as pictures.</summary>
    public static bool IsPicture(string type, string? mimeType) => type == "image" && CanPreview(mimeType);

    /// <summary>Whether the MIME type is one of the previewable picture formats.</summary>
    public static bool HasImageHeader(string? mimeType) => mimeType is "image/jpeg" or "image/png" or "image/gif" or "image/bmp" or "image/webp" or "image/tiff";
}
