namespace Solnolio.Data.Website;

using System;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;

/// <summary>
/// Every English word the website formats for display.
///
/// <para>This is the seam for translation, and it is the only one. The website is not yet
/// localised, but the words are already centralised: behind this interface a translation is a
/// change of implementation — there is one place in which to swap the strings.</para>
///
/// <para>It is here rather than in Solnolio.Graph because what crosses it is not only a computation's
/// answer but information about a record and about people — a place, a life, a named life event —
/// which is the website's, not the computation's.</para>
///
/// <para>A dictionary of resources would not do the whole of it. The small words are fixed, but a
/// date is put together by the record's accuracy and a name has to be a kind of its type, and both
/// of those need the grammar around the words — a suffix, "around", an ordinal number — that a
/// flat format string cannot carry.</para>
///
/// <para>A value that is already an English string stays one — a name's family name cannot be
/// translated.</para>
/// </summary>
public interface IWebsiteWords
{
    /// <summary>A name, as given and family name, each in its order, family name marked out.</summary>
    string Name(NameParts name);

    /// <summary>
    /// A named kind of name — birth, married ("née") or "also known as" — ready to stand before a
    /// name, with the phrase being the kind's recorded phrase when one was recorded and the
    /// generic word otherwise.
    /// </summary>
    string NameKind(string type, string phrase);

    /// <summary>The span of one person's life, with the age in brackets when there is one.</summary>
    string Life(TreePersonInfo person);

    /// <summary>A date as it was recorded: year, month-year or the full date, with a word beside an approximate one.</summary>
    string Date(string value, string? phrase);

    /// <summary>What an event in a life is, as placed in a summary of that life.</summary>
    string EventTitle(PersonEventRecord e);

    /// <summary>The age at one named life event, with a word saying when it is approximate.</summary>
    string EventAge(PersonRecord person, PersonEventRecord e);

    /// <summary>The age of one person, or the age at death, with the approximation signalled.</summary>
    string LifeAge(PersonRecord person, DateOnly today);

    /// <summary>The word for how two people are a couple — married by law, its custom form ("partnership"), or simply partnered.</summary>
    string CoupleWord(string? eventType);

    /// <summary>How one person stands to the other in a couple: husband, wife or partner, plain when neither is known, and former when the couple has ended.</summary>
    string PartnerLabel(Sex sex, Sex partnerSex, bool married, bool former);

    /// <summary>Where the two of a couple are, as the viewer sees it: living together, still married though apart, or how the marriage came to an end — empty when there is nothing to say.</summary>
    string CoupleNote(TreeCoupleInfo couple, CoupleState state, Guid viewer, Sex viewerSex);

    /// <summary>How certain an alternative is still held to be.</summary>
    string LinkLabel(Pedigree pedigree, LinkStatus status, int cited, bool parent);

    /// <summary>The label on a sibling branch: full, half, step or only.</summary>
    string SiblingLabel(FamilySibling sibling);

    /// <summary>How one other person stands to the home person, or <c>null</c> when this vocabulary cannot describe the relationship.</summary>
    string? HomeRelation(FamilyGraph graph, Guid home, Guid person, Func<Guid, string> nameOf);
}
