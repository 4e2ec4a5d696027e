using System.Collections.Generic;

namespace Solnolio.Core.Records;

/// <summary>
/// The priorities of a research task, highest first.
/// </summary>
public static class ResearchTaskPriorities
{
    /// <summary>
    /// The list runs highest first, matching Rank.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = new[] { "high", "medium", "low" };

    /// <summary>0 is highest.</summary>
    public static int Rank(string? priority) => priority switch
    {
        "high" => 0,
        "medium" => 1,
        _ => 2,
    };

    /// <summary>
    /// An unknown priority comes back as given, and a null priority as null.
    /// </summary>
    public static string Name(string? priority) => priority switch
    {
        "high" => Solnolio.Core.Localization.Texts.Research.PriorityHigh,
        "medium" => Solnolio.Core.Localization.Texts.Research.PriorityMedium,
        "low" => Solnolio.Core.Localization.Texts.Research.PriorityLow,
        _ => priority,
    };
}

/// <summary>
/// What a task can be about — one of <c>person</c>, <c>couple</c>,
/// <c>parent_child</c>, <c>event</c>, <c>place</c>, <c>repository</c>,
/// <c>source</c>, <c>citation</c> or <c>media</c>.
/// </summary>
public static class ResearchTaskLinkTypes
{
    /// <summary>
    /// These are the stored names of the link kinds.
    /// </summary>
    public static IReadOnlyList<string> All { get; } =
        new[] { "person", "couple", "parent_child", "event", "place", "repository", "source", "citation", "media" };
}
