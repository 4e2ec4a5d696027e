using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// The ids the keyboard shortcuts are stored under - one place that builds an id and reads one
/// back.
/// </summary>
public static class ShortcutIds
{
    public static string GoTo(AppSection section) => "go-to-" + AppSections.Id(section);

    /// <summary>The section a go-to binding navigates to, or null when it isn't one.</summary>
    /// <remarks>
    /// A tool's section is not one to go to.
    /// </remarks>
    public static AppSection? SectionOf(string id)
    {
        // The prefix must match GoTo exactly, compared ordinally.
        if (!id.StartsWith("go-to-", StringComparison.Ordinal)) return null;
        // TryParse also accepts numeric text, so IsDefined turns away ids whose number names no
        // section.
        if (!Enum.TryParse<AppSection>(id["go-to-".Length..], ignoreCase: true, out var section)
            || !Enum.IsDefined(section)) return null;
        // A tool's section can be parsed but is never treated as a place to go.
        return AppSections.IsTool(section) ? null : section;
    }
}
