using System.Globalization;
using System.Text.Json;

namespace Solnolio.Core.Media;

/// <summary>
/// The EXIF of an original: a ragged bag of tags, almost all of them optional.
/// Values are kept as the reader returned them (dates as
/// "2012:07:21 14:30:00") and prepared for reading only when shown.
/// </summary>
public sealed class ExifData(IReadOnlyDictionary<string, string> tags)
{
    public IReadOnlyDictionary<string, string> Tags { get; } = tags;

    /// <summary>The tags shown on a photo, in the order worth showing.</summary>
    private static readonly string[] Shown =
    [
        "DateTimeOriginal",
        "DateTimeDigitized",
        "DateTime",
        "Make",
        "Model",
        "LensModel",
        "ExposureTime",
        "FNumber",
        "ISOSpeedRatings",
        "FocalLength",
        "ImageDescription",
        "Artist",
        "Copyright",
        "Software",
        "GPSAltitude",
    ];

    private static string Label(string tag) => tag switch
    {
        "DateTimeOriginal" => Localization.Texts.Exif.DateTaken,
        "DateTimeDigitized" => Localization.Texts.Exif.Digitized,
        "DateTime" => Localization.Texts.Exif.FileChanged,
        "Make" => Localization.Texts.Exif.CameraMake,
        "Model" => Localization.Texts.Exif.CameraModel,
        "LensModel" => Localization.Texts.Exif.Lens,
        "ExposureTime" => Localization.Texts.Exif.Exposure,
        "FNumber" => Localization.Texts.Exif.Aperture,
        "ISOSpeedRatings" => Localization.Texts.Exif.Iso,
        "FocalLength" => Localization.Texts.Exif.FocalLength,
        "ImageDescription" => Localization.Texts.Exif.Description,
        "Artist" => Localization.Texts.Exif.Artist,
        "Copyright" => Localization.Texts.Exif.Copyright,
        "Software" => Localization.Texts.Exif.Software,
        "GPSAltitude" => Localization.Texts.Exif.Altitude,
        _ => tag,
    };

    /// <summary>The raw value of a tag, if present.</summary>
    public string? this[string tag] => Tags.TryGetValue(tag, out var value) ? value : null;

    /// <summary>When the photo was taken, as the camera recorded it; digitized is an honest fallback.</summary>
    public string? DateTaken => this["DateTimeOriginal"] ?? this["DateTimeDigitized"];

    /// <summary>Orientation 1..8; 1 (upright) when absent or out of range.</summary>
    public int Orientation =>
        int.TryParse(this["Orientation"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var o) &&
        o is >= 1 and <= 8 ? o : 1;

    /// <summary>How many degrees clockwise the photo must turn to be upright: 0, 90, 180 or 270.</summary>
    public int Rotation => Orientation switch
    {
        3 or 4 => 180,
        6 or 7 => 90,
        5 or 8 => 270,
        _ => 0,
    };

    /// <summary>The stored latitude read as a number. Null when absent or not a plain number.</summary>
    public double? Latitude => Number(this["GPSLatitude"]);

    /// <summary>The stored longitude read as a number. Null when absent or not a plain number.</summary>
    public double? Longitude => Number(this["GPSLongitude"]);

    /// <summary>The full pixel dimensions as the image itself reports them; <c>null</c> when unknown.</summary>
    public (int width, int height)? Size
    {
        get
        {
            // The Pixel*Dimension tags win over ImageWidth/ImageLength; each axis falls back on
            // its own, so width and height may come from different tags.
            var w = Int(this["PixelXDimension"]) ?? Int(this["ImageWidth"]);
            var h = Int(this["PixelYDimension"]) ?? Int(this["ImageLength"]);
            // Both sides must be positive; a zero, a negative or an unparsable value on either
            // axis makes the size unknown.
            return w is > 0 && h is > 0 ? (w.Value, h.Value) : null;
        }
    }

    /// <summary>
    /// The photograph's date in GEDCOM form ("1 JUL 2012"), for when a
    /// timestamp is all there is. No time: GEDCOM dates carry the day.
    /// </summary>
    public string? DateTakenGedcom
    {
        get
        {
            var raw = DateTaken;
            // A raw value shorter than 10 characters, or with non-digits at 0-3, 5-6 or 8-9, gives
            // null; the separators themselves are not checked. DaysInMonth rejects 31 APR or 29
            // FEB in a non-leap year, and runs only after month is known to be 1..12, since it
            // throws outside that range.
            if (raw is null || raw.Length < 10 ||
                !int.TryParse(raw.AsSpan(0, 4), NumberStyles.None, CultureInfo.InvariantCulture, out var year) ||
                !int.TryParse(raw.AsSpan(5, 2), NumberStyles.None, CultureInfo.InvariantCulture, out var month) ||
                !int.TryParse(raw.AsSpan(8, 2), NumberStyles.None, CultureInfo.InvariantCulture, out var day) ||
                year < 1800 || month is < 1 or > 12 || day < 1 ||
                day > DateTime.DaysInMonth(year, month))
                return null;
            string[] months = ["JAN", "FEB", "MAR", "APR", "MAY", "JUN",
                               "JUL", "AUG", "SEP", "OCT", "NOV", "DEC"];
            // Day is written without a leading zero: "2012:07:01 ..." becomes "1 JUL 2012". The
            // month names come from the fixed table, never from the current culture.
            return string.Create(CultureInfo.InvariantCulture, $"{day} {months[month - 1]} {year}");
        }
    }

    /// <summary>
    /// The readable rows for the EXIF panel, in display order. Dates are
    /// re-formatted for reading; exposure, aperture, focal length and altitude
    /// get their units; every other value is shown as the camera wrote it.
    /// </summary>
    public IReadOnlyList<(string Label, string Value)> Display()
    {
        var rows = new List<(string, string)>();
        foreach (var tag in Shown)
        {
            // Absent tags are skipped rather than shown empty, so the row count varies from photo
            // to photo.
            if (this[tag] is not { } value)
                continue;

            // Unknown tags never reach here, since only Shown is walked; Label's fallback to the
            // raw tag name covers any tag added to Shown without a text.
            rows.Add((Label(tag), tag switch
            {
                "DateTimeOriginal" or "DateTimeDigitized" or "DateTime" => ReadableTime(value),
                "ExposureTime" => Localization.Texts.Exif.Seconds(value),
                "FNumber" => Localization.Texts.Exif.FNumber(value),
                "FocalLength" => Localization.Texts.Exif.Millimetres(value),
                "GPSAltitude" => Localization.Texts.Exif.Metres(value),
                _ => value,
            }));
        }
        return rows;
    }

    /// <summary>The bag as stored: a JSON object of tag to raw value.</summary>
    public string ToJson() =>
        JsonSerializer.Serialize(
            Tags.ToDictionary(t => t.Key, t => t.Value, StringComparer.Ordinal),
            MediaJsonContext.Default.DictionaryStringString);

    /// <summary>Reads the bag back; an empty or unreadable one is no EXIF at all.</summary>
    public static ExifData? FromJson(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return null;
        try
        {
            var tags = JsonSerializer.Deserialize(json, MediaJsonContext.Default.DictionaryStringString);
            // Literal JSON null and an empty object both come back as no EXIF, the same as blank
            // input, so callers never see an empty bag.
            return tags is { Count: > 0 } ? new ExifData(tags) : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Only the two date colons turn into dashes; the rest is kept as written, so "2012:07:21
    /// 14:30:00" reads "2012-07-21 14:30:00". Values that do not match this shape pass through
    /// unchanged.
    /// </summary>
    private static string ReadableTime(string value) =>
        value.Length >= 10 && value[4] == ':' && value[7] == ':'
            ? $"{value[..4]}-{value[5..7]}-{value[8..]}"
            : value;

    /// <summary>
    /// NumberStyles.Float accepts sign, decimal point and exponent but no group separators, and the
    /// invariant culture keeps "48.85" from being misread under a comma-decimal locale.
    /// </summary>
    private static double? Number(string? text) =>
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : null;

    private static int? Int(string? text) =>
        int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : null;
}

/// <summary>Source-generated JSON for the tag bag, so saving EXIF needs no reflection.</summary>
[System.Text.Json.Serialization.JsonSerializable(typeof(Dictionary<string, string>))]
internal sealed partial class MediaJsonContext : System.Text.Json.Serialization.JsonSerializerContext;
