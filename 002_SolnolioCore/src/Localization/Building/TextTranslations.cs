namespace Solnolio.Core.Localization.Building;

// Сливает тексты приложения с уже существующим .po-файлом. Сделанные переводы
// сохраняются. Если английский оригинал изменился, переведённая запись
// помечается fuzzy. Записи, которых больше нет в источнике, но у которых есть
// перевод, остаются как obsolete.
public static class TextTranslations
{
    static string LanguageName(string code)
    {
        // An unknown culture code is not an error; the code itself stands in as the language name.
        try { return System.Globalization.CultureInfo.GetCultureInfo(code).EnglishName; }
        catch (System.Globalization.CultureNotFoundException) { return code; }
    }

    public static PoFile Merge(IReadOnlyList<SourceArea> source, PoFile? existing, string language)
    {
        PoFile result = new PoFile();
        // Header comments from an existing file are kept as they are; the generated lines only go
        // into a new file.
        result.HeaderComments.AddRange(existing?.HeaderComments ??
        [
            "Ættir: the app's texts in " + LanguageName(language) + ".",
            "Made with dotnet run tools/texts.cs -- export " + language +
            "; see docs/features/languages.md."
        ]);
        result["Project-Id-Version"] = "Ættir";
        result["Language"] = language;
        if (existing?["X-Language-Name"] is { } languageName)
            result["X-Language-Name"] = languageName;
        result["MIME-Version"] = "1.0";
        result["Content-Type"] = "text/plain; charset=UTF-8";
        result["Content-Transfer-Encoding"] = "8bit";
        // A non-empty Plural-Forms from the existing file wins over the default for the language,
        // so a translator's own rule survives a merge.
        result["Plural-Forms"] = existing?["Plural-Forms"] is { Length: > 0 } ph
            ? ph
            : PluralRule.HeaderFor(language);
        // Other header fields from the old file are carried over, but ??= only fills gaps, so the
        // fields set above always take precedence.
        foreach ((string Key, string Value) in existing?.Header ?? [])
            result[Key] ??= Value;

        // Parsed after the header merge, so the number of plural forms written matches the
        // Plural-Forms header in the result.
        PluralRule rule = PluralRule.Parse(result["Plural-Forms"]);
        // Entries without a context can never match a key, so they are dropped and not carried
        // over, even as obsolete.
        Dictionary<string, PoEntry> old = (existing?.Entries ?? [])
            .Where(e => e.Context != null)
            .GroupBy(e => e.Context!, StringComparer.Ordinal)
            // Одинаковый ключ несколько раз в старом файле случается:
            // перевод берём от текущей записи, если она есть.
            .ToDictionary(
                g => g.Key, g => g.OrderBy(e => e.IsObsolete).First(),
                StringComparer.Ordinal);

        HashSet<string> used = new(StringComparer.Ordinal);
        foreach (SourceArea area in source)
        foreach (SourceText text in area.Texts)
        {
            string id = area.Name + "." + text.Key;
            used.Add(id);
            TextEntry forms = text.Entry;
            PoEntry entry = new()
            {
                Context = id,
                Id = forms.Forms[0],
                IdPlural = forms.IsPlural ? forms.Forms[1] : null,
            };
            if (text.Note is { } note) entry.Notes.Add(note);
            if (forms.Parameters.Length > 0)
                entry.Notes.Add("Keep " +
                    string.Join(", ", forms.Parameters.Select(p => "{" + p + "}")) +
                    " as they are; they are filled in by the app.");

            // This is the number of msgstr slots. A plural text gets one per plural form of the
            // language, for example 3 for a three-form rule; any other text gets 1.
            int forms0 = forms.IsPlural ? rule.Count : 1;
            if (old.TryGetValue(id, out PoEntry? previous))
            {
                entry.Comments.AddRange(previous.Comments);
                // Take drops surplus old forms if the rule now has fewer; the loop below pads
                // missing ones with "".
                entry.Strings.AddRange(previous.Strings.Take(forms0));
                bool changed = previous.Id != entry.Id || previous.IdPlural != entry.IdPlural;
                // Был перевод — теперь текст другой, он неточный…
                entry.IsFuzzy = previous.IsFuzzy ||
                    (changed && previous.Strings.Any(s => s.Length > 0));
                // …и со старого английского начнут его обновлять, а не
                // писать с нуля: предыдущий msgid сохраняют, пока запись
                // помечена fuzzy, иначе сбрасывают.
                entry.PreviousId = changed && previous.Strings.Any(s => s.Length > 0)
                    ? previous.Id
                    : entry.IsFuzzy
                        ? previous.PreviousId
                        : null;
            }
            while (entry.Strings.Count < forms0) entry.Strings.Add("");
            result.Entries.Add(entry);
        }
        // Записи, которых больше нет в источнике, но у которых есть перевод,
        // остаются устаревшими, чтобы сделанный перевод не пропал.
        foreach (PoEntry leftover in old.Values
            .Where(e => !used.Contains(e.Context!) &&
                e.Strings.Any(s => s.Length > 0)))
        {
            // Retired entries lose fuzzy and previous msgid, since nothing in the source is left
            // to review them against.
            leftover.IsObsolete = true;
            leftover.IsFuzzy = false;
            leftover.PreviousId = null;
            result.Entries.Add(leftover);
        }
        return result;
    }
}
