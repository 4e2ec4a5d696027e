using Solnolio.Core.Records;
using Solnolio.Core.Localization;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One grid cell: a chip. <see cref="Status"/> colours it (found / missing /
/// not expected); <see cref="Cited"/> marks a cited record; <see cref="Tip"/> is
/// its tooltip text.
/// </summary>
public sealed record CensusGridCell(CensusStatus Status, bool Cited, string Tip = "")
{
    /// <summary>
    /// These redeclare the positional parameters as get-only properties, so a with-expression
    /// cannot change them.
    /// </summary>
    public CensusStatus Status { get; } = Status;
    public bool Cited { get; } = Cited;
    public bool IsFound => Status == CensusStatus.Found;
    /// <summary>
    /// A citation is shown only on a found cell; a cited cell with another status does not count as
    /// cited.
    /// </summary>
    public bool IsCited => IsFound && Cited;
    public bool IsMissing => Status == CensusStatus.Missing;
    public bool IsNotExpected => Status == CensusStatus.NotExpected;
}

/// <summary>A person on the grid and one cell per column.</summary>
public sealed record CensusGridRow(RelationshipStep Person, string Relation,
    IReadOnlyList<CensusGridCell> Cells);

/// <summary>A census-year column header. <see cref="Country"/> may be empty.</summary>
public sealed record CensusGridColumn(string Header, string Country, string Tip)
{
    /// <summary>
    /// The country line is shown only when the country text is not empty.
    /// </summary>
    public bool HasCountry => Country.Length > 0;
}
