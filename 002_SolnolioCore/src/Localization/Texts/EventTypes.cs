namespace Solnolio.Core.Localization.Texts;

// The names shown for event types built into GEDCOM.
public static class EventTypes
{
    /// <summary>Built-in event type, GEDCOM BIRT.</summary>
    public static string Birth => _area.Text(0);

    /// <summary>Built-in event type, GEDCOM ADOP.</summary>
    public static string Adoption => _area.Text(1);

    /// <summary>Built-in event type, GEDCOM CHR.</summary>
    public static string Christening => _area.Text(2);

    /// <summary>Built-in event type, GEDCOM BAPM.</summary>
    public static string Baptism => _area.Text(3);

    /// <summary>Built-in event type, GEDCOM CHRA.</summary>
    public static string AdultChristening => _area.Text(4);

    /// <summary>Built-in event type, GEDCOM BLES.</summary>
    public static string Blessing => _area.Text(5);

    /// <summary>Built-in event type, GEDCOM CONF.</summary>
    public static string Confirmation => _area.Text(6);

    /// <summary>Built-in event type, GEDCOM BARM.</summary>
    public static string BarMitzvah => _area.Text(7);

    /// <summary>Built-in event type, GEDCOM BASM.</summary>
    public static string BasMitzvah => _area.Text(8);

    /// <summary>Built-in event type, GEDCOM FCOM.</summary>
    public static string FirstCommunion => _area.Text(9);

    /// <summary>Built-in event type, GEDCOM GRAD.</summary>
    public static string Graduation => _area.Text(10);

    /// <summary>Built-in event type, GEDCOM ORDN.</summary>
    public static string Ordination => _area.Text(11);

    /// <summary>Built-in event type, GEDCOM RETI.</summary>
    public static string Retirement => _area.Text(12);

    /// <summary>Built-in event type, GEDCOM IMMI.</summary>
    public static string Immigration => _area.Text(13);

    /// <summary>Built-in event type, GEDCOM EMIG.</summary>
    public static string Emigration => _area.Text(14);

    /// <summary>Built-in event type, GEDCOM NATU.</summary>
    public static string Naturalization => _area.Text(15);

    /// <summary>Built-in event type, GEDCOM CENS.</summary>
    public static string Census => _area.Text(16);

    /// <summary>Built-in event type, GEDCOM DEAT.</summary>
    public static string Death => _area.Text(17);

    /// <summary>Built-in event type, GEDCOM BURI.</summary>
    public static string Burial => _area.Text(18);

    /// <summary>Built-in event type, GEDCOM CREM.</summary>
    public static string Cremation => _area.Text(19);

    /// <summary>Built-in event type, GEDCOM WILL.</summary>
    public static string Will => _area.Text(20);

    /// <summary>Built-in event type, GEDCOM PROB.</summary>
    public static string Probate => _area.Text(21);

    /// <summary>Built-in event type, GEDCOM EVEN.</summary>
    public static string Event => _area.Text(22);

    /// <summary>Built-in event type, GEDCOM ENGA.</summary>
    public static string Engagement => _area.Text(23);

    /// <summary>Built-in event type, GEDCOM MARB.</summary>
    public static string MarriageBanns => _area.Text(24);

    /// <summary>Built-in event type, GEDCOM MARC.</summary>
    public static string MarriageContract => _area.Text(25);

    /// <summary>Built-in event type, GEDCOM MARL.</summary>
    public static string MarriageLicense => _area.Text(26);

    /// <summary>Built-in event type, GEDCOM MARR.</summary>
    public static string Marriage => _area.Text(27);

    /// <summary>Built-in event type, GEDCOM MARS.</summary>
    public static string MarriageSettlement => _area.Text(28);

    /// <summary>Built-in event type, GEDCOM DIVF.</summary>
    public static string DivorceFiled => _area.Text(29);

    /// <summary>Built-in event type, GEDCOM DIV.</summary>
    public static string Divorce => _area.Text(30);

    /// <summary>Built-in event type, GEDCOM ANUL.</summary>
    public static string Annulment => _area.Text(31);

    /// <summary>Built-in event type, GEDCOM EDUC.</summary>
    public static string Education => _area.Text(32);

    /// <summary>Built-in event type, GEDCOM OCCU.</summary>
    public static string Occupation => _area.Text(33);

    /// <summary>Built-in event type, GEDCOM RESI.</summary>
    public static string Residence => _area.Text(34);

    /// <summary>Built-in event type, GEDCOM CAST.</summary>
    public static string Caste => _area.Text(35);

    /// <summary>Built-in event type, GEDCOM DSCR.</summary>
    public static string PhysicalDescription => _area.Text(36);

    /// <summary>Built-in event type, GEDCOM IDNO.</summary>
    public static string IdentificationNumber => _area.Text(37);

    /// <summary>Built-in event type, GEDCOM NATI.</summary>
    public static string Nationality => _area.Text(38);

    /// <summary>Built-in event type, GEDCOM NCHI.</summary>
    public static string NumberOfChildren => _area.Text(39);

    /// <summary>Built-in event type, GEDCOM NMR.</summary>
    public static string NumberOfMarriages => _area.Text(40);

    /// <summary>Built-in event type, GEDCOM PROP.</summary>
    public static string Property => _area.Text(41);

    /// <summary>Built-in event type, GEDCOM RELI.</summary>
    public static string Religion => _area.Text(42);

    /// <summary>Built-in event type, GEDCOM SSN.</summary>
    public static string SocialSecurityNumber => _area.Text(43);

    /// <summary>Built-in event type, GEDCOM TITL.</summary>
    public static string Title => _area.Text(44);

    /// <summary>Built-in event type, GEDCOM FACT.</summary>
    public static string Fact => _area.Text(45);

    /// <summary>
    /// Like Events._area, the names, entries and the numbers in the getters must line up index by
    /// index. Insert new types only at the end, or renumber every getter after the new one.
    /// </summary>
    internal static readonly TextArea _area = new("EventTypes", new[]
    {
        "Birth", "Adoption", "Christening", "Baptism", "AdultChristening", "Blessing", "Confirmation",
        "BarMitzvah", "BasMitzvah", "FirstCommunion", "Graduation", "Ordination", "Retirement",
        "Immigration", "Emigration", "Naturalization", "Census", "Death", "Burial", "Cremation",
        "Will", "Probate", "Event", "Engagement", "MarriageBanns", "MarriageContract", "MarriageLicense",
        "Marriage", "MarriageSettlement", "DivorceFiled", "Divorce", "Annulment", "Education",
        "Occupation", "Residence", "Caste", "PhysicalDescription", "IdentificationNumber",
        "Nationality", "NumberOfChildren", "NumberOfMarriages", "Property", "Religion",
        "SocialSecurityNumber", "Title", "Fact"
    }, new TextEntry[]
    {
        new("Birth") { Note = "Built-in event type, GEDCOM BIRT." },
        new("Adoption") { Note = "Built-in event type, GEDCOM ADOP." },
        new("Christening") { Note = "Built-in event type, GEDCOM CHR." },
        new("Baptism") { Note = "Built-in event type, GEDCOM BAPM." },
        new("Adult christening") { Note = "Built-in event type, GEDCOM CHRA." },
        new("Blessing") { Note = "Built-in event type, GEDCOM BLES." },
        new("Confirmation") { Note = "Built-in event type, GEDCOM CONF." },
        new("Bar mitzvah") { Note = "Built-in event type, GEDCOM BARM." },
        new("Bas mitzvah") { Note = "Built-in event type, GEDCOM BASM." },
        new("First communion") { Note = "Built-in event type, GEDCOM FCOM." },
        new("Graduation") { Note = "Built-in event type, GEDCOM GRAD." },
        new("Ordination") { Note = "Built-in event type, GEDCOM ORDN." },
        new("Retirement") { Note = "Built-in event type, GEDCOM RETI." },
        new("Immigration") { Note = "Built-in event type, GEDCOM IMMI." },
        new("Emigration") { Note = "Built-in event type, GEDCOM EMIG." },
        new("Naturalization") { Note = "Built-in event type, GEDCOM NATU." },
        new("Census") { Note = "Built-in event type, GEDCOM CENS." },
        new("Death") { Note = "Built-in event type, GEDCOM DEAT." },
        new("Burial") { Note = "Built-in event type, GEDCOM BURI." },
        new("Cremation") { Note = "Built-in event type, GEDCOM CREM." },
        new("Will") { Note = "Built-in event type, GEDCOM WILL." },
        new("Probate") { Note = "Built-in event type, GEDCOM PROB." },
        new("Event") { Note = "Built-in event type, GEDCOM EVEN." },
        new("Engagement") { Note = "Built-in event type, GEDCOM ENGA." },
        new("Marriage banns") { Note = "Built-in event type, GEDCOM MARB." },
        new("Marriage contract") { Note = "Built-in event type, GEDCOM MARC." },
        new("Marriage license") { Note = "Built-in event type, GEDCOM MARL." },
        new("Marriage") { Note = "Built-in event type, GEDCOM MARR." },
        new("Marriage settlement") { Note = "Built-in event type, GEDCOM MARS." },
        new("Divorce filed") { Note = "Built-in event type, GEDCOM DIVF." },
        new("Divorce") { Note = "Built-in event type, GEDCOM DIV." },
        new("Annulment") { Note = "Built-in event type, GEDCOM ANUL." },
        new("Education") { Note = "Built-in event type, GEDCOM EDUC." },
        new("Occupation") { Note = "Built-in event type, GEDCOM OCCU." },
        new("Residence") { Note = "Built-in event type, GEDCOM RESI." },
        new("Caste") { Note = "Built-in event type, GEDCOM CAST." },
        new("Physical description") { Note = "Built-in event type, GEDCOM DSCR." },
        new("Identification number") { Note = "Built-in event type, GEDCOM IDNO." },
        new("Nationality") { Note = "Built-in event type, GEDCOM NATI." },
        new("Number of children") { Note = "Built-in event type, GEDCOM NCHI." },
        new("Number of marriages") { Note = "Built-in event type, GEDCOM NMR." },
        new("Property") { Note = "Built-in event type, GEDCOM PROP." },
        new("Religion") { Note = "Built-in event type, GEDCOM RELI." },
        new("Social security number") { Note = "Built-in event type, GEDCOM SSN." },
        new("Title") { Note = "Built-in event type, GEDCOM TITL." },
        new("Fact") { Note = "Built-in event type, GEDCOM FACT." },
    });
}
