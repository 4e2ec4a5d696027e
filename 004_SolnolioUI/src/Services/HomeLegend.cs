namespace Solnolio.UI.Services;

/// <summary>One row of the legend: the mark, the colour it is drawn in, and what it means
/// (for a line, the surname it traces, and the person it starts from). Symbols, not
/// glyphs: the little pictures the nodes are drawn with.</summary>
public sealed record LegendEntry(KinSymbol Symbol, string ColorId, string Label, string Detail);

/// <summary>What the legend says: for one set of marks, the lines with their colours and
/// the fixed marks. The colours are listed because they carry meaning here, one per line
/// traced from the home person.</summary>
public sealed class HomeLegend
{
    /// <summary>
    /// Private so instances come only from From; None and marks-off share the empty shape.
    /// </summary>
    private HomeLegend(bool isShown, string heading,
                       IReadOnlyList<LegendEntry> lines, IReadOnlyList<LegendEntry> symbols)
    {
        IsShown = isShown;
        Heading = heading;
        Lines = lines;
        Symbols = symbols;
    }

    /// <summary>Whether there are marks at all, so whether there is a legend.</summary>
    public bool IsShown { get; }

    /// <summary>Who the home person is, for the heading; empty with no marks.</summary>
    public string Heading { get; }

    /// <summary>One row for each of the lines marked in the chart, each in the colour the
    /// chart draws it, with what the line traces as its explanation.</summary>
    public IReadOnlyList<LegendEntry> Lines { get; }

    /// <summary>The fixed marks that are drawn no matter which colour the user has given a
    /// line.</summary>
    public IReadOnlyList<LegendEntry> Symbols { get; }

    /// <summary>Whether there is anything in the list of marks to explain, either way.</summary>
    public bool HasLines  => Lines.Count > 0;
    public bool HasSymbols => Symbols.Count > 0;

    /// <summary>The note for the legend, not part of it.</summary>
    public string Note => Solnolio.Core.Localization.Texts.ShellLines.LegendNote;

    public static HomeLegend From(HomeMarks marks)
    {
        if (!marks.IsOn)
        {
            // With the marks off, the heading is empty and both lists are empty, so IsShown is the
            // only thing a view needs to test.
            return new HomeLegend(false, "", Array.Empty<LegendEntry>(), Array.Empty<LegendEntry>());
        }
        var heading = marks.HomeName is null
            ? Solnolio.Core.Localization.Texts.ShellLines.LinesOfHomePerson
            : Solnolio.Core.Localization.Texts.ShellLines.LinesOf(marks.HomeName);
        // Colors may be shorter than the line count; a line without a colour gets an empty colour
        // id instead of an index error.
        var lines = marks.ShowLines
            ? Enumerable.Range(0, marks.Lines.LineCount)
                .Select(i => new LegendEntry(KinSymbol.Line,
                    i < marks.Colors.Count ? marks.Colors[i] : "",
                    marks.ShortLabel(i), marks.LineTitle(i)))
                .ToList()
            : [];
        // The fixed marks depend on the two switches independently: lines add own-family and
        // married-in, blood adds direct-line and blood-relative, each pair in that order.
        var symbols = new List<LegendEntry>();
        if (marks.ShowLines)
        {
            // Fixed marks carry an empty colour id because their look does not depend on any line
            // colour.
            symbols.Add(new LegendEntry(KinSymbol.Home, "",
                Solnolio.Core.Localization.Texts.ShellLines.OwnFamily,
                Solnolio.Core.Localization.Texts.ShellLines.OwnFamilyDetail));
            symbols.Add(new LegendEntry(KinSymbol.MarriedIn, "",
                Solnolio.Core.Localization.Texts.ShellLines.MarriedIn,
                Solnolio.Core.Localization.Texts.ShellLines.MarriedInDetail));
        }
        if (marks.ShowBlood)
        {
            symbols.Add(new LegendEntry(KinSymbol.DirectLine, "",
                Solnolio.Core.Localization.Texts.ShellLines.DirectLine,
                Solnolio.Core.Localization.Texts.ShellLines.DirectLineDetail));
            symbols.Add(new LegendEntry(KinSymbol.Blood, "",
                Solnolio.Core.Localization.Texts.ShellLines.BloodRelative,
                Solnolio.Core.Localization.Texts.ShellLines.BloodRelativeDetail));
        }
        // IsShown is true even when both lists are empty, as long as the marks are on.
        return new HomeLegend(true, heading, lines, symbols);
    }

    /// <summary>The legend with the marks off: empty.</summary>
    public static HomeLegend None { get; } = From(HomeMarks.None);
}
