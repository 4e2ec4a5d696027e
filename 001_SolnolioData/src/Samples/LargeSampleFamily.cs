using System.Globalization;
using System.Text;
using Solnolio.Core.Gedcom;

namespace Solnolio.Data.Samples;

/// <summary>
/// A large made-up family for trying the program on many people: generation after generation of
/// couples and their children, grown from one couple, with names, births, marriages and deaths.
/// </summary>
public static class LargeSampleFamily
{
    private static readonly string[] Men = ["Ole", "Anders", "Nils", "Lars", "Hans", "Johan", "Peder", "Erik", "Knut", "Jon", "Halvor", "Tor"];
    private static readonly string[] Women = ["Marit", "Anne", "Kari", "Ingrid", "Berit", "Sigrid", "Ragnhild", "Guri", "Eli", "Astrid", "Martha", "Ingeborg"];
    private static readonly string[] Surnames = ["Haugen", "Berg", "Dahl", "Lie", "Moen", "Bakke", "Strand", "Vik", "Lund", "Aas", "Nes", "Holm"];
    private static readonly string[] Places = ["Testvik", "Fjellstad", "Nordbø", "Sandnes", "Elvedal", "Brekke"];
    private static readonly string[] Months = ["JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC"];

    /// <summary>
    /// Number is the person's 1-based place in the list; AsPartner and AsChild hold family numbers,
    /// not indexes.
    /// </summary>
    private sealed class Person(int number, bool male, string given, string surname, int born)
    {
        public int Number { get; } = number;
        public bool Male { get; } = male;
        public string Given { get; } = given;
        public string Surname { get; } = surname;
        public int Born { get; } = born;
        public List<int> AsPartner { get; } = [];
        public int? AsChild { get; set; }
    }

    private sealed record Family(int Number, Person Husband, Person Wife, int Married, List<Person> Children);

    /// <summary>
    /// A family of <paramref name="persons"/> people, the same on every call: each person in turn,
    /// oldest generations first, is likely to marry someone from outside and have children.
    /// </summary>
    public static GedcomDocument Document(int persons)
    {
        // Every draw comes from this one seeded generator, including those made while writing
        // events, so moving any call changes the whole output.
        var random = new Random(1842);
        var people = new List<Person>();
        var families = new List<Family>();
        Person New(bool male, string surname, int born)
        {
            // The number is taken before the add, so it equals the person's place in the list.
            var person = new Person(people.Count + 1, male, Pick(male ? Men : Women), surname, born);
            people.Add(person);
            return person;
        }
        string Pick(string[] from) => from[random.Next(from.Length)];

        // A queue makes growth breadth-first: children wait behind everyone already queued.
        var waiting = new Queue<Person>();
        waiting.Enqueue(New(true, Pick(Surnames), 1550));
        // The founder is made first, so a count of 0 or 1 still gives one person; the loop can
        // also end short of the count if everyone queued is skipped.
        while (people.Count < persons && waiting.Count > 0)
        {
            var person = waiting.Dequeue();
            // No one born in the last hundred years has a family of their own here.
            if (person.Born > 1925 || person.Number > 1 && random.Next(10) < 2) continue;
            // The partner is born up to 6 years either side and is never queued, so partners only
            // appear in this one family.
            var partner = New(!person.Male, Pick(Surnames), person.Born + random.Next(-6, 7));
            var (husband, wife) = person.Male ? (person, partner) : (partner, person);
            // The marriage falls 20 to 29 years after the later birth: births 1550 and 1553 give
            // 1573 to 1582.
            var family = new Family(families.Count + 1, husband, wife, Math.Max(husband.Born, wife.Born) + 20 + random.Next(10), []);
            families.Add(family);
            husband.AsPartner.Add(family.Number);
            wife.AsPartner.Add(family.Number);
            // Each couple has 1 to 7 children, cut short once the count is reached.
            for (var count = random.Next(1, 8); count > 0 && people.Count < persons; count--)
            {
                // A child takes the father's surname and is born 1 to 20 years after the marriage.
                var child = New(random.Next(2) == 0, husband.Surname, family.Married + 1 + random.Next(20));
                child.AsChild = family.Number;
                family.Children.Add(child);
                waiting.Enqueue(child);
            }
        }

        var text = new StringBuilder();
        void Line(string line) => text.Append(line).Append('\n');
        Line("0 HEAD");
        Line("1 GEDC");
        Line("2 VERS 7.0");
        Line("1 SOUR SOLNOLIO");
        Line("2 NAME Ættir large sample family");
        foreach (var person in people)
        {
            Line($"0 @I{Number(person.Number)}@ INDI");
            Line($"1 NAME {person.Given} /{person.Surname}/");
            Line(person.Male ? "1 SEX M" : "1 SEX F");
            Event("BIRT", person.Born);
            // Those born before 1920 have died, at an age between 40 and 94.
            if (person.Born < 1920) Event("DEAT", person.Born + 40 + (person.Number * 7919 % 55));
            foreach (var family in person.AsPartner) Line($"1 FAMS @F{Number(family)}@");
            if (person.AsChild is { } parents) Line($"1 FAMC @F{Number(parents)}@");
        }
        foreach (var family in families)
        {
            Line($"0 @F{Number(family.Number)}@ FAM");
            Line($"1 HUSB @I{Number(family.Husband.Number)}@");
            Line($"1 WIFE @I{Number(family.Wife.Number)}@");
            foreach (var child in family.Children) Line($"1 CHIL @I{Number(child.Number)}@");
            Event("MARR", family.Married);
        }
        Line("0 TRLR");
        // The header has no CHAR line, so the bytes are read as UTF-8, which the Æ in the source
        // name needs.
        return GedcomReader.Read(Encoding.UTF8.GetBytes(text.ToString()));

        void Event(string tag, int year)
        {
            Line("1 " + tag);
            // Days stop at 28, so the date is valid in every month; each event takes three draws.
            Line($"2 DATE {1 + random.Next(28)} {Months[random.Next(12)]} {Number(year)}");
            Line($"2 PLAC {Pick(Places)}, Vestland, Norway");
        }
        static string Number(int value) => value.ToString(CultureInfo.InvariantCulture);
    }
}
