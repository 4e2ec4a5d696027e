using System.Collections.Generic;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;

namespace Solnolio.UI.Controls;

/// <summary>What one person card shows: its name, life lines and picture.</summary>
public sealed record TreeCardContent(
    NameParts Name,
    string? Life,
    IReadOnlyList<string>? LifeLines = null,
    PersonPicture? Picture = null,
    Sex Sex = default);
