namespace Solnolio.Core.Records;

/// <summary>A row of the role_types reference table.</summary>
public sealed record RoleTypeRecord(
    string Code,
    string Name,
    bool IsBuiltin,
    int SortOrder);
