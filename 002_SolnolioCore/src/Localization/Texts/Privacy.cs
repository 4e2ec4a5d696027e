/*
 * Supplies the English strings of the privacy settings. These cover the living-person rule kept in
 * the open tree, how persons with no birth date and no death are treated, what shows in place of a
 * protected living person's name, and which exports start with protection on. Each member returns
 * _area.Text(n), or _area.Format(n, ...) for the two that take a value, where n is its position in
 * both lists of _area; those lists hold twenty-one items each.
 */
namespace Solnolio.Core.Localization.Texts;

public static class Privacy
{
    public static string RuleHeading => _area.Text(0);

    public static string RuleHelp => _area.Text(1);

    /// <summary>
    /// NoTree's text asks the user to open a tree, which matches the heading's note that the rule
    /// applies to the open tree.
    /// </summary>
    public static string NoTree => _area.Text(2);

    public static string Years => _area.Text(3);

    public static string YearsHelp => _area.Text(4);

    /// <summary>
    /// years is a number such as 110, which gives "110 years" as a choice of the Living for
    /// setting. Under the rule in YearsHelp, a person born in 1900 with no death recorded would
    /// then count as living until 2010.
    /// </summary>
    public static string YearsOption(object years) => _area.Format(5, years);

    /// <summary>
    /// Undecided and its two choices at 8 and 9 concern persons that nothing dated decides for. The
    /// choices are Protect as living and Treat as deceased.
    /// </summary>
    public static string Undecided => _area.Text(6);

    public static string UndecidedHelp => _area.Text(7);

    public static string UndecidedLiving => _area.Text(8);

    public static string UndecidedDeceased => _area.Text(9);

    public static string SharingHeading => _area.Text(10);

    /// <summary>
    /// Names is the setting for what replaces a protected living person's name. Its help says
    /// GEDCOM files keep the names, and its three choices sit at 13 to 15.
    /// </summary>
    public static string Names => _area.Text(11);

    public static string NamesHelp => _area.Text(12);

    public static string NamesHidden => _area.Text(13);

    public static string NamesSurname => _area.Text(14);

    public static string NamesFull => _area.Text(15);

    /// <summary>
    /// surname fills entry 16, so Haugen gives "Living Haugen", the same form NamesSurname shows as
    /// its sample.
    /// </summary>
    public static string LivingSurname(object surname) => _area.Format(16, surname);

    /// <summary>
    /// DefaultsHeading heads three settings, one for each export: GEDCOM, family website and
    /// printed sheets.
    /// </summary>
    public static string DefaultsHeading => _area.Text(17);

    public static string ProtectGedcom => _area.Text(18);

    public static string ProtectWebsite => _area.Text(19);

    public static string ProtectSheets => _area.Text(20);

    /// <summary>
    /// Twenty-one names and twenty-one entries, in the order of the numbers the members pass. A new
    /// text goes at the end of both lists, numbered 21.
    /// </summary>
    internal static readonly TextArea _area = new(
        nameof(Privacy),
        [
            nameof(RuleHeading), nameof(RuleHelp), nameof(NoTree), nameof(Years), nameof(YearsHelp),
            nameof(YearsOption), nameof(Undecided), nameof(UndecidedHelp), nameof(UndecidedLiving),
            nameof(UndecidedDeceased), nameof(SharingHeading), nameof(Names), nameof(NamesHelp), nameof(NamesHidden),
            nameof(NamesSurname),
            nameof(NamesFull), nameof(LivingSurname), nameof(DefaultsHeading), nameof(ProtectGedcom),
            nameof(ProtectWebsite), nameof(ProtectSheets)
        ],
        [
            new("Living-person rule")
            {
                // Notes here name the part of Settings a text belongs to, or the setting a choice
                // belongs to, and what a placeholder holds.
                Note =
                    "Heading in Settings > Privacy and living persons: when a person counts as living. Applies to the open tree."
            },
            new("Kept in the tree, so every device and export follows it."),
            new("Open a tree to change its living-person rule."),
            new("Living for")
            {
                Note =
                    "Setting: how many years after birth a person with no death recorded counts as living."
            },
            new("A person with no death recorded counts as living until this many years after their birth."),
            new("{years} years", "years")
            {
                Note = "A choice of the Living for setting; years is a number such as 110."
            },
            new("No birth date and no death")
            {
                Note = "Setting: how persons nothing dated decides for are treated."
            },
            new("How exports and printed sheets treat persons nothing dated tells about."),
            new("Protect as living")
            {
                Note =
                    "A choice of the No birth date and no death setting."
            },
            new("Treat as deceased")
            {
                Note =
                    "A choice of the No birth date and no death setting."
            },
            new("Websites and printed sheets")
            {
                Note =
                    "Heading in Settings > Privacy and living persons."
            },
            new("Protected living persons are named")
            {
                Note =
                    "Setting: what a family website and a printed sheet show in place of a protected living person's name."
            },
            new("GEDCOM files keep the names."),
            new("“Living person”")
            {
                Note =
                    "A choice of the Protected living persons are named setting: no name."
            },
            new("By surname (“Living Haugen”)")
            {
                Note =
                    "A choice of the Protected living persons are named setting. Haugen is a sample surname."
            },
            new("By full name")
            {
                Note =
                    "A choice of the Protected living persons are named setting: the whole name, nothing else."
            },
            new("Living {surname}", "surname")
            {
                Note =
                    "In place of a protected living person's name, when only the surname is shown; surname is the surname, such as Haugen."
            },
            new("Protect living and private persons at first")
            {
                Note =
                    "Heading in Settings > Privacy and living persons: whether each export starts with protection on."
            },
            new("GEDCOM export")
            {
                Note =
                    "Setting under Protect living and private persons at first."
            },
            new("Family website")
            {
                Note =
                    "Setting under Protect living and private persons at first."
            },
            new("Printed sheets")
            {
                Note =
                    "Setting under Protect living and private persons at first."
            }
        ]);
}
