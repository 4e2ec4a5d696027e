using System.Text;

namespace Solnolio.Core.Localization;

/// <summary>
/// One Portable Object catalogue: its header, its comments, and every message, in the order the file had
/// them.
/// </summary>
public sealed class PoFile
{
	/// <summary>The catalogue's header fields, in order, from its msgid "" entry.</summary>
	public List<KeyValuePair<string, string>> Header { get; } = [];

	/// <summary>
	/// The translator's comments above the header entry, kept so a rewrite leaves them in place.
	/// </summary>
	public List<string> HeaderComments { get; } = [];

	public List<PoEntry> Entries { get; } = [];

	// A header field by name; set to null removes it.
	public string? this[string field]
	{
		get => Header.FirstOrDefault(h => string.Equals(h.Key, field, StringComparison.OrdinalIgnoreCase)).Value;
		set
		{
			var at = Header.FindIndex(h => string.Equals(h.Key, field, StringComparison.OrdinalIgnoreCase));
			if (value is null) { if (at >= 0) Header.RemoveAt(at); }
			else if (at >= 0) Header[at] = new(field, value);
			else Header.Add(new(field, value));
		}

	}
	/// <summary>
	/// An empty or blank Language field counts as none; "pt_BR" comes back as "pt-BR".
	/// </summary>
	public string? Language => this["Language"]?.Trim() is { Length: > 0 } l ? l.Replace('_', '-') : null;

	// A .po in GNU's form, entries in the file's order:
	//   # translator's comment
	//   #. extracted comment
	//   #, fuzzy
	//   #| msgid "previous text"
	//   #~ before the fields of an obsolete entry
	public static PoFile Read(TextReader reader)
	{
		var file = new PoFile();
		var entry = new PoEntry();
		var started = false;
		var index = 0; //Which msgstr a continued string line belongs to.
		string? field = null; //The field a continued string line is joined to.

		void Finish()
		{
			// A blank line with no entry begun, such as a second blank line in a row, adds
			// nothing.
			if (!started) return;

			// Only the first entry with an empty msgid and no context becomes the header; a later
			// one, or one once the header has fields, is kept as an ordinary entry.
			if (entry.Context is null && entry.Id.Length == 0 && file.Header.Count == 0 && !entry.IsObsolete)
			{
				//The catalogue's own entry: its msgstr holds the "Field: value" lines of the header.
				foreach (var line in (entry.Strings.FirstOrDefault() ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries))
				{
					var at = line.IndexOf(':');
					// A line with no colon, or one starting with a colon, is dropped rather than
					// kept as a field.
					if (at > 0) file.Header.Add(new(line[..at].Trim(), line[(at + 1)..].Trim()));
				}
				file.HeaderComments.AddRange(entry.Comments);
			}
			else file.Entries.Add(entry);

			entry = new PoEntry();
			started = false;
			field = null;
		}

		for (var number = 0; reader.ReadLine() is { } raw;)
		{
			number++;
			var line = raw.Trim();
			if (line.Length == 0)
			{
				Finish();
				continue;
			}

			var obsolete = false;
			if (line.StartsWith("#~", StringComparison.Ordinal))
			{
				obsolete = true;
				// An obsolete line is read as if the "#~" were not there, so it goes through the
				// same field handling below.
				line = line[2..].TrimStart();
				//"#~|" lines hold an obsolete entry's previous text and are skipped.
				if (line.StartsWith('|')) continue;
			}
			if (!obsolete && line.StartsWith('#'))
			{
				// A comment after a field starts the next entry, so entries with no blank line
				// between them stay apart.
				if (field is not null) Finish();
				started = true;
				if (line.StartsWith("#.", StringComparison.Ordinal)) entry.Notes.Add(line[2..].Trim());
				else if (line.StartsWith("#,", StringComparison.Ordinal))
					entry.IsFuzzy |= Array.Exists(line[2..].Split(','), f => f.Trim() == "fuzzy");
				else if (line.StartsWith("#| msgid ", StringComparison.Ordinal)) entry.PreviousId = Unquote(line[9..].Trim(), number);
				else if (line.StartsWith("#|", StringComparison.Ordinal)) { }
				else if (line.StartsWith("#:", StringComparison.Ordinal)) { }
				else entry.Comments.Add(line.Length > 1 && line[1] == ' ' ? line[2..] : line[1..]);
				continue;
			}

			//A wrapped string: a line that is only a quoted string, joined to the field its previous line ended.
			if (line.StartsWith('"'))
			{
				var text = Unquote(line, number);
				switch (field)
				{
					case "msgctxt": entry.Context += text; break;
					case "msgid": entry.Id += text; break;
					case "msgid_plural": entry.IdPlural += text; break;
					// index is the form the last msgstr or msgstr[n] line set, so a wrapped line
					// joins that form.
					case "msgstr": entry.Strings[index] += text; break;
					default: throw new FormatException($"Line {number}: text with no field before it.");
				}
				continue;
			}

			var space = line.IndexOf(' ');
			// Any other bare keyword, or a keyword with no value, stops the read instead of being
			// lost.
			if (space < 0) throw new FormatException($"Line {number}: \"{line}\" is not PO.");
			var keyword = line[..space];
			var value = Unquote(line[(space + 1)..].Trim(), number);

			//A msgctxt, or a msgid without one before it, begins a new message.
			if (keyword == "msgctxt" || (keyword == "msgid" && field != "msgctxt"))
				if (field is not null) Finish();
			started = true;
			// One "#~" field marks the whole entry obsolete; the flag is never cleared once set.
			entry.IsObsolete |= obsolete;

			switch (keyword)
			{
				case "msgctxt": entry.Context = value; field = "msgctxt"; break;
				case "msgid": entry.Id = value; field = "msgid"; break;
				case "msgid_plural": entry.IdPlural = value; field = "msgid_plural"; break;
				// A second plain msgstr adds another string rather than replacing the first.
				case "msgstr": entry.Strings.Add(value); index = entry.Strings.Count - 1; field = "msgstr"; break;
				default:
				{
					//A plural's "msgstr[n]"; any other keyword is refused rather than skipped.
					if (!keyword.StartsWith("msgstr[", StringComparison.Ordinal) || !keyword.EndsWith(']') ||
						!int.TryParse(keyword.AsSpan(7, keyword.Length - 8), out var form) || form is < 0 or >= 10)
						throw new FormatException($"Line {number}: \"{keyword}\" is not a PO field.");
					while (entry.Strings.Count <= form) entry.Strings.Add("");
					entry.Strings[form] = value;
					index = form;
					field = "msgstr";
					break;
				}
			}
		}

		// The last entry has no blank line after it, so it is closed here.
		Finish();
		return file;
	}

	public static PoFile Read(string path)
	{
		using var reader = new StreamReader(path, Encoding.UTF8);
		return Read(reader);
	}

	/// <summary>The catalogue in the form Read reads: the header entry, then each entry with its comments,
	/// "#~ " before an obsolete entry's fields, and a string with line breaks split into one line per line.</summary>
	public void Write(TextWriter writer)
	{
		// Lines end in "\n" whatever the platform, so a file written on Windows reads the same.
		writer.NewLine = "\n";
		foreach (var comment in HeaderComments)
			writer.WriteLine(comment.Length == 0 ? "#" : "# " + comment);
		writer.WriteLine("msgid \"\"");
		writer.WriteLine("msgstr \"\"");
		// Each header field is one quoted line ending "\n", as Read splits the header's msgstr on
		// line breaks.
		foreach (var (field, value) in Header) writer.WriteLine(Quote(field + ": " + value + "\n"));

		foreach (var entry in Entries)
		{
			writer.WriteLine();
			foreach (var comment in entry.Comments)
				writer.WriteLine(comment.Length == 0 ? "#" : "# " + comment);
			foreach (var note in entry.Notes)
				writer.WriteLine("#. " + note);
			// Fuzzy and previous-text markers are left off an obsolete entry.
			if (entry.IsFuzzy && !entry.IsObsolete) writer.WriteLine("#, fuzzy");
			if (entry.PreviousId is not null && !entry.IsObsolete) writer.WriteLine("#| msgid " + Quote(entry.PreviousId));

			var prefix = entry.IsObsolete ? "#~ " : "";
			if (entry.Context is not null) WriteField(writer, prefix + "msgctxt", entry.Context);
			WriteField(writer, prefix + "msgid", entry.Id);
			if (entry.IdPlural is not null)
			{
				WriteField(writer, prefix + "msgid_plural", entry.IdPlural);
				// A plural gets at least msgstr[0], even with no strings, so the entry stays
				// readable.
				for (var form = 0; form < Math.Max(entry.Strings.Count, 1); form++)
					WriteField(writer, $"{prefix}msgstr[{form}]", form < entry.Strings.Count ? entry.Strings[form] : "");
			}
			else WriteField(writer, prefix + "msgstr", entry.Strings.FirstOrDefault() ?? "");
		}
	}

	public void Write(string path)
	{
		using var writer = new StreamWriter(path, false, new UTF8Encoding(false));
		Write(writer);
	}

	public override string ToString()
	{
		using var writer = new StringWriter();
		Write(writer);
		return writer.ToString();
	}

	private static void WriteField(TextWriter writer, string keyword, string value)
	{
		var parts = value.Split('\n');
		// Text with no line break goes on one line; otherwise an empty first string, then a line
		// per break, each keeping its "\n".
		if (parts.Length == 1) { writer.WriteLine(keyword + " " + Quote(value)); return; }
		writer.WriteLine(keyword + " \"\"");
		var prefix = keyword.StartsWith("#~", StringComparison.Ordinal) ? "#~ " : "";
		for (var at = 0; at < parts.Length; at++)
		{
			var line = at < parts.Length - 1 ? parts[at] + "\n" : parts[at];
			// An empty piece is dropped; for text ending in "\n" this is the empty last piece
			// after the break.
			if (line.Length > 0) writer.WriteLine(prefix + Quote(line));
		}
	}

	private static string Quote(string value)
	{
		var text = new StringBuilder(value.Length + 2).Append('"');
		foreach (var c in value)
			_ = c switch
			{
				'"' => text.Append("\\\""),
				'\\' => text.Append("\\\\"),
				'\n' => text.Append("\\n"),
				'\t' => text.Append("\\t"),
				'\r' => text.Append("\\r"),
				_ => text.Append(c),
			};
		return text.Append('"').ToString();
	}

	private static string Unquote(string quoted, int lineNumber)
	{
		if (quoted.Length < 2 || quoted[0] != '"' || quoted[^1] != '"')
			throw new FormatException($"Line {lineNumber}: {quoted} is not a quoted string.");
		var text = new StringBuilder(quoted.Length);
		for (var at = 1; at < quoted.Length - 1; at++)
		{
			var c = quoted[at];
			// A backslash as the last character before the closing quote is kept as written.
			if (c != '\\' || at + 1 >= quoted.Length - 1) { text.Append(c); continue; }
			at++;
			// An unknown escape keeps the escaped character alone, so "\\\"" gives a quote and
			// "\\\\" a backslash.
			text.Append(quoted[at] switch { 'n' => '\n', 't' => '\t', 'r' => '\r', var e => e });
		}
		return text.ToString();
	}
}
