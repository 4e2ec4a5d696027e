using System.Net;
using System.Text;

namespace Solnolio.Core.Text;

/// <summary>
/// Converts rich text that looks like HTML into ordinary text for a plain-text reader. Tags are
/// replaced by layout and unknown tags are removed.
/// </summary>
public static class HtmlText
{
    private static readonly HashSet<string> KnownTags = new(StringComparer.OrdinalIgnoreCase)
    {
        "html", "body", "div", "p", "span", "br", "hr", "b", "i", "u", "s", "em", "strong", "font",
        "a", "ul", "ol", "li", "table", "tbody", "thead", "tr", "td", "th", "h1", "h2", "h3", "h4",
        "h5", "h6", "blockquote", "sup", "sub", "pre", "center", "small", "big", "strike", "dl",
        "dt", "dd"
    };

    private static readonly HashSet<string> VoidTags = new(StringComparer.OrdinalIgnoreCase)
    { "br", "hr" };

    /// <summary>Blocks are set apart from the text around them by this many line breaks.</summary>
    private static readonly Dictionary<string, int> Blocks = new(StringComparer.OrdinalIgnoreCase)
    {
        ["p"] = 2, ["h1"] = 2, ["h2"] = 2, ["h3"] = 2, ["h4"] = 2, ["h5"] = 2, ["h6"] = 2,
        ["blockquote"] = 2, ["pre"] = 2, ["table"] = 2, ["hr"] = 2,
        ["ul"] = 1, ["ol"] = 1, ["dl"] = 1, ["div"] = 1, ["li"] = 1, ["tr"] = 1, ["dt"] = 1,
        ["dd"] = 1, ["center"] = 1, ["html"] = 1, ["body"] = 1
    };

    private static readonly HashSet<string> Hidden = new(StringComparer.OrdinalIgnoreCase)
    { "script", "style", "head", "title" };

    /// <summary>
    /// Whether the text contains anything that is plausibly markup rather than an arrow (<c>-> x</c>)
    /// or a comparison (<c>x &lt; y</c>): a void tag, or a tag that is closed somewhere.
    /// </summary>
    public static bool LooksLikeHtml(string text)
    {
        // Text with no '<' cannot hold a tag, so the scan is skipped.
        if (!text.Contains('<'))
            return false;
        // Open tag names seen so far; a closing tag only counts when its opener came before it.
        var opened = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        for (var lt = text.IndexOf('<'); lt >= 0 && lt < text.Length; lt = text.IndexOf('<', lt + 1))
        {
            var tag = ReadTag(text, lt);
            // Unknown names such as "<x>" are ignored so arrows and comparisons do not count as
            // markup.
            if (tag is null || !KnownTags.Contains(tag.Name))
                continue;
            // A void tag needs no closing tag to count as markup.
            if (VoidTags.Contains(tag.Name) || (tag.Closing && opened.Contains(tag.Name)))
                return true;
            if (!tag.Closing)
                opened.Add(tag.Name);
        }

        return false;
    }

    /// <summary>
    /// Returns <paramref name="html"/> as plain text: paragraphs and lists keep their shape, entities
    /// are decoded, <c>script</c>/<c>style</c> are removed, and every other tag vanishes.
    /// </summary>
    public static string ToPlainText(string html)
    {
        // Whitespace is collapsed only when a block or void tag exists; otherwise the source line
        // breaks are kept.
        var builder = new PlainTextBuilder(HasBlocks(html));
        // A stack pairs nested or repeated anchors with their own text start; an unmatched closing
        // anchor is ignored.
        var links = new Stack<(string? Href, int Start)>();
        string? skipping = null;
        var copied = 0; // Everything before this index has been passed to the builder already.
        var at = 0;
        while (at < html.Length)
        {
            if (html[at] != '<')
                // Text is passed on in one run when the next tag is reached.
                at++;
            else if (Skip(html, at) is { } after)
            {
                // Text inside a hidden element is dropped, but the comment or declaration itself
                // is always skipped.
                builder.Append(skipping is null ? html[copied..at] : "");
                at = copied = after;
            }
            else if (ReadTag(html, at) is not { } tag)
            {
                // A '<' that does not start a tag stays in the text and is copied with the next
                // run.
                at++;
            }
            else
            {
                if (skipping is null)
                    builder.Append(html[copied..at]);
                at = copied = tag.End;
                // While skipping, only the matching closing tag ends the hidden region; nested
                // tags are discarded.
                if (skipping is not null)
                {
                    if (tag.Closing && tag.Name.Equals(skipping, StringComparison.OrdinalIgnoreCase))
                        skipping = null;
                }
                else if (Hidden.Contains(tag.Name) && !tag.Closing && !tag.SelfClosing)
                    skipping = tag.Name;
                else if (tag.Name.Equals("br", StringComparison.OrdinalIgnoreCase))
                    builder.LineBreak();
                else if (tag.Name.Equals("a", StringComparison.OrdinalIgnoreCase))
                {
                    if (!tag.Closing)
                        links.Push((Href(tag.Attributes), builder.Length));
                    else if (links.Count > 0)
                    {
                        var (href, start) = links.Pop();
                        builder.AddLinkAddress(href, start);
                    }
                }
                else if (tag.Closing
                    && (tag.Name.Equals("td", StringComparison.OrdinalIgnoreCase)
                        || tag.Name.Equals("th", StringComparison.OrdinalIgnoreCase)))
                    // Cells of one row read left to right on the same line.
                    builder.Append(" ");
                else if (Blocks.TryGetValue(tag.Name, out var lines))
                {
                    // Opening and closing tags both break, so a block is set apart on both sides.
                    builder.Break(lines);
                    if (!tag.Closing && tag.Name.Equals("li", StringComparison.OrdinalIgnoreCase))
                        builder.Append("• ");
                }
            }
        }

        // An unclosed hidden element drops everything after it.
        if (skipping is null)
            builder.Append(html[copied..]);
        return builder.ToString();
    }

    /// <summary>Whether the markup has any tag that lays its content out as a block.</summary>
    private static bool HasBlocks(string html)
    {
        for (var lt = html.IndexOf('<'); lt >= 0 && lt < html.Length; lt = html.IndexOf('<', lt + 1))
        {
            var tag = ReadTag(html, lt);
            if (tag is not null && (Blocks.ContainsKey(tag.Name) || VoidTags.Contains(tag.Name)))
                return true;
        }

        return false;
    }

    /// <summary>Reads the tag that starts at <paramref name="start"/>, or <see langword="null"/>.</summary>
    private static Tag? ReadTag(string html, int start)
    {
        var i = start + 1;
        // A closing tag such as "</p>" keeps its name after the slash.
        var closing = i < html.Length && html[i] == '/';
        if (closing)
            i++;
        var nameStart = i;
        while (i < html.Length && char.IsAsciiLetterOrDigit(html[i]))
            i++;
        // The name must start with a letter and end at whitespace, '/' or '>', so "<3" and "<a-b"
        // are not tags.
        if (i == nameStart || !char.IsAsciiLetter(html[nameStart])
            || (i < html.Length && !char.IsWhiteSpace(html[i]) && html[i] is not ('/' or '>')))
            return null;
        var name = html[nameStart..i];
        var attributesStart = i;
        char? quote = null;
        // Quotes are tracked so a '>' inside an attribute value does not end the tag.
        for (; i < html.Length; i++)
        {
            var c = html[i];
            if (quote is not null)
            {
                if (c == quote)
                    quote = null;
            }
            else if (c is '"' or '\'')
                quote = c;
            else if (c == '<')
                return null;
            else if (c == '>')
            {
                var attributes = html[attributesStart..i].Trim();
                // In "<br/>" the trailing slash marks a self-closing tag and is removed from the
                // attributes.
                var selfClosing = attributes.EndsWith('/');
                return new Tag(name, closing, selfClosing, selfClosing ? attributes[..^1] : attributes, i + 1);
            }
        }

        return null; // An unterminated tag is plain text.
    }

    /// <summary>The index after a comment or declaration, or <see langword="null"/>.</summary>
    private static int? Skip(string html, int start)
    {
        if (start + 1 >= html.Length || html[start + 1] is not ('!' or '?'))
            return null;
        if (string.CompareOrdinal(html, start, "<!--", 0, 4) == 0)
        {
            var end = html.IndexOf("-->", start + 4, StringComparison.Ordinal);
            // An unterminated comment hides the rest of the input.
            return end < 0 ? html.Length : end + 3;
        }

        var close = html.IndexOf('>', start);
        // An unterminated declaration is not skipped, so its '<' is treated as text.
        return close < 0 ? null : close + 1;
    }

    /// <summary>The address of an absolute link, or <see langword="null"/> when it is not one.</summary>
    private static string? Href(string attributes)
    {
        for (var i = 0; i < attributes.Length;)
        {
            var nameStart = i;
            while (i < attributes.Length && !char.IsWhiteSpace(attributes[i]) && attributes[i] != '=')
                i++;
            var name = attributes[nameStart..i];
            while (i < attributes.Length && char.IsWhiteSpace(attributes[i]))
                i++;
            string? value = null;
            if (i < attributes.Length && attributes[i] == '=')
            {
                i++;
                while (i < attributes.Length && char.IsWhiteSpace(attributes[i]))
                    i++;
                // Each quoted value ends at the same quote kind; a missing end quote takes the
                // rest of the text.
                if (i < attributes.Length && attributes[i] is '"' or '\'')
                {
                    var quote = attributes[i];
                    var end = attributes.IndexOf(quote, i + 1);
                    end = end < 0 ? attributes.Length : end;
                    value = attributes[(i + 1)..end];
                    i = Math.Min(attributes.Length, end + 1);
                }
                else
                {
                    var end = i;
                    while (i < attributes.Length && !char.IsWhiteSpace(attributes[i]))
                        i++;
                    value = attributes[end..i];
                }
            }

            // Script addresses and navigation with javascript:void(0) are not useful to a reader.
            if (name.Equals("href", StringComparison.OrdinalIgnoreCase) && value is not null)
            {
                var address = WebUtility.HtmlDecode(value).Trim();
                // Only web and mail addresses are kept; relative or script addresses give null and
                // no address is added.
                return address.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                    || address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)
                        ? address
                        : null;
            }

            while (i < attributes.Length && char.IsWhiteSpace(attributes[i]))
                i++;
            // A lone '=' or stray character yields an empty name, so the index must still move
            // forward to avoid looping.
            if (i == nameStart)
                i++;
        }

        return null;
    }

    private sealed record Tag(string Name, bool Closing, bool SelfClosing, string Attributes, int End);

    /// <summary>
    /// Collects plain text, laying out blocks and adding a link's address after its text when the
    /// text does not already show it.
    /// </summary>
    private sealed class PlainTextBuilder
    {
        private readonly StringBuilder _text = new();
        private bool _collapseWhiteSpace;

        /// <param name="collapseWhiteSpace">
        /// Whether runs of whitespace collapse to a single space, as in markup laid out with blocks;
        /// otherwise the text keeps its own line breaks.
        /// </param>
        public PlainTextBuilder(bool collapseWhiteSpace) => _collapseWhiteSpace = collapseWhiteSpace;

        public int Length => _text.Length;

        public void Append(string raw)
        {
            if (raw.Length == 0)
                return;
            // Entities are decoded before whitespace handling, so a non-breaking space collapses
            // like any other space.
            var decoded = WebUtility.HtmlDecode(raw).Replace('\u00A0', ' ');
            if (!_collapseWhiteSpace)
            {
                // Text without block markup keeps its line breaks as they are.
                _text.Append(decoded.Replace("\r\n", "\n", StringComparison.Ordinal));
                return;
            }

            foreach (var c in decoded)
            {
                if (char.IsWhiteSpace(c))
                {
                    // No space is added at the start or after a newline or space, so runs collapse
                    // to one space.
                    if (_text.Length > 0 && _text[^1] is not ('\n' or ' '))
                        _text.Append(' ');
                }
                else
                    _text.Append(c);
            }
        }

        public void LineBreak()
        {
            TrimSpaces();
            if (_text.Length > 0)
                _text.Append('\n');
        }

        public void Break(int lines)
        {
            TrimSpaces();
            if (_text.Length == 0)
                return;
            var ends = 0;
            // Existing trailing newlines count towards the break, so "p" after "li" gives two
            // newlines, not three.
            while (ends < _text.Length && _text[^(ends + 1)] == '\n')
                ends++;
            // Example: Break(2) after text ending in one newline adds one more.
            _text.Append('\n', Math.Max(0, lines - ends));
        }

        public void AddLinkAddress(string? href, int start)
        {
            if (href is null)
                return;
            // The label is trimmed so surrounding spaces do not affect the containment check.
            var label = _text.ToString(start, _text.Length - start).Trim();
            // "mailto:" is seven characters; only the address after it is shown.
            var address = href.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? href[7..] : href;
            // A link whose text already shows its address gets nothing added.
            if (label.Contains(address, StringComparison.OrdinalIgnoreCase))
                return;
            var leftSpace = label.Length != 0 && TrimSpaces();
            // An empty label, such as an image-only link, is replaced by the address alone.
            _text.Append(label.Length == 0 ? address : $" ({address})");
            // A space trimmed before the address is put back after it, so following words stay
            // separated.
            if (leftSpace)
                _text.Append(' ');
        }

        /// <returns>Whether any were removed.</returns>
        private bool TrimSpaces()
        {
            var removed = false;
            while (_text.Length > 0 && _text[^1] == ' ')
            {
                _text.Length--;
                removed = true;
            }

            return removed;
        }

        public override string ToString()
        {
            // Line ends are trimmed and runs of empty lines shrink to a single one.
            var lines = _text.ToString().Split('\n').Select(line => line.TrimEnd());
            var builder = new StringBuilder();
            var blankLines = 0;
            foreach (var line in lines)
                if (line.Length == 0)
                    blankLines++;
                else
                {
                    if (builder.Length > 0)
                        builder.Append('\n', Math.Min(blankLines, 1) + 1);
                    builder.Append(line);
                    blankLines = 0;
                }

            return builder.ToString();
        }
    }
}
