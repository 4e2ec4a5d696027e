using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Everything a citation editor needs, and nothing it does not - bundled once, where it
/// was threaded, one extra parameter at a time, through every dialog that holds a fact.
/// </summary>
public sealed record CitationEditing(
    IReadOnlyList<SourceChoice> Sources,
    Func<DialogViewModel, Task<bool>> ShowNested,
    Func<Guid, CancellationToken, Task<IReadOnlyList<CitationRecord>>>? CitationsOf = null,
    DateFormatter? Dates = null,
    bool NormalizeDates = false,
    Func<Action<PersonOption>, PersonSearchViewModel>? PersonSearch = null,
    PersonalKnowledgeChoice? Personal = null,
    IReadOnlyList<SourceCoverageEntry>? Coverage = null,
    Func<EditorMediaViewModel>? Media = null,
    IReadOnlyList<CitedSourceRecord>? Known = null);
