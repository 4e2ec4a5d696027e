/*
 * Supplies the short labels shown around people: name kinds, link labels for partners and for
 * parent/child links, and the abbreviated year forms used in life spans and beside couples. Fixed
 * labels are read-only properties that call _area.Text with their index. Labels with a placeholder
 * are methods that call _area.Format with the value to insert. Indices run from 0 to 57 in the
 * order of the key and entry arrays in _area, so each member's number must equal its key's
 * position.
 */
namespace Solnolio.Core.Localization.Texts;

public static class PersonWords
{
    /// <summary>
    /// Entries 0 to 8 are the name kinds, written with a capital first letter, unlike the
    /// lower-case link labels further on. Each get calls _area.Text again; this class stores no
    /// result.
    /// </summary>
    public static string BirthName { get { return _area.Text(0); } }

    public static string MarriedName { get { return _area.Text(1); } }

    public static string MaidenName { get { return _area.Text(2); } }

    public static string Alias { get { return _area.Text(3); } }

    public static string ImmigrantName { get { return _area.Text(4); } }

    public static string ReligiousName { get { return _area.Text(5); } }

    public static string Nickname { get { return _area.Text(6); } }

    public static string ProfessionalName { get { return _area.Text(7); } }

    public static string OtherName { get { return _area.Text(8); } }

    /// <summary>
    /// Entry 9 has one placeholder, age, so a single value is passed rather than an array.
    /// </summary>
    public static string Age(object age)
    {
        return _area.Format(9, age);
    }

    /// <summary>
    /// This is the form for an age the dates leave uncertain; the entry text puts a tilde before
    /// the value.
    /// </summary>
    public static string AgeAbout(object age)
    {
        return _area.Format(10, age);
    }

    /// <summary>
    /// Entries 11 to 14 are lower-case link labels for partners; this class does not choose which
    /// one fits a couple.
    /// </summary>
    public static string Partner { get { return _area.Text(11); } }

    public static string Spouse { get { return _area.Text(12); } }

    public static string Husband { get { return _area.Text(13); } }

    public static string Wife { get { return _area.Text(14); } }

    /// <summary>
    /// Entries 15 to 18 are the short forms that fill a life span, such as "b. 1847". Per their
    /// notes, the baptism and burial forms stand in for a birth or death.
    /// </summary>
    public static string BornYear(object year)
    {
        return _area.Format(15, year);
    }

    public static string DiedYear(object year)
    {
        return _area.Format(16, year);
    }

    public static string BaptizedYear(object year)
    {
        return _area.Format(17, year);
    }

    public static string BuriedYear(object year)
    {
        return _area.Format(18, year);
    }

    /// <summary>
    /// This is the only member here that takes two values. from and to are passed in that order,
    /// matching the entry's placeholder list, and each may be a year or a string from BornYear,
    /// BaptizedYear, DiedYear or BuriedYear. The entry's note gives "1847 – 1916" as an example.
    /// </summary>
    public static string LifeSpan(object from, object to)
    {
        return _area.Format(19, [from, to]);
    }

    /// <summary>
    /// This is kept apart from LifeSpan for a person known to have died whose death date is
    /// unknown; the entry text has a question mark in place of a second value.
    /// </summary>
    public static string LifeSpanDeathUnknown(object from)
    {
        return _area.Format(20, from);
    }

    /// <summary>
    /// Per its note, this is for a person who died with no dates known at all, so there is no year
    /// to format.
    /// </summary>
    public static string Deceased { get { return _area.Text(21); } }

    /// <summary>
    /// Entries 22 to 26 label a couple by whichever marriage record gives the known date: marriage,
    /// banns, contract, licence or engagement. The caller picks which one applies.
    /// </summary>
    public static string MarriedYear(object year)
    {
        return _area.Format(22, year);
    }

    public static string BannsYear(object year)
    {
        return _area.Format(23, year);
    }

    public static string ContractYear(object year)
    {
        return _area.Format(24, year);
    }

    public static string LicenceYear(object year)
    {
        return _area.Format(25, year);
    }

    public static string EngagedYear(object year)
    {
        return _area.Format(26, year);
    }

    /// <summary>
    /// Several statuses come in pairs: a Year method and, directly after it, a plain property for
    /// when no date is known. Engaged (27) follows 26, Divorced (29) follows 28, Annulled (31)
    /// follows 30, and DivorceFiled (33) follows 32.
    /// </summary>
    public static string Engaged { get { return _area.Text(27); } }

    public static string DivorcedYear(object year)
    {
        return _area.Format(28, year);
    }

    public static string Divorced { get { return _area.Text(29); } }

    public static string AnnulledYear(object year)
    {
        return _area.Format(30, year);
    }

    public static string Annulled { get { return _area.Text(31); } }

    /// <summary>
    /// Per its note, this is for a divorce that was filed with no divorce recorded, so it is shown
    /// instead of DivorcedYear, not together with it.
    /// </summary>
    public static string DivorceFiledYear(object year)
    {
        return _area.Format(32, year);
    }

    public static string DivorceFiled { get { return _area.Text(33); } }

    /// <summary>
    /// Separated and Ended have no dated form.
    /// </summary>
    public static string Separated { get { return _area.Text(34); } }

    public static string Ended { get { return _area.Text(35); } }

    /// <summary>
    /// Entries 36 to 41 are chosen by the sex shown on the page: widow for a woman's page, widower
    /// for a man's, and widowed when the sex is not known. Entries 36 to 38 carry a year; 39 to 41
    /// are for when no date is known.
    /// </summary>
    public static string WidowYear(object year)
    {
        return _area.Format(36, year);
    }

    public static string WidowerYear(object year)
    {
        return _area.Format(37, year);
    }

    public static string WidowedYear(object year)
    {
        return _area.Format(38, year);
    }

    public static string Widow { get { return _area.Text(39); } }

    public static string Widower { get { return _area.Text(40); } }

    public static string Widowed { get { return _area.Text(41); } }

    /// <summary>
    /// Per its note, this covers the person's own death, or a case where it is not known who died
    /// first, where the widow forms do not fit.
    /// </summary>
    public static string EndedByDeathYear(object year)
    {
        return _area.Format(42, year);
    }

    public static string EndedByDeath { get { return _area.Text(43); } }

    /// <summary>
    /// Entries 44 to 47 are link labels for a relationship that no longer holds. The husband, wife
    /// and spouse forms cover divorce, annulment or an ended relationship; FormerPartner covers
    /// only an ended relationship.
    /// </summary>
    public static string FormerHusband { get { return _area.Text(44); } }

    public static string FormerWife { get { return _area.Text(45); } }

    public static string FormerSpouse { get { return _area.Text(46); } }

    public static string FormerPartner { get { return _area.Text(47); } }

    /// <summary>
    /// Entries 48 to 57 label parent/child links other than birth. They form four parent-and-child
    /// pairs, with Adopted as the child side of AdoptiveParent; Sealing and OtherLink have no
    /// paired label.
    /// </summary>
    public static string AdoptiveParent { get { return _area.Text(48); } }

    public static string Adopted { get { return _area.Text(49); } }

    public static string FosterParent { get { return _area.Text(50); } }

    public static string FosterChild { get { return _area.Text(51); } }

    public static string StepParent { get { return _area.Text(52); } }

    public static string Stepchild { get { return _area.Text(53); } }

    public static string Guardian { get { return _area.Text(54); } }

    public static string Ward { get { return _area.Text(55); } }

    public static string Sealing { get { return _area.Text(56); } }

    /// <summary>
    /// OtherLink is the last entry, at index 57, so a new entry added at the end takes index 58.
    /// </summary>
    public static string OtherLink { get { return _area.Text(57); } }

    /// <summary>
    /// In this class, every entry built without a parameter list is read by a property through
    /// Text, and every entry built with one is read by a method through Format; keep that pairing
    /// when adding an entry.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("PersonWords", new[]
    {"BirthName", "MarriedName", "MaidenName", "Alias", "ImmigrantName", "ReligiousName", "Nickname", "ProfessionalName", "OtherName", "Age", "AgeAbout", "Partner", "Spouse", "Husband", "Wife", "BornYear", "DiedYear", "BaptizedYear", "BuriedYear", "LifeSpan", "LifeSpanDeathUnknown", "Deceased", "MarriedYear", "BannsYear", "ContractYear", "LicenceYear", "EngagedYear", "Engaged", "DivorcedYear", "Divorced", "AnnulledYear", "Annulled", "DivorceFiledYear", "DivorceFiled", "Separated", "Ended", "WidowYear", "WidowerYear", "WidowedYear", "Widow", "Widower", "Widowed", "EndedByDeathYear", "EndedByDeath", "FormerHusband", "FormerWife", "FormerSpouse", "FormerPartner", "AdoptiveParent", "Adopted", "FosterParent", "FosterChild", "StepParent", "Stepchild", "Guardian", "Ward", "Sealing", "OtherLink"}, new[]
    {new TextEntry("Birth name"), new TextEntry("Married name"), new TextEntry("Maiden name"), new TextEntry("Alias"), new TextEntry("Immigrant name"), new TextEntry("Religious name"), new TextEntry("Nickname"), new TextEntry("Professional name"), new TextEntry("Other name"), new TextEntry("age {age}", new[] {"age"}) {Note = "A person's age at an event."}, new TextEntry("age ~{age}", new[] {"age"}) {Note = "A person's age at an event when the dates allow more than one age; ~ means about."}, new TextEntry("partner") {Note = "A partner as a link label, in lower case."}, new TextEntry("spouse") {Note = "A partner in a marriage, as a link label, in lower case."}, new TextEntry("husband") {Note = "As a link label, in lower case."}, new TextEntry("wife") {Note = "As a link label, in lower case."}, new TextEntry("b. {year}", new[] {"year"}) {Note = "Short for born, in a life span (b. 1847)."}, new TextEntry("d. {year}", new[] {"year"}) {Note = "Short for died, in a life span (d. 1916)."}, new TextEntry("bap. {year}", new[] {"year"}) {Note = "Short for baptized, in a life span, when the baptism stands in for the birth."}, new TextEntry("bur. {year}", new[] {"year"}) {Note = "Short for buried, in a life span, when the burial stands in for the death."}, new TextEntry("{from} – {to}", new[] {"from", "to"}) {Note = "A life span (1847 – 1916); from and to are years, or bap./bur. with a year."}, new TextEntry("{from} – ?", new[] {"from"}) {Note = "A life span of a person who died, the date not known."}, new TextEntry("Deceased") {Note = "A person who died, with no dates known."}, new TextEntry("m. {year}", new[] {"year"}) {Note = "Short for married, beside a couple (m. 1870)."}, new TextEntry("banns {year}", new[] {"year"}) {Note = "Beside a couple: marriage banns, when that is the date known."}, new TextEntry("contract {year}", new[] {"year"}) {Note = "Beside a couple: marriage contract, when that is the date known."}, new TextEntry("licence {year}", new[] {"year"}) {Note = "Beside a couple: marriage licence, when that is the date known."}, new TextEntry("engaged {year}", new[] {"year"}) {Note = "Beside a couple: the engagement, when that is the date known."}, new TextEntry("engaged") {Note = "Beside a couple: engaged and not married, no date known."}, new TextEntry("div. {year}", new[] {"year"}) {Note = "Short for divorced, beside a couple (m. 1870 · div. 1885)."}, new TextEntry("divorced") {Note = "Beside a couple: divorced, no date known."}, new TextEntry("annulled {year}", new[] {"year"}) {Note = "Beside a couple: the marriage was annulled."}, new TextEntry("annulled") {Note = "Beside a couple: the marriage was annulled, no date known."}, new TextEntry("divorce filed {year}", new[] {"year"}) {Note = "Beside a couple: a divorce was filed, and no divorce is recorded."}, new TextEntry("divorce filed") {Note = "Beside a couple: a divorce was filed, no date known."}, new TextEntry("separated") {Note = "Beside a couple: the partners live apart, still married."}, new TextEntry("ended") {Note = "Beside a couple: the relationship ended in a way not recorded."}, new TextEntry("widow {year}", new[] {"year"}) {Note = "Beside a partner on a woman's page: her partner died (widow 1932)."}, new TextEntry("widower {year}", new[] {"year"}) {Note = "Beside a partner on a man's page: his partner died (widower 1932)."}, new TextEntry("widowed {year}", new[] {"year"}) {Note = "Beside a partner, when the person's sex is not known: their partner died."}, new TextEntry("widow") {Note = "Beside a partner on a woman's page: her partner died, no date known."}, new TextEntry("widower") {Note = "Beside a partner on a man's page: his partner died, no date known."}, new TextEntry("widowed") {Note = "Beside a partner, when the person's sex is not known: their partner died, no date known."}, new TextEntry("ended by death {year}", new[] {"year"}) {Note = "Beside a couple: a partner died (the person's own death, or when who died first is not known)."}, new TextEntry("ended by death") {Note = "Beside a couple: a partner died, no date known."}, new TextEntry("former husband") {Note = "As a link label, in lower case: divorced, annulled or ended."}, new TextEntry("former wife") {Note = "As a link label, in lower case: divorced, annulled or ended."}, new TextEntry("former spouse") {Note = "As a link label, in lower case: divorced, annulled or ended."}, new TextEntry("former partner") {Note = "As a link label, in lower case: the relationship ended."}, new TextEntry("adoptive parent") {Note = "A link label, in lower case."}, new TextEntry("adopted") {Note = "A child's link label, in lower case."}, new TextEntry("foster parent") {Note = "A link label, in lower case."}, new TextEntry("foster child") {Note = "A link label, in lower case."}, new TextEntry("step-parent") {Note = "A link label, in lower case."}, new TextEntry("stepchild") {Note = "A link label, in lower case."}, new TextEntry("guardian") {Note = "A link label, in lower case."}, new TextEntry("ward") {Note = "A child in a guardian's care, as a link label, in lower case."}, new TextEntry("sealing") {Note = "A Latter-day Saints sealing, as a link label, in lower case."}, new TextEntry("other link") {Note = "A parent/child link of another kind, as a link label, in lower case."}});
}
