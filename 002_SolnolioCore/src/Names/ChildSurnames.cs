namespace Solnolio.Core.Names;

/// <summary>
/// Works out surname suggestions for the child of a family unit.
///
/// The unit has a father, a mother, both parents, or only siblings, and this offers the
/// surnames the child might take: a patronymic (Sigurðarson, Sigurðardóttir, Hansdatter),
/// an inherited surname, the parents' two surnames in the Spanish and Portuguese manner,
/// or a surname a sibling already carries.
///
/// What is offered follows the child's country and, where its customs changed, the year
/// (<see cref="NamingCustoms"/>); how a surname takes its sex's form is
/// <see cref="GenderedSurnames"/>'s. What the family's own siblings show about how its
/// surnames are made comes before the country's plain rule.
/// </summary>
public static partial class ChildSurnames
{
    /// <summary>
    /// The surnames a child of this family might take.
    ///
    /// The first is the one most likely to be chosen; <see cref="SurnameAdvice.Sure"/> says
    /// whether it follows from a rule the country or the family is known to keep.
    ///
    /// <paramref name="spellings"/> are the recorded spellings of patronymics, used in place of
    /// a formed one where one is found.
    ///
    /// A family with neither parent is worked out from the siblings alone.
    /// </summary>
    public static SurnameAdvice Suggest(
        SurnameFamily family,
        string sex,
        string country,
        int? year,
        PatronymicSpellings spellings = null
    )
    {
        var naming = NamingCustoms.For(country);
        // With no parent there is nothing to form a patronymic or inherited surname from, so only
        // what the siblings carry can be used.
        if (family.Father is null && family.Mother is null)
            return FromSiblings(family.Siblings, sex, naming, year);
        var customs = NamingCustoms.At(naming, year).ToList();

        // What the family itself shows comes ahead of the country's plain rule.
        var known = naming.IsKnown && customs.Count == 1;
        var style = naming.Patronymic;
        string spelling = null;
        if (family.Father is not null)
        {
            var evidence = FamilyEvidence(family, sex, naming, year, spellings);
            if (evidence is { } found)
            {
                // Removing and then inserting moves the evidenced custom to the front. It also
                // adds that custom when the country's rule for this year did not list it, so the
                // family's practice can bring in a custom the country lacks.
                customs.Remove(found.Custom);
                customs.Insert(0, found.Custom);
                known = true;
                // Evidence for an inherited or Spanish surname carries no style, so the country's
                // patronymic style is kept for any patronymic suggestions that still follow.
                style = found.Style == PatronymicStyle.None ? style : found.Style;
                spelling = found.Spelling;
            }
        }

        var candidates = new List<(SurnameSuggestion Suggestion, bool Unsure)>();
        foreach (var custom in customs)
            candidates.AddRange(custom switch
            {
                NamingCustom.Patronymic => PatronymicSuggestions(family, sex, style, year, spelling, spellings),
                NamingCustom.Inherited => Inherited(family, sex, naming.Gendered),
                NamingCustom.Spanish => Spanish(family),
                _ => Portuguese(family),
            });

        // Where the country names by patronymic, the father's surname is offered after it
        // too, unless in Iceland the father's surname is itself a patronymic.
        if (customs.Contains(NamingCustom.Patronymic) &&
            !customs.Contains(NamingCustom.Inherited) &&
            (style != PatronymicStyle.Icelandic || IsFamilyName(family.Father?.Name?.Surname, style)))
            candidates.AddRange(Inherited(family, sex, naming.Gendered)
                .Select(s => (s.Suggestion, false)));

        // A surname some sibling carries that none of the above reached. A sibling of a
        // different sex may carry a different form, so only those of the child's own sex
        // are taken; a child of unspecified sex is offered them all.
        foreach (var sibling in family.Siblings.Where(s => s.Sex == sex || !IsMaleOrFemale(sex)))
        {
            var surname = Clean(sibling.Name?.Surname);
            if (surname is not null)
                candidates.Add((new SurnameSuggestion(surname, SurnameSource.Sibling,
                    Clean(sibling.Name?.SurnamePrefix)), false));
        }

        // Repeats are dropped case-insensitively and the first occurrence wins. The order of
        // customs, with any family evidence moved to the front, therefore decides both the ranking
        // and which source a shared surname is credited to.
        var all = candidates.DistinctBy(s => s.Suggestion.Surname, StringComparer.OrdinalIgnoreCase).ToList();
        // The advice is sure only where the customs are known, a father is present and the first
        // surviving candidate was flagged by its producer as the likely one. Because DistinctBy
        // keeps the first of any repeats, that flag comes from whichever custom ran first.
        var sure = known && family.Father is not null && all.Count > 0 && all[0].Unsure;

        var add = new List<SurnameSuggestion>();
        add.AddRange(all.Select(s => s.Suggestion));
        return new SurnameAdvice(add, sure);
    }

    private readonly record struct Evidence(NamingCustom Custom, PatronymicStyle Style, string Spelling);

    /// <summary>
    /// What the family itself shows about how its surnames are made.
    ///
    /// A sibling's surname is read, nearest in birth year first, as a patronymic of the
    /// father's given name, as the father's surname or one of its feminine forms, or as the
    /// Spanish pairing of the parents' surnames. Failing those, a father whose surname reads
    /// as a patronymic but which he shares with his own father, and which is not formed from
    /// his father's given name, carries it as a family name.
    /// </summary>
    private static Evidence? FamilyEvidence(SurnameFamily family, string sex,
        NamingCountry naming, int? year, PatronymicSpellings spellings)
    {
        var father = family.Father;
        var fathersGiven = Patronymics.FirstGiven(father.Name?.Given);
        var fathersSurname = Clean(father.Name?.Surname);
        // The country's own style is tried first and the other styles after it. A family that uses
        // a different country's form is still recognised, but a match in the home style wins.
        var styles = naming.Patronymic is not PatronymicStyle.None and var s
            ? new[] { s }.Concat(Patronymics.Styles.Where(s => s != naming.Patronymic)).ToArray()
            : (IReadOnlyList<PatronymicStyle>)Patronymics.Styles;
        foreach (var sibling in family.Siblings.Where(s => Clean(s.Name?.Surname) is not null).OrderBy(s =>
            s.BirthYear is { } born && year is { } when ? Math.Abs(born - when) : int.MaxValue))
        {
            var surname = Clean(sibling.Name.Surname);
            if (fathersGiven is not null)
                foreach (var word in Words(surname))
                    foreach (var style in styles)
                        if (Patronymics.IsOf(word, fathersGiven, style, spellings))
                            return new Evidence(NamingCustom.Patronymic, style, sibling.Sex == sex ? word : null);
            if (fathersSurname is not null)
            {
                if (Same(surname, fathersSurname) ||
                    GenderedSurnames.Feminine(fathersSurname, naming.Gendered).Any(f => Same(surname, f)))
                    return new Evidence(NamingCustom.Inherited, PatronymicStyle.None, null);
            }
            // A sibling carrying the father's and the mother's first surnames together
            // shows the Spanish rule.
            var twofold = Spanish(family).FirstOrDefault().Suggestion;
            if (twofold is not null && Same(surname, twofold.Surname))
                return new Evidence(NamingCustom.Spanish, PatronymicStyle.None, null);
        }
        // This is reached only when no sibling settled the question. A patronymic-looking surname
        // that the father shares with his own father, but that is not formed from his father's
        // given name, has been passed down as a family name. Where the grandfather's given name is
        // unknown, the shared surname alone is taken as enough.
        var fathersParts = father.FatherName;
        if (fathersSurname is not null)
        {
            var fathersParent = Clean(fathersParts?.Surname);
            if (fathersParent is not null)
            {
                var fathersPart = Patronymics.FirstGiven(fathersParts.Given);
                foreach (var word in Words(fathersSurname))
                    foreach (var style in styles)
                        if (Patronymics.Read(word, style) is not null &&
                            Words(fathersParent).Any(w => Same(w, word)) &&
                            (fathersPart is null || !Patronymics.IsOf(word, fathersPart, style, spellings)))
                            return new Evidence(NamingCustom.Inherited, PatronymicStyle.None, null);
            }
        }
        return null;
    }

    /// <summary>
    /// The patronymic or matronymic suggestions for the child's sex, every form given.
    /// </summary>
    /// <remarks>
    /// A boy is given the son's form and a girl the daughter's; in Denmark a girl is offered
    /// the son's form after her own. A child of no specified sex is offered both, and in
    /// Iceland from 2019, or where the year is not known, the neutral form as well - first
    /// where the child is said to be neither.
    /// A recorded spelling of the right form is offered in place of a formed one.
    /// In Iceland the same forms of the mother's name follow as matronymics.
    /// </remarks>
    private static IEnumerable<(SurnameSuggestion Suggestion, bool Unsure)> PatronymicSuggestions(
        SurnameFamily family, string sex, PatronymicStyle style, int? year, string spelling,
        PatronymicSpellings spellings)
    {
        if (style is PatronymicStyle.None)
            yield break;

        // The neutral form is offered from 2019, and also where the year is unknown so that it is
        // not left out.
        var neutralForCare = style == PatronymicStyle.Icelandic && (year is null || year >= 2019);
        var forms = sex switch
        {
            "M" => new[] { (PatronymicForm.Son, true) },
            "F" when style == PatronymicStyle.Danish => new[] { (PatronymicForm.Daughter, true), (PatronymicForm.Son, false) },
            "F" => new[] { (PatronymicForm.Daughter, true) },
            "X" when neutralForCare => new[] { (PatronymicForm.Neutral, year is not null), (PatronymicForm.Son, false), (PatronymicForm.Daughter, false) },
            _ when neutralForCare => new[] { (PatronymicForm.Son, false), (PatronymicForm.Daughter, false), (PatronymicForm.Neutral, false) },
            _ => new[] { (PatronymicForm.Son, false), (PatronymicForm.Daughter, false) },
        };

        var father = Patronymics.FirstGiven(family.Father?.Name?.Given);
        // Without the father's given name, or a stem for it in this style, no patronymic is
        // offered, though Icelandic matronymics may still follow.
        if (father is not null && Patronymics.Stem(father, style) is { } stem)
            foreach (var (form, unsure) in forms)
            {
                var written = spelling is not null &&
                              Patronymics.Read(spelling, style) is (_, var read) && read == form;
                // Precedence runs as follows: first the sibling's spelling, but only if it reads
                // back as this same form; then a recorded spelling for the father's name; then the
                // formed patronymic.
                var formed = (written ? spelling : null) ?? spellings?.Find(father, style, form) ??
                             Patronymics.Form(stem, style, form);
                yield return (new SurnameSuggestion(formed, SurnameSource.Patronymic), unsure);
            }

        if (style == PatronymicStyle.Icelandic &&
            Patronymics.FirstGiven(family.Mother?.Name?.Given) is { } mother)
        {
            var motherStem = Patronymics.MotherStem(mother);
            // Matronymics reuse the same forms as the patronymics but are never flagged likely.
            foreach (var (form, _) in forms)
                yield return (new SurnameSuggestion(Patronymics.Form(motherStem, style, form),
                    SurnameSource.Matronymic), false);
        }
    }

    private static IEnumerable<(SurnameSuggestion Suggestion, bool Unsure)> Inherited(SurnameFamily family, string sex, GenderedStyle gendered)
    {
        var father = Clean(family.Father?.Name?.Surname);
        if (father is not null)
        {
            var prefix = Clean(family.Father.Name.SurnamePrefix);
            var feminine = GenderedSurnames.Feminine(father, gendered);
            if (sex == "F")
            {
                // A girl's feminine form is likely only when the surname has exactly one. With
                // several, none is preferred.
                for (var i = 0; i < feminine.Count; i++)
                    yield return (new SurnameSuggestion(feminine[i], SurnameSource.Father, prefix), feminine.Count == 1);
            }
            else
            {
                // Where the only feminine form is the father's surname itself, that one
                // surname is offered, and offered as the likely one.
                var same = feminine is { Count: 1 } only && Same(only[0], father);
                yield return (new SurnameSuggestion(father, SurnameSource.Father, prefix), sex == "M" || same);
                if (!same && sex is not "M")
                    foreach (var o in feminine)
                        yield return (new SurnameSuggestion(o, SurnameSource.Father, prefix), false);
            }
        }
        else if (Clean(family.Mother?.Name?.Surname) is { } mother)
        {
            // With no father's surname, the mother's is offered, but never as the likely one.
            yield return (new SurnameSuggestion(mother, SurnameSource.Mother, Clean(family.Mother.Name.SurnamePrefix)), false);
        }
    }

    private static IEnumerable<(SurnameSuggestion Suggestion, bool Unsure)> Spanish(SurnameFamily family)
    {
        var father = FirstSurname(family.Father?.Name?.Surname);
        var mother = FirstSurname(family.Mother?.Name?.Surname);
        if (father is not null && mother is not null)
        {
            // Father-first is the likely order; mother-first is offered after it. With only the
            // father's surname, that alone is offered, and no Spanish suggestion is made for the
            // mother alone.
            yield return (new SurnameSuggestion($"{father} {mother}", SurnameSource.Parents), true);
            yield return (new SurnameSuggestion($"{mother} {father}", SurnameSource.Parents), false);
        }
        else if (father is not null)
        {
            yield return (new SurnameSuggestion(father, SurnameSource.Father), false);
        }
    }

    private static IEnumerable<(SurnameSuggestion Suggestion, bool Unsure)> Portuguese(SurnameFamily family)
    {
        // The last word of each parent's surname is taken and joined mother first, father second.
        // For example, fathers "Silva Costa" and mothers "Pereira Lopes" give "Lopes Costa".
        var father = Words(Clean(family.Father?.Name?.Surname)).LastOrDefault();
        var mother = Words(Clean(family.Mother?.Name?.Surname)).LastOrDefault();
        if (father is not null && mother is not null)
            yield return (new SurnameSuggestion($"{mother} {father}", SurnameSource.Parents), false);
    }

    private static SurnameAdvice FromSiblings(IReadOnlyList<SurnameSibling> siblings, string sex, NamingCountry naming, int? year)
    {
        var lived = siblings.Where(s => Clean(s.Name?.Surname) is not null).ToList();
        if (lived.Count == 0)
            return SurnameAdvice.None;

        if (!IsMaleOrFemale(sex))
        {
            var add = new List<SurnameSuggestion>();
            add.AddRange(lived.Select(Suggestion).DistinctBy(s => s.Surname, StringComparer.OrdinalIgnoreCase));
            return new SurnameAdvice(add, false);
        }

        var same = lived.Where(s => s.Sex == sex).Select(Suggestion)
            .DistinctBy(s => s.Surname, StringComparer.OrdinalIgnoreCase).ToList();
        // Same-sex siblings are copied directly. The result is sure only when they all carry one
        // surname, compared without regard to case.
        if (same.Count > 0)
            return new SurnameAdvice(same, same.Count == 1);

        var customs = NamingCustoms.At(naming, year);
        var known = naming.IsKnown && customs.Count == 1;
        var candidates = new List<SurnameSuggestion>();
        foreach (var sibling in lived.Where(s => IsMaleOrFemale(s.Sex)))
        {
            var surname = Clean(sibling.Name.Surname);
            var prefix = Clean(sibling.Name.SurnamePrefix);
            foreach (var custom in customs)
            {
                string other;
                if (custom == NamingCustom.Patronymic)
                {
                    // An unknown country tries every style, since nothing says which one the
                    // siblings' surnames follow.
                    other = OtherPatronymic(surname, sex, naming.IsKnown ? [naming.Patronymic] : Patronymics.Styles);
                }
                else if (naming.Gendered == GenderedStyle.None)
                {
                    other = surname;
                }
                else
                {
                    // A feminine form is taken only when exactly one exists. Otherwise the result
                    // is null and the advice is marked unsure.
                    other = sex == "F" ? GenderedSurnames.Feminine(surname, naming.Gendered) is { Count: 1 } f ? f[0] : null : GenderedSurnames.Masculine(surname, naming.Gendered);
                }

                // A sibling's surname that cannot be turned into the child's sex's form makes the
                // whole result unsure, but the other siblings and customs are still tried.
                if (other is null) { known = false; continue; }

                // A patronymic is formed afresh, so the sibling's prefix does not carry over to
                // it.
                candidates.Add(new SurnameSuggestion(other, SurnameSource.Sibling, custom == NamingCustom.Patronymic ? null : prefix));
            }
        }

        var add2 = candidates.DistinctBy(s => s.Surname, StringComparer.OrdinalIgnoreCase).ToList();
        // When no sibling surname could be turned into the child's form, every sibling surname is
        // offered as it stands, unsure.
        if (add2.Count <= 0)
        {
            var all = new List<SurnameSuggestion>();
            all.AddRange(lived.Select(s => new SurnameSuggestion(Clean(s.Name.Surname), SurnameSource.Sibling, Clean(s.Name.SurnamePrefix))).DistinctBy(s => s.Surname, StringComparer.OrdinalIgnoreCase));
            return new SurnameAdvice(all, false);
        }

        return new SurnameAdvice(add2, known && add2.Count == 1);

        SurnameSuggestion Suggestion(SurnameSibling sibling) =>
            new SurnameSuggestion(Clean(sibling.Name.Surname), SurnameSource.Sibling, Clean(sibling.Name.SurnamePrefix));
    }

    /// <summary>A patronymic of another sex, found by reading the surname back.</summary>
    private static string OtherPatronymic(string surname, string sex, IReadOnlyList<PatronymicStyle> styles)
    {
        var words = Words(surname).ToList();
        foreach (var style in styles.Where(s => s is not PatronymicStyle.None))
            for (var i = 0; i < words.Count; i++)
                if (Patronymics.Read(words[i], style) is (var value, not PatronymicForm.Neutral))
                {
                    words[i] = Patronymics.Form(value, style, sex == "F" ? PatronymicForm.Daughter : PatronymicForm.Son);
                    return string.Join(' ', words);
                }
        return null;
    }

    private static bool IsFamilyName(string surname, PatronymicStyle style)
    {
        var cleaned = Clean(surname);
        return cleaned is not null && !Words(cleaned).Any(w => Patronymics.Read(w, style) is not null);
    }

    private static bool IsMaleOrFemale(string sex)
    {
        return sex is "M" or "F";
    }

    /// <summary>
    /// A null separator array splits on any whitespace. A null text gives no words, so callers need
    /// not check for null first.
    /// </summary>
    private static IEnumerable<string> Words(string text) => text?.Split((char[])null, StringSplitOptions.RemoveEmptyEntries) ?? [];
    private static bool Same(string a, string b) => string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    private static readonly HashSet<string> Particles = new(StringComparer.OrdinalIgnoreCase)
    {
        "de", "del", "da", "das", "do", "dos", "e", "la", "las", "los", "y", "i",
    };

    /// <summary>
    /// The first of a double surname, with the particles before it: "de la Cruz Pérez" gives
    /// "de la Cruz". Null when there is no surname.
    /// </summary>
    private static string FirstSurname(string text)
    {
        var words = Words(Clean(text)).ToList();
        var particles = words.TakeWhile(Particles.Contains).Count();
        return words.Count == 0 ? null : string.Join(' ', words.Take(particles + 1));
    }

    /// <summary>
    /// The person's birth year, as far as one can be worked out from their family.
    /// </summary>
    /// <remarks>
    /// Taken from the siblings first: the middle one of their known birth years. With none,
    /// each parent's birth year plus roughly when they would have been having children -
    /// thirty-two years for a father, twenty-eight for a mother - is taken, and the
    /// estimates averaged.
    ///
    /// Used to pick out what a country's naming customs were at the time, where they
    /// changed, without asking the person for a year.
    /// </remarks>
    public static int? EstimateYear(SurnameFamily family)
    {
        var known = family.Siblings.Select(s => s.BirthYear).OfType<int>().Order().ToList();
        // The middle of the sorted years is taken; with an even count it is the upper one. For
        // example, 1900, 1904, 1910 and 1920 give 1910.
        if (known.Count > 0)
            return known[known.Count / 2];
        int?[] estimates =
        [
            family.Father?.BirthYear is { } father ? father + 32 : null,
            family.Mother?.BirthYear is { } mother ? mother + 28 : null,
        ];
        var years = estimates.OfType<int>().ToList();
        // The average is truncated toward zero. A father born in 1900 gives 1932 and a mother born
        // in 1905 gives 1933; the average of 1932.5 becomes 1932.
        return years.Count > 0 ? (int)years.Average() : null;
    }

    private static string Clean(string text)
    {
        // Blank and whitespace-only text count as missing, so every check above treats it as null.
        return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
    }
}
