using System.IO.Compression;
using Solnolio.Core;
using Solnolio.Core.Gedcom;
using Solnolio.Data.Media;
using static Solnolio.Data.Records.MediaEditor;

namespace Solnolio.Data.Gedcom;

/// <summary>
/// Picture files carried with a GEDCOM (FR-019): pointed at by its OBJE
/// records but inside the file's zip wrapping (GEDZIP, .zip, .ged.zip) or
/// in a folder alongside it (a .gdz in all but name).
/// </summary>
public sealed class GedcomMediaFiles
{
    /// <summary>Pictures imported.</summary>
    public int Found => _files.Count;

    /// <summary>Referenced but absent from the file's wrapping.</summary>
    public int Missing { get; }

    /// <summary>
    /// One shared empty instance is returned whenever a GEDCOM names no local files.
    /// </summary>
    public static GedcomMediaFiles None { get; } =
        new(new Dictionary<string, StoredFile>(StringComparer.Ordinal), 0);

    /// <summary>
    /// The trim matches how references were keyed in CopyIn; keys are the text as written, not
    /// unescaped.
    /// </summary>
    public StoredFile? Find(string reference)
        => _files.GetValueOrDefault(reference.Trim());

    /// <summary>
    /// Copy each referenced file out of the GEDCOM into the library and
    /// remember where it came to rest. A file that cannot be read or
    /// copied joins <see cref="Missing"/> — never the exception.
    /// </summary>
    public static GedcomMediaFiles CopyIn(
        GedcomDocument document, string gedcomPath, MediaStore store,
        IProgress<double>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // Web addresses are left alone, and duplicates collapse so each file is copied once.
        // Missing therefore counts distinct references.
        var references = document.RecordsOf("OBJE")
            .SelectMany(r => r.All("FILE"))
            .Select(f => f.Value.Trim())
            .Where(v => v.Length > 0 && !GedcomImporter.IsWebAddress(v))
            .Distinct(StringComparer.Ordinal)
            .ToList();
        if (references.Count == 0) return None;

        // A zip is recognised by its first bytes, not its extension.
        using var archive = IsArchive(gedcomPath)
            ? ZipFile.OpenRead(gedcomPath)
            : null;
        var entries = archive is null ? null : new ArchiveEntries(archive);
        // GetFullPath gives even a bare file name a folder to resolve against.
        var folder = Path.GetDirectoryName(Path.GetFullPath(gedcomPath)) ?? "";
        var files = new Dictionary<string, StoredFile>(StringComparer.Ordinal);
        var missing = 0;
        for (var i = 0; i < references.Count; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var reference = references[i];
            // Only I/O, access and bad-zip errors count as missing; anything else, cancellation
            // included, ends the import.
            try
            {
                var stored = entries is not null
                    ? FromArchive(entries, reference, store, cancellationToken)
                    : FromFolder(folder, reference, store, cancellationToken);
                if (stored is null) missing++;
                else files[reference] = stored;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException
                or InvalidDataException)
            {
                // One unreadable picture must not take the import with it.
                missing++;
            }
            // Misses advance progress too, so the last report is 1.0.
            progress?.Report((i + 1) / (double)references.Count);
        }
        return new GedcomMediaFiles(files, missing);
    }

    private GedcomMediaFiles(
        Dictionary<string, StoredFile> files, int missing)
    {
        _files = files;
        Missing = missing;
    }

    private readonly Dictionary<string, StoredFile> _files;

    /// <summary>Zip signature: "PK\x03\x04", the local file header.</summary>
    private static bool IsArchive(string path)
    {
        Span<byte> header = stackalloc byte[4];
        using var stream = new FileStream(
            path, FileMode.Open, FileAccess.Read, FileShare.Read);
        // A file shorter than four bytes reads short and is treated as no archive.
        return stream.ReadAtLeast(header, 4, false) == 4
            && header.Length == 4
            && header[0] == 0x50 && header[1] == 0x4B
            && header[2] == 0x03 && header[3] == 0x04;
    }

    /// <summary>
    /// A reference as written, then unescaped when a writer escaped it, so
    /// the file is found either way.
    /// </summary>
    private static IEnumerable<string> Candidates(string reference)
    {
        yield return reference;
        var unescaped = Uri.UnescapeDataString(reference);
        // "My%20Photo.jpg" is tried as written, then as "My Photo.jpg"; a reference with no
        // escapes is tried once.
        if (unescaped != reference) yield return unescaped;
    }

    private static StoredFile? FromArchive(
        ArchiveEntries entries, string reference, MediaStore store,
        CancellationToken cancellationToken)
    {
        foreach (var candidate in Candidates(reference))
        {
            var entry = entries.Find(candidate);
            if (entry is null) continue;
            // The first candidate present wins. If storing it fails, later candidates are not
            // tried.
            using var stream = entry.Open();
            return MediaImporter.Store(
                store, stream, entry.Name, cancellationToken);
        }
        return null;
    }

    private static StoredFile? FromFolder(
        string folder, string reference, MediaStore store,
        CancellationToken cancellationToken)
    {
        foreach (var candidate in Candidates(reference))
        {
            string path;
            if (candidate.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                // A file URL names a path on this machine.
                if (!Uri.TryCreate(candidate, UriKind.Absolute, out var uri) || !uri.IsFile)
                    continue;
                path = uri.LocalPath;
            }
            else
            {
                // A writer may use either separator; relative paths are
                // taken from the GEDCOM's own folder.
                var slashed = candidate
                    .Replace('\\', Path.DirectorySeparatorChar)
                    .Replace('/', Path.DirectorySeparatorChar);
                path = Path.IsPathFullyQualified(slashed)
                    ? slashed
                    : Path.Combine(folder, slashed);
            }
            if (File.Exists(path))
                return MediaImporter.Store(store, path, cancellationToken);
        }
        return null;
    }

    /// <summary>
    /// The GEDCOM's zip wrapping, read once. References are compared with
    /// their separators smoothed out, exactly first, then ignoring case.
    /// </summary>
    private sealed class ArchiveEntries
    {
        private readonly Dictionary<string, ZipArchiveEntry> _exact = new(StringComparer.Ordinal);
        private readonly Dictionary<string, ZipArchiveEntry> _anyCase = new(StringComparer.OrdinalIgnoreCase);

        public ArchiveEntries(ZipArchive archive)
        {
            // Directory entries have an empty Name and are skipped.
            foreach (var entry in archive.Entries.Where(e => e.Name.Length > 0))
            {
                var key = Normalize(entry.FullName);
                // When two entries normalize alike, the first is kept. In _anyCase, names
                // differing only in case also collapse to the first.
                _exact.TryAdd(key, entry);
                _anyCase.TryAdd(key, entry);
            }
        }

        public ZipArchiveEntry? Find(string reference)
        {
            var key = Normalize(reference);
            // An exact match is preferred, so "Photos/a.jpg" finds that entry even if
            // "photos/a.jpg" also exists.
            return _exact.GetValueOrDefault(key) ?? _anyCase.GetValueOrDefault(key);
        }

        private static string Normalize(string path)
        {
            path = path.Replace('\\', '/');
            // "./img\\a.png" becomes "img/a.png", and "/img/a.png" becomes "img/a.png".
            while (path.StartsWith("./", StringComparison.Ordinal))
                path = path[2..];
            return path.TrimStart('/');
        }
    }
}
