/*
 * Holds one result row and derives display texts for its generation and score.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;

namespace Solnolio.UI.ViewModels;

// One result row.
public sealed record BrickWallRow(
    Guid Id,
    NameParts Name,
    string? Life,
    string? Relation,
    int Generation,
    string Missing,
    bool MissingBoth,
    int? Score)
{
    /// <summary>
    /// Declared get-only, so a with expression cannot change Generation.
    /// </summary>
    public int Generation { get; } = Generation;

    public bool HasLife => Life is not null;

    /// <summary>
    /// Generation zero gets its own text instead of a number.
    /// </summary>
    public string GenerationText => Generation == 0
        ? Texts.BrickWalls.GenerationPerson
        : Texts.BrickWalls.Generation(Generation);

    /// <summary>
    /// Uses the current culture, so 85 becomes "85 %"; a null Score leaves just " %".
    /// </summary>
    public string ScoreText => string.Create(CultureInfo.CurrentCulture, $"{Score} %");
}
