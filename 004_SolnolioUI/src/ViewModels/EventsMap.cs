using System;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;

namespace Solnolio.UI.ViewModels
{
    /// <summary>One event of a person, as the map shows it.</summary>
    public sealed record MapEvent(Guid EventId, string Title, string? Date, string? Place, bool IsQuiet, bool OnPath,
        bool CanOpen, object? Row = null, bool IsPlace = false);

    /// <summary>
    /// One pin on the map — an event, placed where its location puts it.
    /// </summary>
    public sealed record MapPin(MapEvent Event, WorldPoint Point, EventLocation Location)
    {
        public Guid EventId => Event.EventId;

        public string Title => Event.Title;

        /// <summary>The date and the place the pin's tooltip opens with, as far as they're known.</summary>
        public string? Detail => string.Join(" · ", new[] { Event.Date, Event.Place }
            .Where(s => !string.IsNullOrEmpty(s)))
            is { Length: > 0 } detail ? detail : null;

        /// <summary>Whether the pin's tooltip has anything to say at all.</summary>
        public bool HasDetail => Detail is not null;

        /// <summary>The note on a pin standing in for an event whose place doesn't name one.</summary>
        public string? Approximation => Location.IsApproximate
            ? Texts.Maps.ShownAt(Location.ShownAt)
            : null;

        /// <summary>What the pin's menu's entry for changing the event is called.</summary>
        public string EditName => Event.IsPlace ? Texts.Maps.GoToPlace(Title) : Texts.Maps.EditEvent(Title);

        /// <summary>What the pin's menu's entry for going there shows as its tooltip.</summary>
        public string OpenTip => Event.IsPlace ? Texts.Maps.GoToPlaceTip : Texts.Common.Edit;

        /// <summary>Whether the pin has been placed where the place suggests, rather than where it's known to be.</summary>
        public bool IsApproximate => Location.IsApproximate;

        /// <summary>Whether the pin's menu can open the event.</summary>
        public bool CanOpen => Event.CanOpen;
    }
}
