namespace Solnolio.Core.Records;

/// <summary>
/// Roles recorded against group event types. The record-keeper's words become the indexed
/// position; kinship roles are checked against the group's type.
/// </summary>
public static class GroupRoles
{
    /// <summary>The kinship vocabulary these roles are checked against.</summary>
    public static IReadOnlySet<string> Relationship { get; } = new HashSet<string>(StringComparer.Ordinal)
    {
        "CHIL", "FATH", "MOTH", "PARENT", "HUSB", "WIFE", "SPOU"
    };

    /// <summary>True when a role may be recorded against the group's type.</summary>
    public static bool Allows(EventTypeRecord type, string? role) =>
        !type.IsGroup || !Relationship.Contains(role ?? "");

    /// <summary>True when the role carries the kinship reading for the group's type.</summary>
    public static bool IsConverted(EventTypeRecord type, string? role) =>
        type.IsGroup && Relationship.Contains(role ?? "");

    /// <summary>The position a role indexes under: the given position, or else the record-keeper's own words for the role.</summary>
    public static string? PositionOf(string roleWords, string? position) =>
        string.IsNullOrWhiteSpace(position) ? roleWords.Trim() : position.Trim();
}
