/*
 * Builds display text for historical events: stable row ids for built-in events, a scope label and
 * an age phrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;

namespace Solnolio.UI.ViewModels;

public static class HistoricalText
{
    /// <summary>
    /// Each built-in event key maps to a Guid built from its 1-based position in
    /// HistoricalEvents.All plus fixed remaining fields, so changing that order changes the ids.
    /// </summary>
    private static readonly Dictionary<string, Guid> Ids = HistoricalEvents.All.Select((e, i)
        => (Key: e.Id, Id: new Guid(i + 1, 0x4869, 0x7374, 0, 0, 0, 0, 0, 0, 0, 0))).ToDictionary(e => e.Key, e => e.Id, StringComparer.Ordinal);

    /// <summary>
    /// Own events use OwnId; an unknown built-in key yields Guid.Empty.
    /// </summary>
    public static Guid RowId(HistoricalEvent e) => e.OwnId ?? Ids.GetValueOrDefault(e.Id);

    public static string Scope(LivedHistoricalEvent lived, PlaceLanguage language)
    {
        // An explicit Where wins, then Global gives the world label, then the localized country
        // name, the raw country value, or the national label.
        if (lived.Event.Where is { } where) return where;
        if (lived.Event.Scope == HistoricalScope.Global) return Texts.Historical.World;
        return Countries.Find(lived.Country)?.Name(language) ?? lived.Country ?? Texts.Historical.National;
    }

    public static string? Age(LivedHistoricalEvent lived)
    {
        if (lived.BornDuring) return lived.DiedDuring ? Texts.Historical.BornAndDiedDuring : Texts.Historical.BornDuring;
        if (lived.AgeAtStart is not { } start) return null;
        var end = lived.AgeAtEnd;
        // For ages 30 and 34 this gives Ages(30, 34), or AgesAbout if either age is approximate;
        // with no end age or equal years it gives a single age.
        var span = end is { } finish && finish.Years != start.Years
            ? start.IsApproximate || finish.IsApproximate
                ? Texts.Historical.AgesAbout(start.Years, finish.Years)
                : Texts.Historical.Ages(start.Years, finish.Years)
            : PersonText.AgeText(start);
        return lived.DiedDuring ? Texts.Historical.DiedDuring(span) : span;
    }
}
