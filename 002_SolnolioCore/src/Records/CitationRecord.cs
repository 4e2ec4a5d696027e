using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// One citation as listed on the Citations tab. Independent of any person:
/// the list and drawer show every citation in the database, and the
/// informant's role is NULL unless a fact link says otherwise.
/// </summary>
/// <param name="InformantRelation">
/// Who the informant is to the person, as printed or relayed —
/// or NULL when informant-only and nothing more is known.
/// </param>
/// <param name="Links">The subject's web links that cite this source.</param>
/// <param name="Notes">Notes attached to the citation.</param>
/// <param name="InformantPersonId">
/// The person this citation designates as its informant — a NESTED role:
/// the citation's own relationship to a STAMMTAFEL person, fixed once and
/// shared by every fact it supports. No star.
/// </param>
/// <param name="InformantPersonName">Display name of that person, when set.</param>
public sealed record CitationRecord(
    Guid Id,
    Guid SourceId,
    string? SourceTitle,
    string? Page,
    string? DateValue,
    string? DatePhrase,
    string? Transcription,
    string? AccessedDate,
    string? InformantName,
    string? InformantRelation,
    bool? IsContemporary,
    IReadOnlyList<WebLinkRecord> Links,
    IReadOnlyList<NoteRecord> Notes,
    int Facts,
    Guid? InformantPersonId = null,
    NameParts? InformantPersonName = null);
