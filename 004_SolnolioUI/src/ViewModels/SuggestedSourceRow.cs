using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>A coverage row offered in the suggestion panel, ready to read.</summary>
public sealed record SuggestedSourceRow(SourceCoverageEntry Entry, string Name, string Detail) {
    /// <summary>
    /// An empty Detail means there is nothing more to show. Detail must not be null, because Length
    /// would throw.
    /// </summary>
    public bool HasDetail => Detail.Length > 0;

    /// <summary>What the "Cite" button on this row says, already named.</summary>
    public string CiteName => Texts.Citations.CiteNamed(Name);
}

/// <summary>A citation already attached to this record, offered to re-cite rather than to create.</summary>
public sealed record KnownCitationRow(CitedSourceRecord Citation, string Name, string Detail) {
    /// <summary>
    /// Same rule as SuggestedSourceRow.HasDetail.
    /// </summary>
    public bool HasDetail => Detail.Length > 0;

    /// <summary>As <see cref="SuggestedSourceRow.CiteName"/>.</summary>
    public string CiteName => Texts.Citations.CiteNamed(Name);
}

/// <summary>A suggestion to fill an empty field - nothing is taken.</summary>
public sealed record SuggestedSourceFill(DateColumns? Date, string? Place);
