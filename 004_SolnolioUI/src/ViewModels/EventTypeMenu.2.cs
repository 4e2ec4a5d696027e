using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The event types to choose from, with headings between their groups.</summary>
public partial class EventTypeMenu : ObservableObject
{
    /// <param name="items">The headings and event types, in order.</param>
    public EventTypeMenu(IReadOnlyList<EventTypeMenuItem> items)
    {
        // The list is kept as given, not copied, and its order is the display order, with each
        // heading placed before the types of its group.
        Items = items;
    }

    /// <summary>The headings and event types, in order.</summary>
    public IReadOnlyList<EventTypeMenuItem> Items { get; }

    /// <summary>The event type chosen.</summary>
    [ObservableProperty]
    public partial EventTypeMenuItem? Selected { get; set; }
}

/// <summary>One line of an <see cref="EventTypeMenu" />: a heading or an event type.</summary>
public class EventTypeMenuItem
{
    /// <param name="text">What the line says.</param>
    /// <param name="isHeading">Whether the line is a heading.</param>
    public EventTypeMenuItem(string text, bool isHeading)
    {
        // Headings and event types share one list; IsHeading is what separates them.
        Text = text;
        IsHeading = isHeading;
    }

    /// <summary>What the line says.</summary>
    public string Text { get; }

    /// <summary>Whether the line is a heading.</summary>
    public bool IsHeading { get; }
}
