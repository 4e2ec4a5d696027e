namespace Solnolio.Desktop.Printing;

using Solnolio.Core.Printing;
using Solnolio.UI.Services;
using System;
using System.IO;
using System.Linq;

/// <summary>
/// Writes the document to a PDF in a per-invocation temporary folder and
/// returns its path.
/// </summary>
/// <remarks>
/// Folders of earlier invocations are removed on a later write once they
/// are older than an hour.
/// </remarks>
public sealed class PdfSheetWriter : ISheetPrinter
{
    private static readonly TimeSpan KeepFor = TimeSpan.FromHours(1);

    private string _folder;

    public PdfSheetWriter(string folder)
    {
        _folder = folder;
    }

    /// <summary>
    /// Each write gets its own folder named with 12 hex digits of a new GUID, so equal titles never
    /// collide; CreateNew throws rather than overwrite an existing file.
    /// </summary>
    public string Write(PrintDocument document, PaperSize paper)
    {
        // Old folders are pruned only here, on the next write; with no further writes they stay.
        RemoveOld();
        var folder = Path.Combine(
            _folder,
            Guid.NewGuid().ToString("N")[..12]);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, FileName(document.Title) + ".pdf");
        using var stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
        SheetLayout.Write(document, paper, stream, SheetFonts.Shared);
        return path;
    }

    /// <summary>Removes the folders of earlier writes that are older than
    /// <see cref="KeepFor"/>.</summary>
    private void RemoveOld()
    {
        if (!Directory.Exists(_folder)) return;
        foreach (var folder in Directory.EnumerateDirectories(_folder))
        {
            try
            {
                // Age is measured from the folder's creation time; a folder that is locked or in
                // use is skipped and tried again on a later write.
                if (DateTime.UtcNow - Directory.GetCreationTimeUtc(folder) > KeepFor)
                    Directory.Delete(folder, true);
            }
            catch (Exception exception) when (exception is IOException
                or UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// Names the file after the document's title, without characters a file
    /// name cannot hold and at most 80 characters long.
    /// </summary>
    internal static string FileName(string title)
    {
        // The platform's invalid set is widened with the Windows-reserved characters, so a name
        // made on one system stays valid on the others.
        var invalid = Path.GetInvalidFileNameChars()
            .Concat("<>:\"/\\|?*")
            .ToHashSet();
        var clean = new string(title.Where(c => !invalid.Contains(c) && !char.IsControl(c))
            .ToArray())
            .Trim()
            .TrimEnd('.');
        // An empty or all-invalid title becomes "Sheet". The cut at 80 is trimmed again, so a
        // space at the cut cannot end the name.
        return clean.Length == 0
            ? "Sheet"
            : clean.Length <= 80 ? clean : clean[..80].Trim();
    }
}
