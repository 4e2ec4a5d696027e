using System.Globalization;

namespace Solnolio.Core.Gedcom;

/// <summary>
/// Writes GEDCOM lines: a value with line breaks goes on as CONT lines, and in 5.5.1 a line
/// longer than the format allows goes on as CONC lines. Lines end with a line feed.
/// </summary>
public sealed class GedcomWriter(TextWriter output, GedcomVersion version)
{
    /// <summary>The most text a 5.5.1 line carries before the rest goes on in a CONC line.</summary>
    private const int LineText = 200;

    private static readonly string[] Months =
        ["JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC"];

    /// <summary>"3 MAR 2025", the form of a GEDCOM date.</summary>
    public static string Date(DateTimeOffset at) =>
        $"{at.Day.ToString(CultureInfo.InvariantCulture)} {Months[at.Month - 1]} {at.Year.ToString(CultureInfo.InvariantCulture)}";

    /// <summary>"14:05:09"; GEDCOM 7 marks a time given in UTC with a Z.</summary>
    public string Time(DateTimeOffset at) =>
        at.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + (version == GedcomVersion.Gedcom7 && at.Offset == TimeSpan.Zero ? "Z" : "");

    /// <summary>One line, with its record's xref at level 0; a null or empty value writes the tag alone.</summary>
    public void Line(int level, string tag, string? value = null, string? xref = null)
    {
        var lines = (value ?? "").Replace("\r\n", "\n", StringComparison.Ordinal).Split('\n', '\r');
        Text(level, xref, tag, lines[0]);
        foreach (var more in lines.Skip(1))
            Text(level + 1, null, "CONT", more);
    }

    /// <summary>A line pointing at a record: "1 FAMS @F1@".</summary>
    public void Pointer(int level, string tag, string xref) => Write(level, null, tag, "@" + xref + "@");

    /// <summary>
    /// Writes lines kept from an imported file under an owner at <paramref name="ownerLevel"/>,
    /// leaving out those whose tag is in <paramref name="leaveOut"/>. Its pointers named the
    /// imported file's records: GEDCOM 7 writes them as @VOID@, and 5.5.1, which cannot point to
    /// nothing, leaves those lines out. Returns how many lines were left out for that.
    /// </summary>
    public int Kept(int ownerLevel, string gedcom, IReadOnlySet<string>? leaveOut = null)
    {
        var left = 0;
        foreach (var node in GedcomReader.Parse(gedcom, []).Where(n => leaveOut?.Contains(n.Tag) != true))
            Write(node, ownerLevel + 1);
        return left;

        void Write(GedcomNode node, int level)
        {
            if (node.Pointer is null) Line(level, node.Tag, node.Value);
            else if (version == GedcomVersion.Gedcom7) Pointer(level, node.Tag, "VOID");
            else
            {
                left++;
                return;
            }
            foreach (var child in node.Children)
                Write(child, level + 1);
        }
    }

    /// <summary>Text on a line of its own; in 5.5.1 what goes past the line's room follows in CONC lines.</summary>
    private void Text(int level, string? xref, string tag, string text)
    {
        // A leading @ is doubled so it is not read as a pointer; an escape such as @#DJULIAN@ is kept.
        if (text.StartsWith('@') && !text.StartsWith("@#", StringComparison.Ordinal)) text = "@" + text;
        // GEDCOM 7 lines have no length limit.
        var room = version == GedcomVersion.Gedcom7 ? int.MaxValue : LineText;
        for (var first = true; first || text.Length > 0; first = false)
        {
            // A cut between two non-spaces, so no reader trimming at the join can lose a space.
            var take = Math.Min(text.Length, room);
            while (take > 1 && take < text.Length && (text[take - 1] == ' ' || text[take] == ' ')) take--;
            if (take == 1 && text.Length > room) take = room;
            Write(first ? level : level + 1, first ? xref : null, first ? tag : "CONC", text[..take]);
            text = text[take..];
        }
    }

    private void Write(int level, string? xref, string tag, string value)
    {
        output.Write(level.ToString(CultureInfo.InvariantCulture));
        output.Write(' ');
        if (xref is not null) output.Write("@" + xref + "@ ");
        output.Write(tag);
        if (value.Length > 0)
        {
            output.Write(' ');
            output.Write(value);
        }
        output.Write('\n');
    }
}
