/*
 * Answers the website's word requests by handing each one to the PersonText and PersonFacts
 * helpers, with dates worded through the DateFormatter given at construction. Most methods return
 * plain text and turn a null result into an empty string. HomeRelation alone returns null, when no
 * relation is found. One PersonText instance is kept for the two calls made on an instance, Life
 * and CoupleNote.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Data.Website;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.ViewModels;

namespace Solnolio.Desktop.Website;

/// <summary>The website's words, worded as the desktop's own pages word them, dates in this desktop's settings.</summary>
public sealed class DesktopWebsiteWords(DateFormatter dates) : IWebsiteWords
{
    private readonly PersonText _text = new();

    public string Name(NameParts name) => PersonText.Name(name);

    public string NameKind(string type, string phrase) => PersonText.NameKind(type, phrase);

    public string Life(TreePersonInfo person) => _text.Life(person) ?? "";

    public string Date(string value, string? phrase) => PersonFacts.DateOrWords(dates, value, phrase) ?? "";

    public string EventTitle(PersonEventRecord e) => PersonFacts.EventTitle(e);

    public string EventAge(PersonRecord person, PersonEventRecord e) => PersonFacts.EventAge(person, e) ?? "";

    public string LifeAge(PersonRecord person, DateOnly today) => PersonFacts.LifeAge(person, today) ?? "";

    /// <summary>
    /// A missing event type is passed on as an empty string.
    /// </summary>
    public string CoupleWord(string? eventType) => PersonFacts.CoupleWord(eventType ?? "");

    public string PartnerLabel(Sex sex, Sex partnerSex, bool married, bool former) =>
        PersonText.PartnerLabel(sex, partnerSex, married, former);

    public string CoupleNote(TreeCoupleInfo couple, CoupleState state, Guid viewer, Sex viewerSex) =>
        _text.CoupleNote(couple, state, viewer, viewerSex) ?? "";

    public string LinkLabel(Pedigree pedigree, LinkStatus status, int cited, bool parent) =>
        PersonFacts.LinkLabel(pedigree, status, cited, parent) ?? "";

    public string SiblingLabel(FamilySibling sibling) => PersonFacts.SiblingLabel(sibling) ?? "";

    public string? HomeRelation(FamilyGraph graph, Guid home, Guid person, Func<Guid, string> nameOf)
    {
        // The current relationship namer is read on each call, so a change to it applies from the
        // next call.
        var relation = UI.ViewModels.HomeRelation.Find(graph, home, person, RelationshipNamers.Current);
        // When Via is set, its person's name is filled in beside the home person's.
        return relation.Kind == HomeRelationKind.None
            ? null
            : relation.Text(nameOf(home), relation.Via is { } via ? nameOf(via) : null);
    }
}
