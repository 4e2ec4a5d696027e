using System.Text;
namespace Solnolio.Core.Gedcom;

/// <summary>
/// ANSEL (ANSI Z39.47) decoding, by Unicode conversion.
/// Bytes below 0x80 are ASCII; spacing characters above it are single bytes, and
/// an unknown byte becomes a replacement character. Combining ones (0xE0-0xFE)
/// precede the letter they mark and are combined after it.
/// </summary>
public static class AnselDecoder
{
    /// <summary>
    /// Bytes 0xA1 to 0xCF that stand on their own; a byte missing here and from the combining table
    /// decodes to U+FFFD.
    /// </summary>
    private static readonly Dictionary<byte, char> Spacing = new()
    {
        [0xA1] = 'Ł', [0xA2] = 'Ø', [0xA3] = 'Đ', [0xA4] = 'Þ', [0xA5] = 'Æ',
        [0xA6] = 'Œ', [0xA7] = 'ʹ', [0xA8] = '·', [0xA9] = '♭', [0xAA] = '®',
        [0xAB] = '±', [0xAC] = 'Ơ', [0xAD] = 'Ư', [0xAE] = 'ʼ', [0xB0] = 'ʻ',
        [0xB1] = 'ł', [0xB2] = 'ø', [0xB3] = 'đ', [0xB4] = 'þ', [0xB5] = 'æ',
        [0xB6] = 'œ', [0xB7] = 'ʺ', [0xB8] = 'ı', [0xB9] = '£', [0xBA] = 'ð',
        [0xBC] = 'ơ', [0xBD] = 'ư', [0xBE] = '□', [0xBF] = '■', [0xC0] = '°', [0xC1] = 'ℓ', [0xC2] = '℗',
        [0xC3] = '©', [0xC4] = '♯', [0xC5] = '¿', [0xC6] = '¡', [0xC7] = 'ß', [0xC8] = '€',
        [0xCF] = 'ß',
    };
    /// <summary>
    /// Marks that precede their base letter in the byte stream and are moved after it on output.
    /// </summary>
    private static readonly Dictionary<byte, char> Combining = new()
    {
        [0xE0] = '̉', [0xE1] = '̀', [0xE2] = '́', [0xE3] = '̂', [0xE4] = '̃',
        [0xE5] = '̄', [0xE6] = '̆', [0xE7] = '̇', [0xE8] = '̈', [0xE9] = '̌',
        [0xEA] = '̊', [0xEB] = '︠', [0xEC] = '︡', [0xED] = '̕', [0xEE] = '̋',
        [0xEF] = '̐', [0xF0] = '̧', [0xF1] = '̨', [0xF2] = '̣', [0xF3] = '̤',
        [0xF4] = '̥', [0xF5] = '̳', [0xF6] = '̲', [0xF7] = '̦', [0xF8] = '̜',
        [0xF9] = '̮', [0xFA] = '︢', [0xFB] = '︣', [0xFE] = '̓',
    };

    /// <summary>
    /// Never throws on bad input; every byte yields a character, so the result is at most as long
    /// as the input.
    /// </summary>
    public static string Decode(ReadOnlySpan<byte> bytes)
    {
        StringBuilder result = new(bytes.Length);
        StringBuilder marks = new();
        foreach (byte b in bytes)
        {
            // A mark is held back until the next non-mark byte arrives, so several marks in a row
            // all land on that one letter.
            if (Combining.TryGetValue(b, out char combining)) marks.Append(combining);
            else
            {
                result.Append(b < 0x80 ? (char)b :
                    Spacing.TryGetValue(b, out char spacing) ? spacing : '\uFFFD');
                // Only the letter just written gets the pending marks, which puts them in Unicode
                // order after their base.
                if (marks.Length > 0) { result.Append(marks); marks.Clear(); }
            }
        }
        // Marks at the very end have no letter to follow and are kept as they are.
        result.Append(marks);
        // FormC folds letter-plus-mark pairs into precomposed characters where one exists, so "e"
        // with 0xE2 before it becomes "é".
        return result.ToString().Normalize(NormalizationForm.FormC);
    }
}
