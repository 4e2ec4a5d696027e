namespace Solnolio.Core.Localization.Texts;
/// <summary>Words used by Ættir: the special characters panel, the insert command of the text menu, the form panel, and the list of characters by type.</summary>
/// <remarks>The code names the group each character belongs to, kept as it is: characters a user types into a name field, in any language.</remarks>
public static class Characters
{
    /// <summary>Insert character…, in a text box's menu: opens the panel of special characters.</summary>
    public static string InsertCharacter => _area.Text(0);

    /// <summary>F9 next · Shift+F9 back · 1–9 pick · Esc undo, under the forms of a letter offered with F9; the key names stay as they are.</summary>
    public static string StripHint => _area.Text(1);

    /// <summary>A letter (o) or a language (polish, greek), in the empty search box of the special characters panel; the search finds groups by their names in this language.</summary>
    public static string SearchPlaceholder => _area.Text(2);

    /// <summary>Find a character, says a screen reader naming the special characters panel's search box.</summary>
    public static string Find => _area.Text(3);

    /// <summary>Click to insert. F9 after a letter shows its other forms.</summary>
    public static string PanelHint => _area.Text(4);

    /// <summary>In the special characters panel: no character matches the search; the text suggests a broader one, a single letter or a language.</summary>
    public static string NoMatches => _area.Text(5);

    /// <summary>Heading of the characters used lately, in the special characters panel.</summary>
    public static string RecentlyUsed => _area.Text(6);

    /// <summary>Tip on a mark, such as the circumflex: {code} is the mark's Unicode code, such as U+0301; the mark goes after the letter it marks.</summary>
    public static string AccentMarkTip(object code) => _area.Format(7, code);

    /// <summary>Tip on a character: {code} is the character's code, such as U+00F8; {letter} is the plain letter it is a form of, which F9 turns into it.</summary>
    public static string FormTip(object code, object letter) => _area.Format(8, code, letter);

    /// <summary>Heading of the characters found for a letter searched for, with the letter; F9 asks for them.</summary>
    public static string FormsOf(object letter) => _area.Format(9, letter);

    /// <summary>A group of characters, in the special characters panel: born, died, married, buried.</summary>
    public static string GenealogySymbols => _area.Text(10);

    /// <summary>A group of characters: the places the characters belong to, here Danish, Norwegian, Swedish.</summary>
    public static string Scandinavian => _area.Text(11);

    /// <summary>A group of characters, as above: Icelandic, Faroese, Old Norse.</summary>
    public static string Icelandic => _area.Text(12);

    /// <summary>A group of characters, as above: Finnish, Estonian, Karelian.</summary>
    public static string Finnish => _area.Text(13);

    /// <summary>A group of characters, as above; the one Ættir offers in that language's own spelling, Sámi.</summary>
    public static string Sami => _area.Text(14);
    /// <summary>A group of characters, as above: German, Dutch, Frisian.</summary>
    public static string German => _area.Text(15);

    /// <summary>A group of characters, as above: French, Breton, Occitan.</summary>
    public static string French => _area.Text(16);

    /// <summary>A group of characters, as above: Spanish, Catalan, Galician, Basque.</summary>
    public static string Spanish => _area.Text(17);

    /// <summary>A group of characters, as above.</summary>
    public static string Portuguese => _area.Text(18);

    /// <summary>A group of characters, as above: Italian, Romansh, Maltese.</summary>
    public static string Italian => _area.Text(19);

    /// <summary>A group of characters, as above: Polish, Kashubian, Sorbian.</summary>
    public static string Polish => _area.Text(20);

    /// <summary>A group of characters, as above: Czech, Slovak.</summary>
    public static string Czech => _area.Text(21);

    /// <summary>A group of characters, as above.</summary>
    public static string Hungarian => _area.Text(22);

    /// <summary>A group of characters, as above: Slovene, Croatian, Bosnian, Serbian (Latin).</summary>
    public static string SouthSlavic => _area.Text(23);

    /// <summary>A group of characters, as above.</summary>
    public static string Romanian => _area.Text(24);

    /// <summary>A group of characters, as above: Lithuanian, Latvian, Latgalian.</summary>
    public static string Baltic => _area.Text(25);

    /// <summary>A group of characters, as above: Turkish, Azerbaijani, Turkmen, Tatar.</summary>
    public static string Turkic => _area.Text(26);

    /// <summary>A group of characters, as above.</summary>
    public static string Albanian => _area.Text(27);

    /// <summary>A group of characters, as above: Welsh, Cornish, Manx.</summary>
    public static string Welsh => _area.Text(28);

    /// <summary>A group of characters, as above: Irish, Scottish Gaelic.</summary>
    public static string Gaelic => _area.Text(29);

    /// <summary>A group of characters, as above.</summary>
    public static string Esperanto => _area.Text(30);

    /// <summary>A group of characters, as above: Hawaiian, Māori, Samoan, Tongan.</summary>
    public static string Polynesian => _area.Text(31);

    /// <summary>A group of characters, as above: Pinyin, Chinese written in Latin letters.</summary>
    public static string Pinyin => _area.Text(32);

    /// <summary>A group of characters, as above.</summary>
    public static string Vietnamese => _area.Text(33);

    /// <summary>A group of characters, as above: Arabic, Hebrew, and Indic names spelled in Latin letters.</summary>
    public static string Transliteration => _area.Text(34);

    /// <summary>A group of characters, as above: old spellings and scribal abbreviations.</summary>
    public static string OldSpellings => _area.Text(35);

    /// <summary>A group of characters, as above: superscript letters; the examples are old English abbreviations of names, William, John, and Saint.</summary>
    public static string Superscript => _area.Text(36);

    /// <summary>A group of characters, as above: accent marks above any letter, read after the letter.</summary>
    public static string AccentMarks => _area.Text(37);

    /// <summary>A group of characters, as above: Greek.</summary>
    public static string Greek => _area.Text(38);

    /// <summary>A group of characters, as above: Cyrillic used for Russian.</summary>
    public static string Russian => _area.Text(39);

    /// <summary>A group of characters, as above: Cyrillic used for Ukrainian, Belarusian, and Rusyn.</summary>
    public static string Ukrainian => _area.Text(40);

    /// <summary>A group of characters, as above: Cyrillic used for Serbian, Macedonian, Bulgarian, and Montenegrin.</summary>
    public static string SerbianCyrillic => _area.Text(41);

    /// <summary>A group of characters, as above: Cyrillic used for Russian written before 1918.</summary>
    public static string OldRussian => _area.Text(42);

    /// <summary>A group of characters, as above: quotation marks and the dashes used as punctuation.</summary>
    public static string QuotationMarks => _area.Text(43);

    /// <summary>A group of characters, as above: numbers, fractions, and measures.</summary>
    public static string Numbers => _area.Text(44);

    /// <summary>A group of characters, as above: money and the units an old document prices things in.</summary>
    public static string Money => _area.Text(45);
    /// <summary>
    /// The names array and the entries array run in parallel, and each property above passes its
    /// own position in them: Money passes 45, and "Money" and "Money and old units" are both at
    /// position 45.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Characters", new[]{"InsertCharacter", "StripHint", "SearchPlaceholder", "Find", "PanelHint", "NoMatches", "RecentlyUsed", "AccentMarkTip", "FormTip", "FormsOf", "GenealogySymbols", "Scandinavian", "Icelandic", "Finnish", "Sami", "German", "French", "Spanish", "Portuguese", "Italian", "Polish", "Czech", "Hungarian", "SouthSlavic", "Romanian", "Baltic", "Turkic", "Albanian", "Welsh", "Gaelic", "Esperanto", "Polynesian", "Pinyin", "Vietnamese", "Transliteration", "OldSpellings", "Superscript", "AccentMarks", "Greek", "Russian", "Ukrainian", "SerbianCyrillic", "OldRussian", "QuotationMarks", "Numbers", "Money"}, new TextEntry[]{new TextEntry("Insert character…"){Note="In a text box's menu: opens the panel of special characters."}, new TextEntry("F9 next · Shift+F9 back · 1–9 pick · Esc undo"){Note="Under the forms of a letter offered with F9; the key names stay as they are."}, new TextEntry("A letter (o) or a language (polish, greek)"){Note="In the empty search box of the special characters panel; the search finds groups by their names in this language."}, new TextEntry("Find a character"){Note="Screen reader name of the special characters panel's search box."}, new TextEntry("Click to insert. F9 after a letter shows its other forms."), new TextEntry("No characters match. Try one letter, or a language such as Polish."), new TextEntry("Recently used"){Note="Heading of the characters used lately, in the special characters panel."}, new TextEntry("{code}: an accent mark, put after the letter it marks", new[]{"code"}){Note="code is the character's Unicode code, such as U+0301."}, new TextEntry("{code}, or type {letter} then F9", new[]{"code", "letter"}){Note="code is the character's Unicode code, such as U+00F8; letter is the plain letter it is a form of."}, new TextEntry("Forms of {letter}", new[]{"letter"}){Note="Heading of the characters found for a letter searched for."}, new TextEntry("Genealogy symbols (born, died, married, buried)"){Note="A group of characters; the panel's search looks for words in group names."}, new TextEntry("Danish, Norwegian, Swedish"), new TextEntry("Icelandic, Faroese, Old Norse"), new TextEntry("Finnish, Estonian, Karelian"), new TextEntry("Sámi"), new TextEntry("German, Dutch, Frisian"), new TextEntry("French, Breton, Occitan"), new TextEntry("Spanish, Catalan, Galician, Basque"), new TextEntry("Portuguese"), new TextEntry("Italian, Romansh, Maltese"), new TextEntry("Polish, Kashubian, Sorbian"), new TextEntry("Czech, Slovak"), new TextEntry("Hungarian"), new TextEntry("Slovene, Croatian, Bosnian, Serbian (Latin)"), new TextEntry("Romanian"), new TextEntry("Lithuanian, Latvian, Latgalian"), new TextEntry("Turkish, Azerbaijani, Turkmen, Tatar"), new TextEntry("Albanian"), new TextEntry("Welsh, Cornish, Manx"), new TextEntry("Irish, Scottish Gaelic"), new TextEntry("Esperanto"), new TextEntry("Hawaiian, Māori, Samoan, Tongan"), new TextEntry("Pinyin (Chinese in Latin letters)"), new TextEntry("Vietnamese"), new TextEntry("Transliteration (Arabic, Hebrew, Indic names)"), new TextEntry("Old spellings and scribal abbreviations"), new TextEntry("Superscript letters (Wᵐ, Jnᵒ, Sᵗ)"){Note="The examples are old English abbreviations of names (William, John, Saint)."}, new TextEntry("Accent marks for any letter (typed after it)"), new TextEntry("Greek"), new TextEntry("Cyrillic: Russian"), new TextEntry("Cyrillic: Ukrainian, Belarusian, Rusyn"), new TextEntry("Cyrillic: Serbian, Macedonian, Bulgarian, Montenegrin"), new TextEntry("Cyrillic: Russian before 1918"), new TextEntry("Quotation marks and dashes"), new TextEntry("Numbers, fractions and measures"), new TextEntry("Money and old units")});
}
