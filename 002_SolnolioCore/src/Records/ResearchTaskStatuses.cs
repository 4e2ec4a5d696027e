using System.Collections.Generic;
using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>
/// The statuses of a research task — three of them open, two shut. These
/// stay English with the app's other names.
/// </summary>
public static class ResearchTaskStatuses
{
    /// <summary>
    /// These are the stored names; Name maps them for display and leaves any other value as it is.
    /// </summary>
    public static IReadOnlyList<string> All { get; } =
        new[] { "todo", "in_progress", "waiting", "done", "cancelled" };

    /// <summary>"todo", "in_progress" and "waiting" alone are open work.</summary>
    public static bool IsOpen(string? status) => status is "todo" or "in_progress" or "waiting";

    /// <summary>Name of a status for the interface, not its name on the disc.</summary>
    public static string Name(string? status) => status switch
    {
        "todo" => Solnolio.Core.Localization.Texts.Research.StatusTodo,
        "in_progress" => Solnolio.Core.Localization.Texts.Research.StatusInProgress,
        "waiting" => Solnolio.Core.Localization.Texts.Research.StatusWaiting,
        "done" => Solnolio.Core.Localization.Texts.Research.StatusDone,
        "cancelled" => Solnolio.Core.Localization.Texts.Research.StatusCancelled,
        _ => status,
    };
}
