/*
 * Immutable records describing media files, named collections and the list entries that make up a
 * media catalog. A catalog holds entries and collection records, and each entry may carry one file
 * record and a list of collection ids. File records store raw fields and work out display
 * settings, preview flags and an orientation-aware size each time these are read.
 */
namespace Solnolio.Core.Records;

public sealed record MediaFileRecord
{
    /// <summary>
    /// Optional parameters default to no EXIF data, no fine rotation, no crop, no tone, and zero
    /// brightness and contrast.
    /// </summary>
    public MediaFileRecord(Guid Id, string ContentHash, string FileName, string MimeType, string Title,
        int? Width, int? Height, long? Size, int Orientation, string? ExifJson = null,
        double FineRotation = 0, Media.MediaCrop? Crop = null, Media.PictureTone Tone = Media.PictureTone.None,
        double Brightness = 0, double Contrast = 0)
    { this.Id = Id; this.ContentHash = ContentHash; this.FileName = FileName; this.MimeType = MimeType; this.Title = Title;
      this.Width = Width; this.Height = Height; this.Size = Size; this.Orientation = Orientation; this.ExifJson = ExifJson;
      this.FineRotation = FineRotation; this.Crop = Crop; this.Tone = Tone; this.Brightness = Brightness; this.Contrast = Contrast; }

    public Guid Id { get; }
    public string ContentHash { get; }
    public string FileName { get; }
    public string MimeType { get; }
    public string Title { get; }
    public int? Width { get; }
    public int? Height { get; }
    public long? Size { get; }
    public int Orientation { get; }
    public string? ExifJson { get; }
    public double FineRotation { get; }
    public Media.MediaCrop? Crop { get; }
    public Media.PictureTone Tone { get; }
    public double Brightness { get; }
    public double Contrast { get; }

    /// <summary>
    /// Builds a new display value on every read from the six stored fields.
    /// </summary>
    public Media.MediaDisplay Display => new(Orientation, FineRotation, Crop, Tone, Brightness, Contrast);
    public bool CanPreview => Media.MediaTypes.CanPreview(MimeType);
    public bool HasThumbnail => Media.MediaTypes.HasThumbnail(MimeType);
    /// <summary>
    /// Swaps the dimensions for quarter turns, so a 4000x3000 file with Orientation 90 gives (3000,
    /// 4000), while 0 or 180 keeps (4000, 3000). It is null when either dimension is unknown.
    /// </summary>
    public (int Width, int Height)? ShownSize
        => Width is int w && Height is int h
            ? Orientation is 90 or 270 ? (h, w) : (w, h)
            : null;
}

public sealed record MediaCollectionRecord(Guid Id, string Name, string Description, int Items);

public sealed record MediaListEntry(
    Guid Id, string Type, string Title, string Description, string DateValue, string DatePhrase,
    int? DateSort, string Place, MediaFileRecord? File, int Files, int Links, long CreatedAt,
    IReadOnlyList<Guid>? Collections = null)
{
    /// <summary>
    /// Compares Collections element by element rather than by reference, and treats a null list as
    /// empty, so null and [] count as equal.
    /// </summary>
    public bool Equals(MediaListEntry? other)
        => other is not null && Id == other.Id && Type == other.Type && Title == other.Title
           && Description == other.Description && DateValue == other.DateValue && DatePhrase == other.DatePhrase
           && DateSort == other.DateSort && Place == other.Place && File == other.File
           && Files == other.Files && Links == other.Links && CreatedAt == other.CreatedAt
           && (Collections ?? []).SequenceEqual(other.Collections ?? []);

    /// <summary>
    /// Hashes only fields that Equals also compares, so equal entries still get equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Id, Title, DateValue, Place, File, Links);
}

public sealed record MediaCatalog(IReadOnlyList<MediaListEntry> Items, IReadOnlyList<MediaCollectionRecord>? Collections = null)
{
    /// <summary>
    /// One shared instance with no items and an empty collection list.
    /// </summary>
    public static MediaCatalog Empty { get; } = new([], []);
}
