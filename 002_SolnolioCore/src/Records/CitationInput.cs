using System;
using System.Collections.Generic;
using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

/// <summary>A citation as a user types it.</summary>
/// <param name="SourceId">An existing source.</param>
/// <param name="NewSource">Or the source to create in the same save; takes precedence.</param>
public sealed record CitationInput(
    Guid? SourceId,
    SourceInput? NewSource = null,
    string? Page = null,
    DateColumns? Date = null,
    string? Transcription = null,
    string? AccessedDate = null,
    string? InformantName = null,
    string? InformantRelation = null,
    bool? IsContemporary = null,
    IReadOnlyList<WebLinkInput>? Links = null,
    string? Note = null,
    Guid? InformantPersonId = null,
    IReadOnlyList<Guid>? Media = null);
