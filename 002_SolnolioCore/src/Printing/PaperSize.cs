using System;
using System.Collections.Generic;
using System.Linq;

namespace Solnolio.Core.Printing;

/// A paper size, the printed page's dimensions in points — 1 point is
/// 1/72 inch.
public sealed record PaperSize(string Id, double Width, double Height);

/// <summary>
/// Sizes are in points, so A4's 210 × 297 mm comes to 595.28 × 841.89; Letter's 8.5 × 11 in is
/// exactly 612 × 792.
/// </summary>
public static class PaperSizes {
    public static PaperSize A4 { get; } = new("a4", 595.28, 841.89);
    public static PaperSize Letter { get; } = new("letter", 612, 792);
    public static PaperSize A5 { get; } = new("a5", 419.53, 595.28);
    public static PaperSize Legal { get; } = new("legal", 612, 1008);

    /// <summary>
    /// Resolve and Normalize search this list, so a size left out of it can never be resolved or
    /// kept by id.
    /// </summary>
    public static IReadOnlyList<PaperSize> All { get; } = [A4, Letter, A5, Legal];

    /// Regions that use Letter; every other region, and no region at all,
    /// gets A4.
    static readonly HashSet<string> LetterRegions = new(StringComparer.OrdinalIgnoreCase) {
        "US", "CA", "MX", "PR", "PH", "CL", "CO", "VE", "GT", "CR", "PA", "SV", "NI", "DO", "BZ",
    };

    /// <summary>
    /// A null region, or any code absent from LetterRegions, yields A4; matching ignores case, so
    /// "us" and "US" both give Letter.
    /// </summary>
    public static PaperSize ForRegion(string? region) =>
        region is not null && LetterRegions.Contains(region) ? Letter : A4;

    /// Matches on the id, falling back on the region convention.
    public static PaperSize Resolve(string? id, string? region) =>
        All.FirstOrDefault(p => p.Id == id) ?? ForRegion(region);

    /// The id when it names a known paper size, empty otherwise.
    public static string Normalize(string? id) =>
        All.Any(p => p.Id == id) ? id! : "";
}
