using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
namespace Solnolio.UI.ViewModels;

/// A row in the open dropdown: a group heading (not a choice), or a selectable type.
public sealed class EventTypeMenuItem {
    private EventTypeMenuItem(EventTypeChoice? choice, string text) {
        Choice = choice;
        Text = text;
    }

    public EventTypeChoice? Choice { get; }
    public string Text { get; }
    public bool IsHeading => Choice is null;
    public bool IsChoice => Choice is not null;

    public static EventTypeMenuItem Heading(string text) => new(null, text);
    public static EventTypeMenuItem For(EventTypeChoice choice) => new(choice, choice.Name);

    /// What the closed ComboBox shows — and binds back, so it must be a string.
    public override string ToString() => Choice?.Name ?? "";

    /// The dropdown: the most-used types first, then each kind of event, each under a heading.
    ///
    /// One list of five hundred types is a haystack; the people who pick an event almost all
    /// pick the same five of them.  The built-in types do not count as "used" - every person
    /// has one, and they would be back on top.
    ///
    /// Headings are appended only when there is more than one group to tell apart: when every
    /// type in your tree is a vital event, the word "Events" above them says nothing.
    public static IReadOnlyList<EventTypeMenuItem> Build(
            IReadOnlyList<EventTypeChoice> choices,
            IReadOnlyDictionary<string, int>? uses) {
        var all = choices.Select(c => c.Type).ToList();
        // With no usage counts there is no most-used block.
        var most = Solnolio.Core.Records.EventTypeOrder.MostUsed(all, uses ?? new Dictionary<string, int>());
        // Groups appear in the order their first type appears in choices, and each group keeps the
        // input order of its types.
        var groups = choices.GroupBy(c => Solnolio.Core.Records.EventTypeOrder.GroupOf(c.Type)).ToList();
        // The most-used block always needs a heading to stand apart from the groups after it, even
        // when there is only one group.
        var headings = most.Count > 0 || groups.Count > 1;

        var items = new List<EventTypeMenuItem>();
        if (most.Count > 0) {
            items.Add(Heading(Texts.Events.MostUsed));
            // These types also stay in their own group below, so each of them is listed twice.
            items.AddRange(most.Select(t => For(choices.First(c => c.Type == t))));
        }
        foreach (var g in groups) {
            if (headings)
                items.Add(Heading(g.Key switch {
                    Solnolio.Core.Records.EventTypeGroup.Events => Texts.Common.Events,
                    Solnolio.Core.Records.EventTypeGroup.FamilyEvents => Texts.Events.FamilyEvents,
                    _ => Texts.Events.Facts,
                }));
            items.AddRange(g.Select(For));
        }
        return items;
    }
}

/// Steps over the headings, so you cannot land on one with the arrow keys.
public sealed partial class EventTypeMenu : ViewModelBase {
    private readonly Action<EventTypeChoice?> _chosen;
    [ObservableProperty] public partial EventTypeMenuItem? Selected { get; set; }

    /// <param name="chosen">Receives the choice, or <c>null</c> for a heading.</param>
    public EventTypeMenu(IReadOnlyList<EventTypeMenuItem> items, Action<EventTypeChoice?> chosen) {
        Items = items;
        _chosen = chosen;
    }

    public IReadOnlyList<EventTypeMenuItem> Items { get; }

    /// Open the dropdown on this choice - which is how the person you are editing appears in it.
    public void Show(EventTypeChoice choice) {
        if (Selected?.Choice == choice) return;
        Selected = choice is null ? null : Items.FirstOrDefault(i => i.Choice == choice);
    }

    /// A heading never becomes the selection: arrowing past one moves on again.
    partial void OnSelectedChanged(EventTypeMenuItem? oldValue, EventTypeMenuItem? newValue) {
        if (newValue is { IsHeading: true }) {
            var from = IndexOf(newValue);
            // Arriving from a larger index means the user is moving up, so keep moving up past the
            // heading.
            var step = oldValue is not null && IndexOf(oldValue) > from ? -1 : 1;
            // Prefer the next choice in the direction of travel, then the nearest one behind. With
            // no choice at all, fall back to the old selection. Setting Selected re-enters this
            // handler, which then reports the choice.
            Selected = Next(from, step) ?? Next(from, -step) ?? oldValue;
            return;
        }

        _chosen(newValue?.Choice);
    }

    int IndexOf(EventTypeMenuItem item) {
        // Items are matched by identity. An item not in Items gives -1, and Next then starts from
        // the top going down.
        for (int i = 0; i < Items.Count; i++)
            if (ReferenceEquals(Items[i], item)) return i;
        return -1;
    }

    EventTypeMenuItem? Next(int from, int step) {
        for (int i = from + step; i >= 0 && i < Items.Count; i += step)
            if (Items[i].IsChoice) return Items[i];
        return null;
    }
}
