namespace Solnolio.Core.Gedcom;

/// <summary>
/// One GEDCOM line and the lines under it.
/// </summary>
public sealed partial class GedcomNode(int level, string? xref, string tag, string value, int lineNumber)
{
    public int Level { get; } = level;
    public string? Xref { get; } = xref;
    /// Stored as written.
    public string Tag { get; } = tag;
    /// <summary>
    /// Internal set lets the reader rewrite a value after parsing, for example when appending
    /// continuation text.
    /// </summary>
    public string Value { get; internal set; } = value;
    public int LineNumber { get; } = lineNumber;
    /// <summary>
    /// Null only for a top-level record or header; a node's Path is built by walking this chain
    /// upward.
    /// </summary>
    public GedcomNode? Parent { get; internal set; }
    public List<GedcomNode> Children { get; } = [];

    /// For messages only.
    public string Path => Parent is null ? Tag : $"{Parent.Path}.{Tag}";
    /// A `@XREF@` value is the pointer it names; anything else points nowhere.
    public string? Pointer => Value is ['@', _, .., '@'] && Value.IndexOf('@', 1) == Value.Length - 1
        ? Value[1..^1] : null;

    /// <summary>
    /// Tag comparison is exact and case-sensitive, and only the first match counts.
    /// </summary>
    public GedcomNode? Child(string tag) => Children.FirstOrDefault(c => c.Tag == tag);

    public IEnumerable<GedcomNode> All(string tag) => Children.Where(c => c.Tag == tag);

    /// The first such child's value, or null when it is missing or empty.
    public string? ValueOf(string tag) => Child(tag)?.Value is { Length: > 0 } v ? v : null;
}
