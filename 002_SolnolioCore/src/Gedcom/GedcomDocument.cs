namespace Solnolio.Core.Gedcom;

/// <summary>A read GEDCOM file: its header, its records and the warnings from reading it.</summary>
public sealed class GedcomDocument
{
    private readonly string? encoding;

    public required GedcomNode Header { get; init; }
    public required IReadOnlyList<GedcomNode> Records { get; init; }
    /// <summary>
    /// The encoding can only be set and is not readable from outside.
    /// </summary>
    public required string Encoding { init => encoding = value; }
    public required IReadOnlyList<string> Warnings { get; init; }

    public IEnumerable<GedcomNode> RecordsOf(string tag) => Records.Where(r => r.Tag == tag);

    /// <summary>
    /// Falls back to the SOUR value itself when it has no NAME child; null when the header has no
    /// SOUR.
    /// </summary>
    public string? SourceSystem =>
        Header.Child("SOUR") is GedcomNode sys ? sys.ValueOf("NAME") ?? sys.Value : null;
}
