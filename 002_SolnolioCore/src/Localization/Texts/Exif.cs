namespace Solnolio.Core.Localization.Texts;

// The facts the media page reads out of a photo's or scan's own file.
public static class Exif
{
    /// <summary>The heading over the information a camera or scanner wrote into a picture's file.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>
    /// Label of the date the picture was taken, as written in its file.
    /// </summary>
    public static string DateTaken => _area.Text(1);

    /// <summary>When the picture was scanned or digitized.</summary>
    public static string Digitized => _area.Text(2);

    /// <summary>
    /// Label of the file's last change time, which may differ from when it was taken or digitized.
    /// </summary>
    public static string FileChanged => _area.Text(3);

    /// <summary>
    /// Label of the camera's maker.
    /// </summary>
    public static string CameraMake => _area.Text(4);

    /// <summary>
    /// Label of the camera's model.
    /// </summary>
    public static string CameraModel => _area.Text(5);

    /// <summary>
    /// Label of the lens.
    /// </summary>
    public static string Lens => _area.Text(6);

    /// <summary>A photo's exposure time.</summary>
    public static string Exposure => _area.Text(7);

    /// <summary>
    /// Label of the aperture. Its value is formatted by FNumber.
    /// </summary>
    public static string Aperture => _area.Text(8);

    /// <summary>A camera's ISO speed.</summary>
    public static string Iso => _area.Text(9);

    /// <summary>
    /// Label of the focal length. Its value is formatted by Millimetres.
    /// </summary>
    public static string FocalLength => _area.Text(10);

    /// <summary>The description written into a picture's file.</summary>
    public static string Description => _area.Text(11);

    /// <summary>Who made the picture, as written into its file.</summary>
    public static string Artist => _area.Text(12);

    public static string Copyright => _area.Text(13);

    /// <summary>
    /// Label of the software that wrote the file.
    /// </summary>
    public static string Software => _area.Text(14);

    /// <summary>
    /// Label of the GPS altitude. Its value is formatted by Metres.
    /// </summary>
    public static string Altitude => _area.Text(15);

    /// <summary>An exposure time in seconds, such as 1/125 s.</summary>
    public static string Seconds(object value) => _area.Format(16, value);

    /// <summary>An aperture, such as f/2.8.</summary>
    public static string FNumber(object value) => _area.Format(17, value);

    /// <summary>A focal length.</summary>
    public static string Millimetres(object value) => _area.Format(18, value);

    /// <summary>An altitude.</summary>
    public static string Metres(object value) => _area.Format(19, value);

    /// <summary>
    /// The order of the names must match the order of the entries and the getter numbers.
    /// </summary>
    internal static readonly TextArea _area = new("Exif", new[]
    {
        "Heading", "DateTaken", "Digitized", "FileChanged", "CameraMake", "CameraModel",
        "Lens", "Exposure", "Aperture", "Iso", "FocalLength", "Description", "Artist", "Copyright",
        "Software", "Altitude", "Seconds", "FNumber", "Millimetres", "Metres"
    }, new TextEntry[]
    {
        new("EXIF") { Note = "The heading over the information a camera or scanner wrote into a picture's file." },
        new("Date taken"),
        new("Digitized") { Note = "When the picture was scanned or digitized." },
        new("File changed"),
        new("Camera make"),
        new("Camera model"),
        new("Lens"),
        new("Exposure") { Note = "A photo's exposure time." },
        new("Aperture"),
        new("ISO") { Note = "A camera's ISO speed." },
        new("Focal length"),
        new("Description") { Note = "The description written into a picture's file." },
        new("Artist") { Note = "Who made the picture, as written into its file." },
        new("Copyright"),
        new("Software"),
        new("Altitude"),
        new("{value} s", "value") { Note = "An exposure time in seconds, such as 1/125 s." },
        new("f/{value}", "value") { Note = "An aperture, such as f/2.8." },
        new("{value} mm", "value") { Note = "A focal length." },
        new("{value} m", "value") { Note = "An altitude." },
    });
}
