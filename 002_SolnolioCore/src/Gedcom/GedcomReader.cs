using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using GedcomTexts = Solnolio.Core.Localization.Texts.Gedcom;

namespace Solnolio.Core.Gedcom;

/// <summary>
/// Reads a GEDCOM file (5.5.1 or 7, plain or in a GEDZIP archive) into its lines' tree. The
/// encoding comes from a byte order mark, else from the header's CHAR (ANSEL, UTF-8, UNICODE,
/// ASCII, ANSI), else UTF-8; CONT and CONC lines are joined into the value they continue. A line
/// that cannot be read is skipped with a warning rather than stopping the read.
/// </summary>
public static partial class GedcomReader
{
    /// <summary>Reads a file; an archive (a GEDZIP, or a zip holding one .ged) is read through its GEDCOM entry.</summary>
    public static GedcomDocument Read(string path)
    {
        var data = File.ReadAllBytes(path);
        if (data is not [0x50, 0x4B, 0x03, 0x04, ..]) return Read(data);
        using var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
        var entry = archive.GetEntry("gedcom.ged")
            ?? archive.Entries.FirstOrDefault(e => e.FullName.EndsWith(".ged", StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidDataException(GedcomTexts.NotGedzip);
        using var stream = entry.Open();
        using var copy = new MemoryStream();
        stream.CopyTo(copy);
        return Read(copy.ToArray());
    }

    public static GedcomDocument Read(byte[] data)
    {
        var warnings = new List<string>();
        var (text, encoding) = Decode(data, warnings);
        var roots = Parse(text, warnings);
        var header = roots.FirstOrDefault(r => r.Tag == "HEAD") ?? new GedcomNode(0, null, "HEAD", "", 0);
        return new GedcomDocument
        {
            Header = header,
            Records = roots.Where(r => r != header && r.Tag != "TRLR").ToList(),
            Encoding = encoding,
            Warnings = warnings,
        };
    }

    /// <summary>
    /// The text's lines as trees. The first line's level is the top one: a whole file starts at 0,
    /// a kept fragment at the level it was written at.
    /// </summary>
    internal static List<GedcomNode> Parse(string text, List<string> warnings)
    {
        var roots = new List<GedcomNode>();
        // The node open at each depth below the current root; a line at depth d hangs under open[d - 1].
        var open = new List<GedcomNode>();
        int? top = null;
        var previous = 0;
        var lines = text.TrimStart('\uFEFF').Split('\n');
        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0) continue;
            var number = i + 1;
            var match = LinePattern().Match(line);
            if (!match.Success || !int.TryParse(match.Groups[1].ValueSpan, out var level) || level < (top ??= level))
            {
                // A line below the first line's level has no place in the tree either.
                warnings.Add(GedcomTexts.LineUnreadable(number));
                continue;
            }
            var depth = level - top.Value;
            if (depth > open.Count)
            {
                // A level that skips one is read one below the line it follows.
                warnings.Add(GedcomTexts.LineLevel(number, level, previous, top.Value + open.Count));
                depth = open.Count;
            }
            if (depth > 0 && open.Count == 0)
            {
                warnings.Add(GedcomTexts.LineUnreadable(number));
                continue;
            }
            previous = level;
            var xref = match.Groups[2].Success ? match.Groups[2].Value : null;
            var tag = match.Groups[3].Value;
            var value = match.Groups[4].Success ? match.Groups[4].Value : "";
            // A value that starts with a doubled @ is text starting with one, not a pointer.
            if (value.StartsWith("@@", StringComparison.Ordinal)) value = value[1..];
            open.RemoveRange(depth, open.Count - depth);
            if (depth > 0 && tag is "CONT" or "CONC")
            {
                var continued = open[depth - 1];
                continued.Value += (tag == "CONT" ? "\n" : "") + value;
                continue;
            }
            var node = new GedcomNode(top.Value + depth, xref, tag, value, number);
            if (depth == 0) roots.Add(node);
            else
            {
                node.Parent = open[depth - 1];
                node.Parent.Children.Add(node);
            }
            open.Add(node);
        }
        return roots;
    }

    /// <summary>The text of the file, and the name of the encoding it was read in.</summary>
    private static (string Text, string Encoding) Decode(byte[] data, List<string> warnings)
    {
        if (data is [0xEF, 0xBB, 0xBF, ..]) return (Utf8(data, 3, warnings, "UTF-8"), "UTF-8");
        if (data is [0xFF, 0xFE, ..]) return (Encoding.Unicode.GetString(data, 2, data.Length - 2), "UTF-16");
        if (data is [0xFE, 0xFF, ..]) return (Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2), "UTF-16");
        // Without a mark, "0 HEAD" in UTF-16 has a zero byte beside its first digit.
        if (data is [(byte)'0', 0, ..]) return (Encoding.Unicode.GetString(data), "UTF-16");
        if (data is [0, (byte)'0', ..]) return (Encoding.BigEndianUnicode.GetString(data), "UTF-16");

        // The header is ASCII in every encoding left, so its CHAR can be read byte for byte.
        var head = Encoding.Latin1.GetString(data, 0, Math.Min(data.Length, 1 << 16));
        var declared = CharPattern().Match(head) is { Success: true } found ? found.Groups[1].Value.ToUpperInvariant() : "UTF-8";
        return declared switch
        {
            "ANSEL" => (AnselDecoder.Decode(data), "ANSEL"),
            "UNICODE" => (Encoding.Unicode.GetString(data), "UTF-16"),
            "ANSI" or "WINDOWS-1252" or "CP1252" => (Windows1252.GetString(data), "Windows-1252"),
            _ => (Utf8(data, 0, warnings, declared), "UTF-8"),
        };
    }

    /// <summary>UTF-8 (ASCII being part of it); bytes that are not UTF-8 make the whole file read as Windows-1252.</summary>
    private static string Utf8(byte[] data, int start, List<string> warnings, string declared)
    {
        try
        {
            return new UTF8Encoding(false, throwOnInvalidBytes: true).GetString(data, start, data.Length - start);
        }
        catch (DecoderFallbackException)
        {
            warnings.Add(GedcomTexts.WrongEncoding(declared));
            return Windows1252.GetString(data, start, data.Length - start);
        }
    }

    private static Encoding Windows1252 => CodePagesEncodingProvider.Instance.GetEncoding(1252)!;

    /// <summary>level, an optional @xref@, the tag, and the value after one space.</summary>
    [GeneratedRegex(@"^\s*(\d{1,3}) +(?:@([^@ ]+)@ +)?([^ ]+)(?: (.*))?$")]
    private static partial Regex LinePattern();

    [GeneratedRegex(@"^\s*1 +CHAR +(\S+)", RegexOptions.Multiline)]
    private static partial Regex CharPattern();
}
