/*
 * Holds the display names of media kinds, of the kind filters on the Media page, of the tones a
 * picture can be shown in and of the file formats it recognises. Each is looked up by position in
 * one TextArea, and every member is a plain Text lookup with no arguments.
 */
namespace Solnolio.Core.Localization.Texts;

public static class MediaKinds
{
    /// <summary>
    /// The kind names at indices 0 to 4 pair, in the same order, with the filter labels at 5 to 9.
    /// </summary>
    public static string Image
        => _area.Text(0);

    public static string Document
        => _area.Text(1);

    public static string Audio
        => _area.Text(2);

    public static string Video
        => _area.Text(3);

    public static string Other
        => _area.Text(4);

    public static string Images
        => _area.Text(5);

    public static string Documents
        => _area.Text(6);

    /// <summary>
    /// AudioPlural and VideoPlural have the same English defaults as Audio and Video but their own
    /// entries, so a filter label can be given a different text from the kind name.
    /// </summary>
    public static string AudioPlural
        => _area.Text(7);

    public static string VideoPlural
        => _area.Text(8);

    public static string OtherPlural
        => _area.Text(9);

    /// <summary>
    /// The default for ToneNone is "Own colours", the tone in which the picture is shown as the
    /// file has it, not an absence of tone.
    /// </summary>
    public static string ToneNone
        => _area.Text(10);

    public static string ToneGray
        => _area.Text(11);

    public static string ToneSepia
        => _area.Text(12);

    /// <summary>
    /// Format names run from index 13 to 20; the Heic default adds that no preview is available
    /// yet.
    /// </summary>
    public static string Jpeg
        => _area.Text(13);

    public static string Png
        => _area.Text(14);

    public static string Gif
        => _area.Text(15);

    public static string Bmp
        => _area.Text(16);

    public static string WebP
        => _area.Text(17);

    public static string Tiff
        => _area.Text(18);

    public static string Heic
        => _area.Text(19);

    public static string Pdf
        => _area.Text(20);

    /// <summary>
    /// Key order and entry order must match the indices above: 21 keys and 21 entries, from Image
    /// at 0 to Pdf at 20.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "MediaKinds",
        [
            "Image", "Document", "Audio", "Video", "Other", "Images", "Documents", "AudioPlural", "VideoPlural",
            "OtherPlural", "ToneNone", "ToneGray", "ToneSepia", "Jpeg", "Png", "Gif", "Bmp", "WebP", "Tiff",
            "Heic", "Pdf",
        ],
        [
            new TextEntry("Image") { Note = "A kind of media item." },
            new TextEntry("Document") { Note = "A kind of media item." },
            new TextEntry("Audio") { Note = "A kind of media item." },
            new TextEntry("Video") { Note = "A kind of media item." },
            new TextEntry("Other") { Note = "A kind of media item." },
            new TextEntry("Images") { Note = "A filter on the Media page: image items." },
            new TextEntry("Documents") { Note = "A filter on the Media page: document items." },
            new TextEntry("Audio") { Note = "A filter on the Media page: audio items." },
            new TextEntry("Video") { Note = "A filter on the Media page: video items." },
            new TextEntry("Other") { Note = "A filter on the Media page: items of other kinds." },
            new TextEntry("Own colours") { Note = "A tone a picture is shown in: as the file has it." },
            new TextEntry("Black-and-white") { Note = "A tone a picture is shown in." },
            new TextEntry("Sepia") { Note = "A tone a picture is shown in." },
            new TextEntry("JPEG image"),
            new TextEntry("PNG image"),
            new TextEntry("GIF image"),
            new TextEntry("BMP image"),
            new TextEntry("WebP image"),
            new TextEntry("TIFF image"),
            new TextEntry("HEIC image (no preview yet)"),
            new TextEntry("PDF document"),
        ]);
}
