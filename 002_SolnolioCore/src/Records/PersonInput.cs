namespace Solnolio.Core.Records;

/// <summary>The fields a new person needs, each optional one defaulting to null.</summary>
public sealed record PersonInput(
    string Sex,
    bool? Living,
    NameInput Name,
    IReadOnlyList<EventInput>? Events = null,
    string? Note = null,
    IReadOnlyList<RelationInput>? Relations = null);

/// <summary>The person fields one update sets.</summary>
public sealed record PersonUpdate(string? Sex, bool? Living);
