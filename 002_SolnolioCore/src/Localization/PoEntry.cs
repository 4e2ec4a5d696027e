namespace Solnolio.Core.Localization;

/// <summary>
/// One message's entry: the original text, its translated wording, the comments around it, and whether the
/// translation is still current.
/// </summary>
public sealed class PoEntry
{
	/// <summary>
	/// The text being translated. As in a .po file, this is also the key the message is looked up by: two
	/// messages with the same wording are the same message unless <see cref="Context"/> tells them apart.
	/// </summary>
	public string Id { get; set; } = "";

	/// <summary>Tells apart messages with the same <see cref="Id"/>; null when the message has none.</summary>
	public string? Context { get; set; }

	// A message with more than one form, like "1 item" / "%1 items" in English; an entry with this set has a
	// Strings entry for each form, where an ordinary one has a single entry.
	public string? IdPlural { get; set; }

	/// <summary>The translated wording: one line for a message with one form, or one per form for a
	/// plural.</summary>
	public List<string> Strings { get; } = [];

	// Marked fuzzy: the translation may no longer match the text and has to be checked.
	public bool IsFuzzy { get; set; }

	/// <summary>
	/// Extracted comments, from "#." lines, written back after the translator's comments.
	/// </summary>
	public List<string> Notes { get; } = [];

	/// <summary>
	/// Translator's comments, from "# " lines, without the marker and one following space.
	/// </summary>
	public List<string> Comments { get; } = [];

	// The text this entry was translated from before it changed.
	public string? PreviousId { get; set; }

	/// <summary>An entry no longer used, written with "#~ " before its fields.</summary>
	public bool IsObsolete { get; set; }

	// Whether the entry has usable wording: neither fuzzy nor obsolete, and every form filled in.
	public bool IsTranslated => !IsFuzzy && !IsObsolete && Strings.Count > 0 && Strings.All(s => s.Length > 0);
}
