namespace Solnolio.Data.Records;

/// Text an editor page takes in: blank is no value, and a value is trimmed.
internal static class EditorText
{
    /// The trimmed text, or null when it is blank.
    internal static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
