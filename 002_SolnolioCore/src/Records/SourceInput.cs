namespace Solnolio.Core.Records;

/// <summary>What a person gave to record a source: its title and the rest; blanks mean nothing to say about that.</summary>
public sealed record SourceInput(
    string Title,
    string? Abbreviation = null,
    string? Author = null,
    string? Publication = null,
    string? Publisher = null,
    string? Type = null,
    string? Classification = null,
    string? Agency = null,
    SourceRepositoryInput? Repository = null,
    IReadOnlyList<SourceCoverageInput>? Coverage = null,
    IReadOnlyList<WebLinkInput>? Links = null,
    IReadOnlyList<Guid>? Collections = null,
    string? Note = null,
    IReadOnlyList<string>? CollectionNames = null);
