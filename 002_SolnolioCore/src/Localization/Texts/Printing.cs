/*
 * Supplies the English strings for printing person and family sheets: the print button and dialog,
 * the paper-size choice, the protect-living option and its warning, errors while writing or
 * opening the PDF, and the headings, labels and footers on the printed pages. Members with no
 * input return _area.Text(n). Members with inputs return _area.Format(n, ...), with the values in
 * the order of that entry's placeholder names. Each n is the member's position in both the name
 * list and the entry list of _area, so the two lists hold forty items each and must stay in step.
 */
namespace Solnolio.Core.Localization.Texts;

public static class Printing
{
    /// <summary>
    /// Print is an expression-bodied property, so every read runs _area.Text(0) again. Entry 0's
    /// note gives this text two places: the sheet button and the dialog's confirming button.
    /// </summary>
    public static string Print => _area.Text(0);

    public static string PrintPersonTip => _area.Text(1);

    public static string PrintFamilyTip => _area.Text(2);

    /// <summary>
    /// name fills {name} in entry 3, the title of the dialog for one person.
    /// </summary>
    public static string PrintPersonTitle(object name) => _area.Format(3, name);

    /// <summary>
    /// family is the family's title, which the note's example shows as two surnames joined by a
    /// dash.
    /// </summary>
    public static string PrintFamilyTitle(object family) => _area.Format(4, family);

    public static string DialogHelp => _area.Text(5);

    public static string Paper => _area.Text(6);

    public static string PaperHelp => _area.Text(7);

    /// <summary>
    /// paper fills entry 8 with the name of the region's own size. For A4 this gives "As the
    /// region: A4".
    /// </summary>
    public static string PaperRegion(object paper) => _area.Format(8, paper);

    /// <summary>
    /// The four fixed sizes at 9 to 12 carry their measures in the text itself, and their notes ask
    /// that the measures stay as they are.
    /// </summary>
    public static string PaperA4 => _area.Text(9);

    public static string PaperLetter => _area.Text(10);

    public static string PaperA5 => _area.Text(11);

    public static string PaperLegal => _area.Text(12);

    /// <summary>
    /// Entries 13 to 15 cover protection: the option itself, help on how private and living persons
    /// print, and the warning that the sheet tells about living or private persons.
    /// </summary>
    public static string ProtectLiving => _area.Text(13);

    public static string ProtectHelp => _area.Text(14);

    public static string LivingWarning => _area.Text(15);

    /// <summary>
    /// Per entry 16's note, reason carries the system's message. OpenFailed takes the path where
    /// the PDF was saved instead.
    /// </summary>
    public static string WriteFailed(object reason) => _area.Format(16, reason);

    public static string OpenFailed(object path) => _area.Format(17, path);

    public static string Category => _area.Text(18);

    /// <summary>
    /// Footer and PageOf both go at the foot of every printed page. With page 2 and pages 5, PageOf
    /// gives "Page 2 of 5".
    /// </summary>
    public static string Footer(object date) => _area.Format(19, date);

    public static string PageOf(object page, object pages) => _area.Format(20, page, pages);

    /// <summary>
    /// name and life give "name (life)". With life as 1820 – 1890, the example in entry 21's note,
    /// the life span sits in brackets after the name.
    /// </summary>
    public static string NameWithLife(object name, object life) => _area.Format(21, name, life);

    /// <summary>
    /// LivingPerson, PrivatePerson and Unknown stand where a name is not printed: for a protected
    /// living person, a protected private person, and a partner who is not recorded.
    /// </summary>
    public static string LivingPerson => _area.Text(22);

    public static string PrivatePerson => _area.Text(23);

    public static string Unknown => _area.Text(24);

    /// <summary>
    /// Entries 25 to 36 are headings and labels on the printed pages. Children serves both as a
    /// family's heading and as the label before a couple's children.
    /// </summary>
    public static string Names => _area.Text(25);

    public static string Events => _area.Text(26);

    public static string Parents => _area.Text(27);

    public static string PartnersAndChildren => _area.Text(28);

    public static string Notes => _area.Text(29);

    public static string Children => _area.Text(30);

    public static string Marriage => _area.Text(31);

    public static string Partnership => _area.Text(32);

    public static string Father => _area.Text(33);

    public static string Mother => _area.Text(34);

    /// <summary>
    /// Parent covers a parent of unknown or other sex, alongside Father and Mother.
    /// </summary>
    public static string Parent => _area.Text(35);

    public static string Name => _area.Text(36);

    /// <summary>
    /// Each of the three Partner members takes a partner's name after a couple's event: "to" after
    /// a marriage or engagement, "from" after a divorce or annulment, and "with" after the rest,
    /// such as a residence.
    /// </summary>
    public static string PartnerTo(object name) => _area.Format(37, name);

    public static string PartnerFrom(object name) => _area.Format(38, name);

    public static string PartnerWith(object name) => _area.Format(39, name);

    /// <summary>
    /// The first argument is the area's name, nameof(Printing). Next come the forty names, each
    /// written with nameof so it cannot drift from the member's spelling. Last come the forty
    /// entries, in the same order as the names.
    /// </summary>
    internal static readonly TextArea _area = new(
        nameof(Printing),
        [
            nameof(Print), nameof(PrintPersonTip), nameof(PrintFamilyTip), nameof(PrintPersonTitle),
            nameof(PrintFamilyTitle), nameof(DialogHelp), nameof(Paper), nameof(PaperHelp),
            nameof(PaperRegion), nameof(PaperA4), nameof(PaperLetter), nameof(PaperA5), nameof(PaperLegal),
            nameof(ProtectLiving), nameof(ProtectHelp), nameof(LivingWarning), nameof(WriteFailed), nameof(OpenFailed),
            nameof(Category), nameof(Footer), nameof(PageOf), nameof(NameWithLife), nameof(LivingPerson),
            nameof(PrivatePerson), nameof(Unknown), nameof(Names), nameof(Events), nameof(Parents),
            nameof(PartnersAndChildren), nameof(Notes), nameof(Children), nameof(Marriage), nameof(Partnership),
            nameof(Father), nameof(Mother), nameof(Parent), nameof(Name), nameof(PartnerTo), nameof(PartnerFrom),
            nameof(PartnerWith)
        ],
        [
            new("Print")
            {
                // Note tells what a text is or where it shows. Entries without a note are plain
                // new(text) or new(text, names).
                Note = "Button that prints a sheet; also the print dialog's confirming button."
            },
            new("Print the person's details as a sheet"),
            new("Print the family as a family group sheet"),
            new("Print {name}", "name")
            {
                Note =
                    "Title of the print dialog for a person; name is the person's name."
            },
            new("Print the family {family}", "family")
            {
                Note =
                    "Title of the print dialog for a family; family is its title (Haugen – Strand)."
            },
            new("The sheet opens as a PDF, to print or to keep."),
            new("Paper size")
            {
                Note = "Label of the choice of paper (A4, Letter ...)."
            },
            new("Person and family sheets are laid out on this paper."),
            new("As the region: {paper}", "paper")
            {
                Note =
                    "The paper size the computer's region uses; paper is its name (A4)."
            },
            new("A4 (210 × 297 mm)")
            {
                Note = "A paper size; keep the measures."
            },
            new("Letter (8.5 × 11 in)")
            {
                Note = "The US paper size; keep the measures."
            },
            new("A5 (148 × 210 mm)")
            {
                Note = "A paper size; keep the measures."
            },
            new("Legal (8.5 × 14 in)")
            {
                Note = "The US legal paper size; keep the measures."
            },
            new("Protect living and private persons"),
            new(
                "Persons marked private are printed as “Private person”, and living persons as Settings > Privacy names them, with nothing else about them."),
            new("The sheet tells about living or private persons. Protect them if it is to be shared."),
            new("The sheet could not be written: {reason}", "reason")
            {
                Note = "reason is the system's message."
            },
            new("No app opened the sheet. It is saved as {path}.", "path")
            {
                Note = "path is where the PDF file is."
            },
            new("Printing")
            {
                Note = "A category of Settings: paper size for printed sheets."
            },
            new("Printed from Ættir on {date}", "date")
            {
                Note =
                    "At the foot of every printed page; date is today's date."
            },
            new("Page {page} of {pages}", "page", "pages")
            {
                Note = "At the foot of every printed page."
            },
            new("{name} ({life})", "name", "life")
            {
                Note =
                    "A person on a printed sheet: their name and life span (1820 – 1890)."
            },
            new("Living person")
            {
                Note = "In place of a protected living person's name."
            },
            new("Private person")
            {
                Note =
                    "In place of the name of a person marked private, when protected."
            },
            new("Unknown")
            {
                Note =
                    "In place of the name of a partner who is not recorded."
            },
            new("Names")
            {
                Note = "Heading of a printed person's names."
            },
            new("Events")
            {
                Note = "Heading of a printed person's events."
            },
            new("Parents")
            {
                Note = "Heading of a printed person's parents."
            },
            new("Partners and children")
            {
                Note =
                    "Heading of a printed person's partners, each with their children together."
            },
            new("Notes")
            {
                Note = "Heading of printed notes."
            },
            new("Children")
            {
                Note =
                    "Heading of a family's children; also the label before a couple's children."
            },
            new("Marriage")
            {
                Note =
                    "Heading of a married couple's events on a family sheet."
            },
            new("Partnership")
            {
                Note =
                    "Heading of the events of a couple that did not marry, on a family sheet."
            },
            new("Father"),
            new("Mother"),
            new("Parent")
            {
                Note = "A parent of unknown or other sex."
            },
            new("Name")
            {
                Note =
                    "Label of a partner's name on a family sheet."
            },
            new("to {name}", "name")
            {
                Note =
                    "After a marriage or engagement: who to (Marriage, to Kari Vik)."
            },
            new("from {name}", "name")
            {
                Note =
                    "After a divorce or annulment: from whom."
            },
            new("with {name}", "name")
            {
                Note =
                    "After a couple's other events (a residence): with whom."
            }
        ]);
}
