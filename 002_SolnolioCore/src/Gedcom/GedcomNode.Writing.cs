/*
 * Turns a node and its subtree back into GEDCOM text: a local recursive writer emits each node's
 * line, puts any further value lines into CONT lines one level deeper, then writes the children in
 * order into one shared builder.
 */
using System.Linq;
namespace Solnolio.Core.Gedcom;

public sealed partial class GedcomNode
{
    /// <summary>
    /// Serializes the node and its descendants back to GEDCOM lines, multi-line values becoming CONT lines.
    /// </summary>
    public string ToGedcom(int baseLevel = 0)
    {
        void Write(GedcomNode node, int level, System.Text.StringBuilder text)
        {
            // Split always yields at least one element, so lines[0] exists for an empty value; at
            // level 1, "a\nb" gives "1 NOTE a" then "2 CONT b".
            string[] lines = node.Value.Split('\n');
            text.Append(level).Append(' ');
            if (node.Xref != null) text.Append('@').Append(node.Xref).Append("@ ");
            text.Append(node.Tag);
            if (lines[0].Length > 0) text.Append(' ').Append(lines[0]);
            text.Append('\n');
            foreach (string more in lines.Skip(1))
            {
                text.Append(level + 1).Append(" CONT");
                if (more.Length > 0) text.Append(' ').Append(more);
                text.Append('\n');
            }
            foreach (GedcomNode child in node.Children) Write(child, level + 1, text);
        }
        System.Text.StringBuilder text = new();
        Write(this, baseLevel, text);
        return text.ToString();
    }

    /// <summary>
    /// TrimEnd drops the trailing space an empty Value leaves.
    /// </summary>
    public override string ToString() => $"{Level} {(Xref == null ? "" : "@" + Xref + "@ ")}{Tag} {Value}".TrimEnd();
}
