using System;
using System.Collections.Generic;

namespace Solnolio.Core.Localization;

/// <summary>
/// A place the program speaks in (About, the app's file dialogs, one dialog's questions...), in
/// one or several languages. The Texts source files declare the areas; an area and its entries
/// are named after the file, so there is one place to look when a string needs changing.
/// </summary>
public sealed class TextArea
{
    /// <summary>
    /// Indexed the same as Keys: entry i of the English goes with key i, and the Texts files pass
    /// their Text and Format calls by that position.
    /// </summary>
    private readonly TextEntry[] _english;
    private Resolved? _resolved;

    /// <param name="keys">The entries' keys, one per entry. A translation finds an entry by its area's name and its key, so renaming an area or an entry is a change to the translations too. An entry with no translation is spoken in English until it gets one.</param>
    public TextArea(string name, string[] keys, params TextEntry[] entries)
    {
        Name = name;
        Keys = keys;
        _english = entries;
    }

    public string Name { get; }
    public string[] Keys { get; }

    /// <summary>The English source of the entries, in their order.</summary>
    public IReadOnlyList<TextEntry> English => _english;

    /// <summary>One of the area's texts, spoken for the user's chosen language.</summary>
    public string Text(int index) => Current().Forms[index][0];

    /// <summary>A text that takes arguments, such as a count of something, spoken for the user's chosen language.</summary>
    public string Format(int index, params ReadOnlySpan<object?> args) =>
        Current().Format(this, index, args, english: false);

    /// <summary>The same text in English, for the clipboard and for reports to developers and support: English whatever the user's language, with numbers and dates written in the invariant culture.</summary>
    public string FormatEnglish(int index, params ReadOnlySpan<object?> args) =>
        Resolved.English(this).Format(this, index, args, english: true);

    /// <summary>One of the area's texts as an object that any report can use instead of a string, so it reads in whatever language it is read in.</summary>
    public Phrase Phrase(int index, params object?[] args) =>
        new(Name + "." + Keys[index], args);

    /// <summary>
    /// Builds the resolved texts again whenever TextCatalog.Current is another object than the one
    /// they were made for, so that after Use, every area changes language on its next read.
    /// </summary>
    private Resolved Current()
    {
        // Reads the field once. Another thread may swap it in between, and a stale or doubled
        // Resolved is only wasted work, because any Resolved of the same language holds the same
        // texts.
        Resolved resolved = _resolved;
        TextLanguage language = TextCatalog.Current;
        if (resolved is null || !ReferenceEquals(resolved.Language, language))
        {
            // A new Resolved is made on every language change. Switching back to an earlier
            // language builds it again rather than reusing the older one.
            resolved = new Resolved(this, language);
            _resolved = resolved;
        }
        return resolved;
    }

    // The checked texts, made once for the user's language: their placeholders compiled, and
    // the plural rule their counts follow.
    private sealed class Resolved
    {
        private readonly PluralRule[] _rules;       // How an entry's counts choose their forms.
        private readonly TextTemplate[][] _templates;

        public Resolved(TextArea area, TextLanguage language)
        {
            Language = language;
            int count = area._english.Length;
            Forms = new string[count][];
            _rules = new PluralRule[count];
            _templates = new TextTemplate[count][];
            for (int i = 0; i < count; i++)
            {
                TextEntry entry = area._english[i];
                // Returns null when the language has no usable translation. The entry then keeps
                // all of its English forms and the English one/other rule, so a count always picks
                // an index that exists.
                string[]? translated = language.Translation(area.Name + "." + area.Keys[i], entry);
                if (translated is not null)
                {
                    Forms[i] = translated;
                    _rules[i] = language.Plurals;
                }
                else
                {
                    Forms[i] = entry.Forms;
                    _rules[i] = PluralRule.OneOther;
                }

                // The slots start empty and are compiled on first use by Format, so a text that is
                // never spoken is never parsed.
                _templates[i] = new TextTemplate[Forms[i].Length];
            }
        }

        public TextLanguage Language { get; }
        public string[][] Forms { get; }

        /// <summary>
        /// English is cached per area for good, apart from Current, so a report in English does not
        /// push the user's language out of _resolved.
        /// </summary>
        public static Resolved English(TextArea area)
        {
            // The lock guards the shared dictionary, because reports may format in English from
            // any thread.
            lock (EnglishByArea)
            {
                if (!EnglishByArea.TryGetValue(area, out Resolved? resolved))
                {
                    resolved = new Resolved(area, TextLanguage.English);
                    EnglishByArea[area] = resolved;
                }
                return resolved;
            }
        }
        private static readonly Dictionary<TextArea, Resolved> EnglishByArea = new();

        public string Format(TextArea area, int index, ReadOnlySpan<object?> args, bool english)
        {
            TextEntry entry = area._english[index];
            int form = 0;
            if (entry.IsPlural)
            {
                // A missing count argument counts as 0, and so does a non-numeric one. A value
                // IConvertible cannot turn into a long throws here, for example a string that is
                // not a number.
                object? count = entry.CountIndex < args.Length ? args[entry.CountIndex] : null;
                // For example, with OneOther a count of 1 gives form 0 ("1 file") and a count of 5
                // gives form 1 ("5 files"). FormOf is trusted to stay below the number of forms
                // the translation was checked to have.
                form = _rules[index].FormOf(count is int i ? (long)i : count is long l ? l : count is IConvertible convertible ? convertible.ToInt64(System.Globalization.CultureInfo.InvariantCulture) : 0L);
            }
            IFormatProvider culture = english ? System.Globalization.CultureInfo.InvariantCulture : System.Globalization.CultureInfo.CurrentCulture;
            // The lazy ??= races harmlessly. Two threads may each parse the template, and either
            // result is the same.
            TextTemplate template = _templates[index][form] ??= TextTemplate.Parse(Forms[index][form], entry.Parameters); // Forms and _templates are the same length: both follow the entry's forms.
            // Phrases within the call are spoken the way this user would read them, or in
            // English when the whole report is.
            if (args.Length > 0)
            {
                object?[]? replaced = null;
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] is Phrase phrase)
                    {
                        // The arguments are copied only when one of them is a Phrase, so the
                        // caller's span is never written to.
                        replaced ??= args.ToArray();
                        replaced[i] = english ? phrase.English : phrase.ToString();
                    }
                }
                if (replaced is not null)
                    args = replaced;
            }
            return template.Format(args, culture);
        }
    }
}
