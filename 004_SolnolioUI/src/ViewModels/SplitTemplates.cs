using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;

namespace Solnolio.UI.ViewModels;

/// <summary>Names the shipped split templates - settings don't carry a localised name for them, and a localised name is not
/// something a saved set of panes can be trusted to hold.</summary>
public static class SplitTemplates
{
    /// <summary>
    /// Only the shipped ids are translated; a user template keeps the name it was saved with, even
    /// if that name matches a shipped one.
    /// </summary>
    public static string NameOf(SplitTemplate template) => template.Id switch
    {
        "research-focus" => Texts.Workspace.TemplateResearchFocus,
        "person-tree" => Texts.Workspace.TemplatePersonAndTree,
        _ => template.Name,
    };

    /// <summary>The pickable list: the shipped templates first, then the user's own templates.</summary>
    public static IReadOnlyList<SplitTemplateChoice> Choices(WorkspaceSettings settings)
    {
        var choices = new List<SplitTemplateChoice>();
        choices.AddRange(Shipped.Select(t => new SplitTemplateChoice(t, NameOf(t), false)));
        // The final argument marks the user's own templates, so they can be told apart from
        // shipped ones with the same shown name.
        choices.AddRange(settings.Templates.Select(t => new SplitTemplateChoice(t, NameOf(t), true)));
        return choices;
    }

    /// <summary>The user's own template under a name, if there is one - names are compared trimmed and ignoring case.</summary>
    public static SplitTemplate? OwnNamed(WorkspaceSettings settings, string name)
    {
        // Both sides are trimmed, so " Work " finds "Work"; an empty or blank name only finds a
        // template whose name is blank too.
        var wanted = name.Trim();
        // The first match wins when two user templates differ only in case or padding.
        return settings.Templates.FirstOrDefault(t => string.Equals(t.Name.Trim(), wanted, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// These ids are what NameOf matches on, so renaming one here drops its translated name.
    /// </summary>
    public static IReadOnlyList<SplitTemplate> Shipped { get; } = new SplitTemplate[]
    {
        // Sources and research side by side, both showing only persons.
        new()
        {
            Id = "research-focus",
            Linked = true,
            Left = new SplitTemplatePane { Section = AppSections.Id(AppSection.Sources), OnlyPersons = true, Panels = new SavedPanels { Right = false } },
            Right = new SplitTemplatePane { Section = AppSections.Id(AppSection.Research), OnlyPersons = true, Panels = new SavedPanels { Left = false } },
        },

        // A person and where they sit in the tree, linked together.
        new()
        {
            Id = "person-tree",
            Linked = true,
            Left = new SplitTemplatePane { Section = AppSections.Id(AppSection.Person) },
            Right = new SplitTemplatePane { Section = AppSections.Id(AppSection.Tree) },
        },
    };
}
