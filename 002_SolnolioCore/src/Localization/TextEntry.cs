using System;

namespace Solnolio.Core.Localization;

/// <summary>A text the program speaks: one text, or, when it counts something, one form for each amount it can fall into (see PluralRule). The English texts are declared in the Texts source files.</summary>
public sealed class TextEntry
{
    /// <summary>One text, the same for every reader and every count.</summary>
    public TextEntry(string text) { Forms = [text]; Parameters = Array.Empty<string>(); }

    /// <param name="parameters">The {name} slots of the text; every translation says into the same slots, and any may leave one out or say one several times.</param>
    public TextEntry(string text, params string[] parameters) { Forms = [text]; Parameters = parameters; }

    /// <summary>
    /// Only Plural sets countIndex, so every other entry keeps CountIndex -1 and is never plural.
    /// </summary>
    private TextEntry(string[] forms, string[] parameters, int countIndex)
    { Forms = forms; Parameters = parameters; CountIndex = countIndex; }

    /// <summary>One text per amount it can be about, chosen by the argument named count: the English one and other forms, which a translation replaces with the forms its language's plural rule tells apart. Throws where no parameter is named count.</summary>
    public static TextEntry Plural(string one, string other, string[] parameters, string? note = null)
    {
        // The count position is fixed here. A translation's plural form is chosen by this argument
        // whatever order its placeholders come in.
        int countIndex = Array.IndexOf(parameters, "count");
        if (countIndex < 0)
            throw new ArgumentException("A plural text needs a parameter named count.", nameof(parameters));
        // The English plural always has exactly two forms, which match PluralRule.OneOther.
        return new([one, other], parameters, countIndex) { Note = note };
    }

    public static TextEntry Plural(string one, string other, params string[] parameters) => Plural(one, other, parameters, null);

    public string[] Forms { get; }
    public string[] Parameters { get; }

    /// <summary>A note for translators about the text.</summary>
    public string? Note { get; init; }

    /// <summary>The argument which tells the amounts apart; -1 when the text is one.</summary>
    public int CountIndex { get; } = -1;
    public bool IsPlural => CountIndex >= 0;
}
