using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One row of media tiles, at most four. <paramref name="Heading"/>, when
/// not null, is shown above the row.
/// </summary>
public sealed record MediaRow(int Index, IReadOnlyList<MediaTile> Tiles, string? Heading = null)
{
    /// <summary>
    /// Index counts rows from zero over the whole layout, across both headed groups.
    /// </summary>
    public int Index { get; } = Index;

    /// <summary>False when the row has no heading, so no empty band shows.</summary>
    public bool HasHeading => Heading is not null;
}
