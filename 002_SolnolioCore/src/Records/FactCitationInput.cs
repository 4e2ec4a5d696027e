namespace Solnolio.Core.Records;

/// <summary>
/// A source-library citation bound to one fact during create/edit. Either a
/// cloned library citation (the fact's citation_id) or an inline one
/// (citation_id NULL) — matching how a migrated person's facts are
/// stored, so citations are reused rather than duplicated.
/// </summary>
public sealed record FactCitationInput
{
    public FactCitationInput(Guid? LinkId, Guid? CitationId, CitationInput Citation, CitationAnalysis Analysis)
    {
        // Properties have getters only, so a with-expression cannot set them. Any change of link,
        // citation or analysis needs this constructor.
        this.LinkId = LinkId;
        this.CitationId = CitationId;
        this.Citation = Citation;
        this.Analysis = Analysis;
    }

    /// <summary>
    /// A null LinkId and null CitationId are both accepted here. Nothing in this record ties one to
    /// the other.
    /// </summary>
    public Guid? LinkId { get; }
    public Guid? CitationId { get; }
    public CitationInput Citation { get; }
    public CitationAnalysis Analysis { get; }
}

/// <summary>Qualitative weighing of one fact by one citation (GPS doctrine).</summary>
public sealed record CitationAnalysis
{
    /// <summary>No analysis; the database default applies.</summary>
    public static readonly CitationAnalysis None = new(null, null, null);

    /// <summary>
    /// Every parameter defaults to null, so new CitationAnalysis() carries the same null values as
    /// None.
    /// </summary>
    public CitationAnalysis(int? Quality = null, string? InformationType = null, string? EvidenceType = null)
    {
        this.Quality = Quality;
        this.InformationType = InformationType;
        this.EvidenceType = EvidenceType;
    }

    public int? Quality { get; }
    public string? InformationType { get; }
    public string? EvidenceType { get; }
}
