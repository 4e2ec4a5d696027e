/*
 * Holds the English wording for the statistics page: labels, headings, tips, units and relative
 * times, each handed out through a static member. All of it sits in one TextArea named
 * "Statistics". That area is built from a list of 140 keys and a matching list of 140 entries,
 * where the key at position i names the entry at position i. Each member below reads one position.
 * Plain wording goes through Text(i), and wording with named placeholders goes through Format(i,
 * ...) with its arguments in the order the entry lists its placeholder names. Adding, removing or
 * moving a text means changing the key list, the entry list and every later index together.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The words of the page that shows the figures about a database.
/// </summary>
public static class Statistics
{
    /// <summary>
    /// Built once by the static initializer, before any accessor reads it. Both lists follow the
    /// order of the accessors below: "Title" and the "Statistics" entry sit at 0, and "FirstShown"
    /// with "{count:N0}, the first {shown} shown" sits at 139. The blank lines inside the lists
    /// only group related texts and do not shift positions. Entries made with TextEntry.Plural
    /// carry a one-item form, a many-item form and a note, or null where there is no note. The rest
    /// carry one form and an optional Note.
    /// </summary>
    internal static readonly TextArea _area = new("Statistics", [
        "Title", "TitleFor", "RefreshTip",

        "Counts", "TheDatabase", "File", "Location",
        "CopyPathName", "CopyPath", "OpenFolderName", "OpenFolder",
        "RecentChanges", "NothingChanged",

        "People", "Facts", "HowMuchRecorded", "ThroughTime", "PlacesAndEvents",
        "Records", "WorthChecking", "WorthCheckingHelp", "NothingRecorded",
        "OpenPerson", "Families", "ResearchTasks", "WithSource",
        "Repositories", "Files", "OpenTasks",

        "FileSize", "MediaFiles", "Created", "LastChanged",
        "ChangesRecorded", "ChangesRecordedTip", "FormatVersion", "FormatVersionTip",

        "Bytes", "Kilobytes", "Megabytes", "Gigabytes", "Terabytes",

        "JustNow", "MinutesAgo", "HoursAgo", "Yesterday", "DaysAgo",
        "KindUndo", "KindRedo", "KindImport", "KindMerge", "ChangedBy",
        "Changes", "Activity", "ActivityHelp",

        "Deceased", "LivingNotKnown", "LivingNotKnownTip",
        "LabelTip", "Years", "AgeTip",
        "AverageAgeAtDeath", "MenFirstMarriage", "WomenFirstMarriage",
        "ChildrenPerFamily", "ChildrenPerFamilyTip", "LivedTo100",
        "Twins", "TwinsAndTriplets", "TwinsTip", "BirthsSpan",

        "Decade", "PartOf",
        "MeterBirthDate", "MeterBirthPlace", "MeterDeathDate", "MeterBothParents",
        "MeterEventsWithSource", "MeterNoRelatives", "MeterNoEvents",

        "Generations", "LongestLineHelp", "Earliest", "Latest",
        "FamilyNames", "FamilyNamesHelp", "MenNames", "WomenNames", "FirstGivenName",
        "BirthsWithoutCountry", "BirthPlaces", "DeathPlaces", "CountriesOfBirth",
        "EventTypes", "EventTypesHelp", "Births", "Deaths", "Marriages", "Average", "Median",

        "BirthsDeathsByDecade", "BirthsDeathsByDecadeHelp",
        "AgeAtDeath", "AgeAtDeathHelp", "ChildrenPerFamilyHelp",
        "PercentValue",
        "BirthsDeathsByMonth", "BirthsDeathsByMonthHelp", "BirthCount", "DeathCount",
        "MarriagesByMonth", "MarriagesByMonthHelp",
        "OldestAtDeath", "MostChildren", "MostChildrenHelp", "Children",
        "MostMarriages", "MarriageCount", "LongestMarriages", "LongestMarriagesHelp",
        "LargestFamilies", "EarliestBorn", "Born", "Age", "AgeAtChildBirth",
        "OldestFathers", "OldestMothers", "YoungestFathers", "YoungestMothers",

        "CheckLongLife", "CheckLongLifeHelp", "CheckDiedBeforeBirth", "CheckDiedBeforeBirthHelp",
        "CheckYoungParent", "CheckOldMother",
        "CheckBornAfterMother", "CheckBornAfterMotherHelp",
        "CheckBornAfterFather", "CheckBornAfterFatherHelp",
        "FirstShown"
    ], [
        new("Statistics") { Note = "Heading of the Statistics page when no database name is known." },
        new("Statistics for {name}", ["name"]) { Note = "Heading of the Statistics page; name is the database's name." },
        new("Read the figures again"),

        new("Counts") { Note = "Accessible name of the counts at the top of the Statistics page." },
        new("The database") { Note = "A heading on the Statistics page: figures about the database file." },
        new("File") { Note = "Card title: the database file." },
        new("Location") { Note = "Label: where the database file is." },
        new("Copy the path"),
        new("Copy path"),
        new("Open the folder"),
        new("Open folder"),
        new("Recent changes"),
        new("Nothing has been changed yet."),

        new("People") { Note = "A heading on the Statistics page: figures about the persons." },
        new("Facts") { Note = "Card title: figures such as the average age at death." },
        new("How much is recorded"),
        new("Through time") { Note = "A heading on the Statistics page: charts by decade and month." },
        new("Places and events") { Note = "A heading on the Statistics page." },
        new("Records") { Note = "A heading on the Statistics page: the oldest, the most children and other records." },
        new("Worth checking") { Note = "A heading on the Statistics page: what the dates make unlikely." },
        new("Unlikely by the dates; each may still be right."),
        new("Nothing recorded yet."),
        new("Open the person"),
        new("Families") { Note = "A count at the top of the Statistics page." },
        new("Research tasks") { Note = "A count at the top of the Statistics page." },
        new("{percent} with a source", ["percent"]) { Note = "Under the count of events: percent is written with its sign (25%)." },
        TextEntry.Plural("{count:N0} repository", "{count:N0} repositories", ["count"],
            "Under the count of sources."),
        TextEntry.Plural("{count:N0} file", "{count:N0} files", ["count"],
            "Under the count of media items: the files they are."),
        TextEntry.Plural("{count:N0} open", "{count:N0} open", ["count"],
            "Under the count of research tasks: how many are open."),

        new("File size"),
        new("Media files") { Note = "Label: the size of the media files." },
        new("Created") { Note = "Label: when the database was made." },
        new("Last changed"),
        new("Changes recorded"),
        new("Every edit, undo, redo and import in the history"),
        new("Format version"),
        new("The version of the database's layout (its migrations)"),
        TextEntry.Plural("{count:N0} bytes", "{count:N0} bytes", ["count"],
            "A file size under a kilobyte."),
        new("{size} KB", ["size"]) { Note = "A file size; size is a number such as 4.2." },
        new("{size} MB", ["size"]) { Note = "A file size; size is a number such as 4.2." },
        new("{size} GB", ["size"]) { Note = "A file size; size is a number such as 4.2." },
        new("{size} TB", ["size"]) { Note = "A file size; size is a number such as 4.2." },

        new("just now") { Note = "When something was changed." },
        TextEntry.Plural("{count:N0} minute ago", "{count:N0} minutes ago", ["count"], null),
        TextEntry.Plural("{count:N0} hour ago", "{count:N0} hours ago", ["count"], null),
        new("yesterday") { Note = "When something was changed." },
        TextEntry.Plural("{count:N0} day ago", "{count:N0} days ago", ["count"], null),
        new("Undo") { Note = "A mark on a change in the list of recent changes: it undid another." },
        new("Redo") { Note = "A mark on a change in the list of recent changes: it redid another." },
        new("Import") { Note = "A mark on a change in the list of recent changes: an import." },
        new("Merge") { Note = "A mark on a change in the list of recent changes: a merge." },
        new("{time} by {author}", ["time", "author"])
        {
            Note = "Tooltip of when a change was made: time is the date and time, author who made it."
        },
        new("Changes") { Note = "A series in the chart of changes per month." },
        new("Activity") { Note = "Title of the chart of changes per month." },
        new("Changes per month over the last year"),

        new("Deceased"),
        new("Not known") { Note = "Persons whose living or deceased is not known." },
        new("{percent}: no death and no birth date to tell by", ["percent"])
        {
            Note = "percent is written with its sign (5%)."
        },
        new("{label}: {tip}", ["label", "tip"])
        {
            Note = "Tooltip of a row: its label and what it says more."
        },
        new("{years} years", ["years"])
        {
            Note = "An age or a length of time; years is a number, maybe with ~ for about (~62.5)."
        },
        TextEntry.Plural("Median {median} years, from {count:N0} person",
            "Median {median} years, from {count:N0} persons", ["median", "count"],
            "median is a number of years (61.5)."),
        new("Average age at death"),
        new("Men's age at first marriage"),
        new("Women's age at first marriage"),
        new("Children per family") { Note = "A figure and a chart: the average number of children in a family." },
        new("On average, in the families whose time is known"),
        new("Lived to 100"),
        new("Twins") { Note = "A figure: how many sets of twins there are." },
        new("{twins}, and {triplets} sets of three or more", ["twins", "triplets"])
        {
            Note = "twins and triplets are numbers."
        },
        new("Children of one family born on the same, exactly known day"),
        new("Births span") { Note = "A figure: from the earliest birth to the latest decade with births (1750 – 1990s)." },
        new("{decade}s", ["decade"]) { Note = "A decade: decade is its first year (1850s)." },
        new("{part:N0} of {whole:N0}", ["part", "whole"]) { Note = "How many of how many (1,640 of 2,000)." },
        new("Birth date") { Note = "How many persons have a birth date." },
        new("Birth place") { Note = "How many persons have a birth place." },
        new("Death date (of those deceased)"),
        new("Both parents") { Note = "How many persons have both parents recorded." },
        new("Events with a source"),
        new("No relatives recorded"),
        new("No events recorded"),
        TextEntry.Plural("{count} generations", "{count} generations", ["count"],
            "Title of the longest line of generations; count is at least 2."),
        new("The longest line of birth parents and children in the tree, from its earliest to its latest person"),
        new("earliest") { Note = "Beside the first person of the longest line of generations." },
        new("latest") { Note = "Beside the last person of the longest line of generations." },
        new("Family names"),
        new("As recorded in each person's preferred name"),
        new("Men's names") { Note = "A list of the most used given names of men." },
        new("Women's names") { Note = "A list of the most used given names of women." },
        new("The first given name"),
        TextEntry.Plural("Not counted: {count:N0} birth at a place whose country is not known", "Not counted: {count:N0} births at a place whose country is not known", ["count"], null),
        new("Birth places"),
        new("Death places"),
        new("Countries of birth"),
        new("Event types"),
        new("Events and facts, by how often they are recorded"),
        new("Births") { Note = "A series in a chart." },
        new("Deaths") { Note = "A series in a chart." },
        new("Marriages") { Note = "A series in a chart." },
        new("Average") { Note = "A series in a chart." },
        new("Median") { Note = "A series in a chart." },

        new("Births and deaths by decade"),
        new("Baptisms and burials stand in where no birth or death is dated"),
        new("Age at death") { Note = "Title of a chart." },
        TextEntry.Plural("By decade of birth, in years; decades with at least {count} known ages",
            "By decade of birth, in years; decades with at least {count} known ages", ["count"], null),
        new("By the decade the family began (its marriage, else its first child)"),
        new("{value} %", ["value"]) { Note = "A share in a chart (12.5 %); write the percent sign as your language does." },
        new("Births and deaths by month"),
        new("Share of each in every month, from {births} and {deaths} with a known month",
            ["births", "deaths"]) { Note = "births and deaths are counts with their word (1,204 births)." },
        TextEntry.Plural("{count:N0} birth", "{count:N0} births", ["count"], "Fills births in BirthsDeathsByMonthHelp."),
        TextEntry.Plural("{count:N0} death", "{count:N0} deaths", ["count"], "Fills deaths in BirthsDeathsByMonthHelp."),
        new("Marriages by month"),
        TextEntry.Plural("From {count:N0} marriage with a known month", "From {count:N0} marriages with a known month", ["count"], null),

        new("Oldest at death"),
        new("Most children"),
        new("Birth and adopted children"),
        TextEntry.Plural("{count:N0} child", "{count:N0} children", ["count"], null),
        new("Most marriages"),
        TextEntry.Plural("{count:N0} marriage", "{count:N0} marriages", ["count"], null),
        new("Longest marriages"),
        new("From the marriage to a divorce or the first death"),
        new("Largest families"),
        new("Earliest born"),
        new("born {year}", ["year"]) { Note = "Beside a person: the year of birth, maybe with ~ for about." },
        new("age {age}", ["age"]) { Note = "Beside a person: an age, maybe with ~ for about." },
        new("Age at a child's birth"),
        new("Oldest fathers"),
        new("Oldest mothers"),
        new("Youngest fathers"),
        new("Youngest mothers"),
        new("Lived more than {years} years", ["years"]),
        new("Often a wrong date or two persons taken for one"),
        new("Died before they were born"),
        new("The death is dated before the birth"),
        new("Parents under {age}", ["age"]) { Note = "age is a number of years." },
        new("Mothers over {age}", ["age"]) { Note = "age is a number of years." },
        new("Born after their mother died"),
        new("Maybe the wrong mother, or a wrong date"),
        new("Born over a year after their father died"),
        new("Maybe the wrong father, or a wrong date"),
        new("{count:N0}, the first {shown} shown", ["count", "shown"])
        {
            Note = "How many persons a list has, when only the first are shown."
        }
    ]);

    /// <summary>
    /// Positions 0 and 1 are the two forms of the page heading. Title has no placeholder, so it is
    /// read with Text, while TitleFor needs Format to fill {name}.
    /// </summary>
    public static string Title => _area.Text(0);
    /// <summary>
    /// The one argument fills {name}, the only placeholder of entry 1, so a database named Smith
    /// reads "Statistics for Smith".
    /// </summary>
    public static string TitleFor(object name) => _area.Format(1, name);
    public static string RefreshTip => _area.Text(2);
    public static string Counts => _area.Text(3);
    public static string TheDatabase => _area.Text(4);
    public static string File => _area.Text(5);
    public static string Location => _area.Text(6);
    /// <summary>
    /// CopyPathName (7) and CopyPath (8), like OpenFolderName (9) and OpenFolder (10), are two
    /// wordings of one action. The Name member holds the longer phrase with "the", and the other
    /// holds the short form.
    /// </summary>
    public static string CopyPathName => _area.Text(7);
    public static string CopyPath => _area.Text(8);
    public static string OpenFolderName => _area.Text(9);
    public static string OpenFolder => _area.Text(10);
    public static string RecentChanges => _area.Text(11);
    public static string NothingChanged => _area.Text(12);
    /// <summary>
    /// Positions 13 to 24 are fixed headings, card titles and count labels with no placeholders, so
    /// each is read with Text.
    /// </summary>
    public static string People => _area.Text(13);
    public static string Facts => _area.Text(14);
    public static string HowMuchRecorded => _area.Text(15);
    public static string ThroughTime => _area.Text(16);
    public static string PlacesAndEvents => _area.Text(17);
    public static string Records => _area.Text(18);
    public static string WorthChecking => _area.Text(19);
    /// <summary>
    /// WorthCheckingHelp (20) follows its heading WorthChecking (19). Help and Tip texts sit right
    /// after the label they belong to throughout both lists.
    /// </summary>
    public static string WorthCheckingHelp => _area.Text(20);
    public static string NothingRecorded => _area.Text(21);
    public static string OpenPerson => _area.Text(22);
    public static string Families => _area.Text(23);
    public static string ResearchTasks => _area.Text(24);
    /// <summary>
    /// Fills {percent} of entry 25. The placeholder has no format specifier, so the caller passes
    /// the percent already written with its sign, such as "25%".
    /// </summary>
    public static string WithSource(object percent) => _area.Format(25, percent);
    /// <summary>
    /// Repositories, Files and OpenTasks (26 to 28) are plural entries whose count is written as
    /// {count:N0}, so 2000 reads "2,000 repositories". OpenTasks has "open" as both English forms.
    /// </summary>
    public static string Repositories(long count) => _area.Format(26, count);
    public static string Files(long count) => _area.Format(27, count);
    public static string OpenTasks(long count) => _area.Format(28, count);
    public static string FileSize => _area.Text(29);
    public static string MediaFiles => _area.Text(30);
    public static string Created => _area.Text(31);
    public static string LastChanged => _area.Text(32);
    public static string ChangesRecorded => _area.Text(33);
    /// <summary>
    /// ChangesRecordedTip (34) and FormatVersionTip (36) each explain the label at the index just
    /// before them.
    /// </summary>
    public static string ChangesRecordedTip => _area.Text(34);
    public static string FormatVersion => _area.Text(35);
    public static string FormatVersionTip => _area.Text(36);
    /// <summary>
    /// Bytes (37) is a plural entry taking a long, with "bytes" as both English forms. The larger
    /// units at 38 to 41 take an object instead, since {size} has no format specifier and its note
    /// expects a number already shortened, such as 4.2.
    /// </summary>
    public static string Bytes(long count) => _area.Format(37, count);
    public static string Kilobytes(object size) => _area.Format(38, size);
    public static string Megabytes(object size) => _area.Format(39, size);
    public static string Gigabytes(object size) => _area.Format(40, size);
    public static string Terabytes(object size) => _area.Format(41, size);
    /// <summary>
    /// Positions 42 to 46 word how long ago something changed. JustNow and Yesterday are fixed
    /// texts, while the three counted forms are plural entries.
    /// </summary>
    public static string JustNow => _area.Text(42);
    /// <summary>
    /// MinutesAgo, HoursAgo and DaysAgo take a whole count written with N0. A count of 3 gives "3
    /// hours ago", and 1 gives "1 hour ago" when the one-item form is chosen.
    /// </summary>
    public static string MinutesAgo(long count) => _area.Format(43, count);
    public static string HoursAgo(long count) => _area.Format(44, count);
    public static string Yesterday => _area.Text(45);
    public static string DaysAgo(long count) => _area.Format(46, count);
    /// <summary>
    /// The four Kind marks (47 to 50) are fixed single words, one per kind of change named in their
    /// notes.
    /// </summary>
    public static string KindUndo => _area.Text(47);
    public static string KindRedo => _area.Text(48);
    public static string KindImport => _area.Text(49);
    public static string KindMerge => _area.Text(50);
    /// <summary>
    /// Pass time first and author second, the order of the entry's name list ["time", "author"].
    /// Swapping them would put the author where the date belongs.
    /// </summary>
    public static string ChangedBy(object time, object author) => _area.Format(51, time, author);
    public static string Changes => _area.Text(52);
    public static string Activity => _area.Text(53);
    public static string ActivityHelp => _area.Text(54);
    /// <summary>
    /// Deceased (55) and LivingNotKnown (56) are fixed labels. LivingNotKnownTip (57) adds the
    /// share of persons whose state is not known.
    /// </summary>
    public static string Deceased => _area.Text(55);
    public static string LivingNotKnown => _area.Text(56);
    /// <summary>
    /// Fills {percent} of entry 57 with a percent already carrying its sign, so "5%" reads "5%: no
    /// death and no birth date to tell by".
    /// </summary>
    public static string LivingNotKnownTip(object percent) => _area.Format(57, percent);
    /// <summary>
    /// A general row tooltip, label first and tip second. A label "Births" with a tip "1,204" reads
    /// "Births: 1,204".
    /// </summary>
    public static string LabelTip(object label, object tip) => _area.Format(58, label, tip);
    /// <summary>
    /// {years} has no format specifier, so the caller decides the digits and any mark. Passing
    /// "~62.5" reads "~62.5 years".
    /// </summary>
    public static string Years(object years) => _area.Format(59, years);
    /// <summary>
    /// Arguments go in the order median, count. The median fills its slot as given, while count is
    /// a long written with N0, so 61.5 and 1204 read "Median 61.5 years, from 1,204 persons".
    /// </summary>
    public static string AgeTip(object median, long count) => _area.Format(60, median, count);
    /// <summary>
    /// Positions 61 to 70 are fixed figure titles and tips, apart from TwinsAndTriplets at 68,
    /// which takes two numbers.
    /// </summary>
    public static string AverageAgeAtDeath => _area.Text(61);
    public static string MenFirstMarriage => _area.Text(62);
    public static string WomenFirstMarriage => _area.Text(63);
    public static string ChildrenPerFamily => _area.Text(64);
    public static string ChildrenPerFamilyTip => _area.Text(65);
    public static string LivedTo100 => _area.Text(66);
    public static string Twins => _area.Text(67);
    /// <summary>
    /// Both counts fill their slots as given, so 12 and 2 read "12, and 2 sets of three or more".
    /// This is a single entry, not a plural one, so the wording stays the same for a count of one.
    /// </summary>
    public static string TwinsAndTriplets(object twins, object triplets) => _area.Format(68, twins, triplets);
    public static string TwinsTip => _area.Text(69);
    public static string BirthsSpan => _area.Text(70);
    /// <summary>
    /// The entry only appends "s" to {decade}, so 1850 reads "1850s". A year is not rounded to its
    /// decade here: 1853 would read "1853s".
    /// </summary>
    public static string Decade(object decade) => _area.Format(71, decade);
    /// <summary>
    /// Arguments go part then whole, each written with N0, so 1640 and 2000 read "1,640 of 2,000".
    /// Nothing here compares the two values.
    /// </summary>
    public static string PartOf(object part, object whole) => _area.Format(72, part, whole);
    /// <summary>
    /// The Meter labels (73 to 79) carry no count of their own. Entry 72, PartOf, is the one with
    /// slots for a part and a whole.
    /// </summary>
    public static string MeterBirthDate => _area.Text(73);
    public static string MeterBirthPlace => _area.Text(74);
    public static string MeterDeathDate => _area.Text(75);
    public static string MeterBothParents => _area.Text(76);
    public static string MeterEventsWithSource => _area.Text(77);
    public static string MeterNoRelatives => _area.Text(78);
    public static string MeterNoEvents => _area.Text(79);
    /// <summary>
    /// Plural entry 80, whose {count} has no N0 format, so a large count is written without group
    /// separators. Its note says the count is at least 2, and both English forms read
    /// "generations".
    /// </summary>
    public static string Generations(long count) => _area.Format(80, count);
    public static string LongestLineHelp => _area.Text(81);
    public static string Earliest => _area.Text(82);
    public static string Latest => _area.Text(83);
    public static string FamilyNames => _area.Text(84);
    public static string FamilyNamesHelp => _area.Text(85);
    public static string MenNames => _area.Text(86);
    public static string WomenNames => _area.Text(87);
    public static string FirstGivenName => _area.Text(88);
    /// <summary>
    /// Plural entry 89 with an N0 count, so 1 reads "Not counted: 1 birth at a place whose country
    /// is not known".
    /// </summary>
    public static string BirthsWithoutCountry(long count) => _area.Format(89, count);
    public static string BirthPlaces => _area.Text(90);
    public static string DeathPlaces => _area.Text(91);
    public static string CountriesOfBirth => _area.Text(92);
    public static string EventTypes => _area.Text(93);
    public static string EventTypesHelp => _area.Text(94);
    /// <summary>
    /// Births, Deaths, Marriages, Average and Median (95 to 99) are bare series names. The counted
    /// phrases are BirthCount (108) and DeathCount (109), which are separate entries.
    /// </summary>
    public static string Births => _area.Text(95);
    public static string Deaths => _area.Text(96);
    public static string Marriages => _area.Text(97);
    public static string Average => _area.Text(98);
    public static string Median => _area.Text(99);
    public static string BirthsDeathsByDecade => _area.Text(100);
    public static string BirthsDeathsByDecadeHelp => _area.Text(101);
    public static string AgeAtDeath => _area.Text(102);
    /// <summary>
    /// Entry 103 is plural in shape, but its two English forms are the same and {count} has no N0.
    /// The count is the least number of known ages a decade needs, as the wording states.
    /// </summary>
    public static string AgeAtDeathHelp(long count) => _area.Format(103, count);
    public static string ChildrenPerFamilyHelp => _area.Text(104);
    /// <summary>
    /// {value} is filled as given and followed by a space and a percent sign in English, so 12.5
    /// reads "12.5 %". Unlike WithSource and LivingNotKnownTip, this member takes a bare number,
    /// not one with its sign.
    /// </summary>
    public static string PercentValue(object value) => _area.Format(105, value);
    public static string BirthsDeathsByMonth => _area.Text(106);
    /// <summary>
    /// Both slots take whole phrases rather than bare numbers. Per the notes on entries 108 and
    /// 109, they are filled with BirthCount and DeathCount, so the result reads like "from 1,204
    /// births and 987 deaths with a known month".
    /// </summary>
    public static string BirthsDeathsByMonthHelp(object births, object deaths) => _area.Format(107, births, deaths);
    /// <summary>
    /// BirthCount and DeathCount take a long written with N0. A count of 1 uses the one-item form
    /// "1 birth", so the phrase passed to BirthsDeathsByMonthHelp agrees with its number.
    /// </summary>
    public static string BirthCount(long count) => _area.Format(108, count);
    public static string DeathCount(long count) => _area.Format(109, count);
    public static string MarriagesByMonth => _area.Text(110);
    /// <summary>
    /// Plural entry 111 with an N0 count, so 230 reads "From 230 marriages with a known month".
    /// </summary>
    public static string MarriagesByMonthHelp(long count) => _area.Format(111, count);
    public static string OldestAtDeath => _area.Text(112);
    public static string MostChildren => _area.Text(113);
    public static string MostChildrenHelp => _area.Text(114);
    /// <summary>
    /// Children (115) and MarriageCount (117) are plural entries taking a long. A count of 1 gives
    /// "1 child", and 12 gives "12 children".
    /// </summary>
    public static string Children(long count) => _area.Format(115, count);
    public static string MostMarriages => _area.Text(116);
    public static string MarriageCount(long count) => _area.Format(117, count);
    public static string LongestMarriages => _area.Text(118);
    public static string LongestMarriagesHelp => _area.Text(119);
    public static string LargestFamilies => _area.Text(120);
    public static string EarliestBorn => _area.Text(121);
    /// <summary>
    /// Born (122) and Age (123) are single entries taking an object filled as given. An estimate
    /// passed as "~1750" reads "born ~1750".
    /// </summary>
    public static string Born(object year) => _area.Format(122, year);
    public static string Age(object age) => _area.Format(123, age);
    public static string AgeAtChildBirth => _area.Text(124);
    public static string OldestFathers => _area.Text(125);
    public static string OldestMothers => _area.Text(126);
    public static string YoungestFathers => _area.Text(127);
    public static string YoungestMothers => _area.Text(128);
    /// <summary>
    /// The threshold is an argument rather than part of the text, so the wording matches whatever
    /// limit is passed. A limit of 110 reads "Lived more than 110 years".
    /// </summary>
    public static string CheckLongLife(object years) => _area.Format(129, years);
    public static string CheckLongLifeHelp => _area.Text(130);
    public static string CheckDiedBeforeBirth => _area.Text(131);
    public static string CheckDiedBeforeBirthHelp => _area.Text(132);
    /// <summary>
    /// CheckYoungParent (133) and CheckOldMother (134) also take their age limits as arguments. A
    /// limit of 14 reads "Parents under 14", and 50 reads "Mothers over 50".
    /// </summary>
    public static string CheckYoungParent(object age) => _area.Format(133, age);
    public static string CheckOldMother(object age) => _area.Format(134, age);
    /// <summary>
    /// Each named check is followed at the next index by its help text: 135 then 136, and 137 then
    /// 138. The same pairing is used at 129 to 132.
    /// </summary>
    public static string CheckBornAfterMother => _area.Text(135);
    public static string CheckBornAfterMotherHelp => _area.Text(136);
    public static string CheckBornAfterFather => _area.Text(137);
    public static string CheckBornAfterFatherHelp => _area.Text(138);
    /// <summary>
    /// Last position, 139. count is written with N0 and shown is filled as given, so 2345 and 100
    /// read "2,345, the first 100 shown". A new text would go at 140 in both lists and need its own
    /// accessor here.
    /// </summary>
    public static string FirstShown(object count, object shown) => _area.Format(139, count, shown);
}
