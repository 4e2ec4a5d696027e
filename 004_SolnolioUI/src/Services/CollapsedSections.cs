using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Graph;

namespace Solnolio.UI.Services;

/// <summary>
/// Which optional sections are collapsed, and whether that changed.
///
/// A section is saved by its own id while it is collapsed. Online search is collapsed by default,
/// so it is saved the other way round: as its id with ":open" while it is open.
/// </summary>
public sealed class CollapsedSections
{
    /// <summary>The family sections and the id each is stored under.</summary>
    private static readonly Dictionary<FamilySection, string> FamilyIds = new()
    {
        [FamilySection.Events] = "events",
        [FamilySection.Map] = "map",
        [FamilySection.Notes] = "notes",
        [FamilySection.Children] = "children",
        [FamilySection.Media] = "media"
    };

    /// <summary>Sections collapsed until the user opens them.</summary>
    private static readonly IReadOnlySet<PersonSection> CollapsedByDefault =
        new HashSet<PersonSection> { PersonSection.OnlineSearch };

    /// <summary>
    /// A fresh instance starts with the default-collapsed sections collapsed, matching an empty
    /// saved state.
    /// </summary>
    private HashSet<PersonSection> _collapsed = new(CollapsedByDefault);
    private HashSet<FamilySection> _family = new();

    /// <summary>Fires when any section opens or closes, including when a saved state is loaded.</summary>
    public event EventHandler? Changed;

    public bool IsCollapsed(PersonSection section) => _collapsed.Contains(section);
    public bool IsCollapsed(FamilySection section) => _family.Contains(section);

    /// <summary>Collapse or open one section; no-op when it is already in that state.</summary>
    public void SetCollapsed(PersonSection section, bool collapsed)
    {
        var changed = collapsed ? _collapsed.Add(section) : _collapsed.Remove(section);
        if (changed)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Collapse or open one section; no-op when it is already in that state.</summary>
    public void SetCollapsed(FamilySection section, bool collapsed)
    {
        var changed = collapsed ? _family.Add(section) : _family.Remove(section);
        if (changed)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Apply a saved state. A named section is collapsed exactly when a saved word names it;
    /// Online search is the exception — it is open only on an explicit ":open" word. Family
    /// sections are collapsed when <paramref name="familyIds"/> names them.
    /// </summary>
    public void Load(IEnumerable<string> ids, IEnumerable<string>? familyIds = null)
    {
        var saved = (ids ?? Array.Empty<string>()).ToHashSet(StringComparer.Ordinal);

        // Default-collapsed sections are dropped here even if their plain id was saved, because
        // only the ":open" word below decides them.
        var collapsed = new HashSet<PersonSection>(
            from s in saved.Select(PersonLayout.Parse).OfType<PersonSection>()
            where !CollapsedByDefault.Contains(s)
            select s);

        // With no ":open" word, for example from an empty or null list, a default-collapsed
        // section stays collapsed.
        foreach (var def in CollapsedByDefault)
        {
            if (!saved.Contains(PersonLayout.IdOf(def) + ":open"))
            {
                collapsed.Add(def);
            }
        }

        _collapsed = collapsed;

        var fids = new HashSet<FamilySection>();
        // Unknown family ids are ignored, and a null list leaves every family section open.
        foreach (var pair in FamilyIds.Where(pair => (familyIds ?? Array.Empty<string>()).Contains(pair.Value)))
        {
            fids.Add(pair.Key);
        }

        _family = fids;
        // Load always fires Changed, even when nothing differs from the current state.
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Collapsed sections by id, and each default-collapsed section that is open as its id with ":open".</summary>
    public List<string> Save() =>
        Enum.GetValues<PersonSection>()
            .Where(s => CollapsedByDefault.Contains(s) ? !_collapsed.Contains(s) : _collapsed.Contains(s))
            .Select(s => CollapsedByDefault.Contains(s) ? PersonLayout.IdOf(s) + ":open" : PersonLayout.IdOf(s))
            .ToList();

    /// <summary>Collapsed family sections by id.</summary>
    public List<string> SaveFamily() =>
        FamilyIds
            .Where(pair => _family.Contains(pair.Key))
            .Select(pair => pair.Value)
            .ToList();
}
