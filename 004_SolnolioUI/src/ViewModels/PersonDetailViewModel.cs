using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>A thing the Quick view offers to do, already sentenced.</summary>
/// <remarks>
/// The view only has to print this. Whether one sex is free, whether both
/// are taken, whether the person is locked — all of it is decided once, here,
/// instead of being read back out of a <c>Button.IsEnabled</c>.
///
/// A <c>record</c> because this crosses from the model to the view: the
/// interface is by value, so neither side needs to know the other's internals.
/// </remarks>
public sealed record QuickAction(
    QuickActionKind Kind,
    string Text,
    bool IsEnabled,
    string ToolTip,
    PersonOption? OtherParent = null,
    string? Sex = null)
{
    /// <summary>True when this is the action that links to someone already recorded.</summary>
    public bool IsLink => Kind == QuickActionKind.Link;

    /// <summary>The subtypes this action stands for.</summary>
    /// <remarks>
    /// A child is a son or a daughter, never just "Add child" — so read
    /// aloud to someone who cannot see the screen, the buttons give nothing
    /// away. What each one does is the same as the plain action's; what is
    /// said aloud is the point.
    ///
    /// Empty on everything else. A partner has no subtype: it is one type.
    /// </remarks>
    public IReadOnlyList<QuickAction> Choices { get; init; } = [];

    /// <summary>True when this action has a sex to choose first.</summary>
    public bool HasChoices => Choices.Count > 0;
}

/// <summary>The record's Quick menu, as data.</summary>
/// <remarks>
/// A read-only transform of the model into the menu's buttons.
///
/// The rules — birth parents at most one per sex and two in all, a partner
/// any sex — are decided here rather than in properties that had to be kept
/// in step by hand.
/// </remarks>
public static class QuickActions
{
    /// <summary>
    /// Returns, in this order: father, mother, partner, one child action per partner, the
    /// unknown-other-parent child action, sibling, link. With no partners that is six entries. With
    /// two partners it is eight.
    /// </summary>
    public static IReadOnlyList<QuickAction> For(
        IReadOnlyList<string> birthParentSexes,
        IReadOnlyList<PersonOption> partners,
        bool canEdit)
    {
        // Counts entries rather than distinct sexes, so two recorded parents of the same sex, or
        // any with a sex other than "M" or "F", still close both the father and mother actions.
        bool two = birthParentSexes.Count >= 2;

        // Why each sex is taken, or null if it is free.
        // Two birth parents recorded: only "change" applies, not a doorway
        // called Add.
        string? Taken(string sex, string recorded) => !canEdit
            ? Texts.Person.Locked
            : two
                ? Texts.Person.TwoBirthParentsRecorded
                : birthParentSexes.Contains(sex, StringComparer.Ordinal)
                    ? recorded
                    : null;

        // Reason order is locked, then two recorded, then this sex recorded. A locked record
        // therefore always says locked, even when both parents are on file.
        string? father = Taken("M", Texts.Person.BirthFatherRecorded);
        string? mother = Taken("F", Texts.Person.BirthMotherRecorded);
        // Null when editing is allowed, so each `??` below falls back to the action's own tip.
        // When the record is locked, every action shares the one locked reason.
        string? locked = canEdit ? null : Texts.Person.Locked;

        // Father and mother are enabled exactly when no reason was found. Partner, child, sibling
        // and link depend on canEdit alone, because any number of them may be recorded.
        var actions = new List<QuickAction>
        {
            new(QuickActionKind.Father,  Texts.Person.AddFather,  father == null, father ?? Texts.Person.AddFatherTip),
            new(QuickActionKind.Mother,  Texts.Person.AddMother,  mother == null, mother ?? Texts.Person.AddMotherTip),
            new(QuickActionKind.Partner, Texts.Person.AddPartner, canEdit, locked ?? Texts.Person.AddPartnerTip),
        };

        // A son or a daughter, never just "Add child". One entry per partner
        // as the other parent, then one where the other parent is unknown.
        actions.AddRange(partners.Select(p => Children(new QuickAction(
            QuickActionKind.Child,
            Texts.Person.AddChildWith(p.Name),
            canEdit, locked ?? Texts.Person.AddChildWithTip(p.Name),
            OtherParent: p))));
        // Always added after the per-partner entries, so a person with no partners still gets one
        // child action. The text changes to "other parent unknown" only when partner entries sit
        // above it to tell apart.
        actions.Add(Children(new QuickAction(
            QuickActionKind.Child,
            partners.Count > 0 ? Texts.Person.AddChildOtherParentUnknown : Texts.Person.AddChild,
            canEdit, locked ?? Texts.Person.AddChildTip)));

        // The sibling action gets the same three choices as a child, with its own words. Partner
        // and link get none, so HasChoices is false on them.
        actions.Add(WithSexes(
            new QuickAction(QuickActionKind.Sibling, Texts.Person.AddSibling,
                canEdit, locked ?? Texts.Person.AddSiblingTip),
            Texts.Person.Brother, Texts.Person.Sister, Texts.Person.SiblingOfUnknownSex));

        // The link action has no Sex and no OtherParent. The person it links to is chosen later,
        // not here.
        actions.Add(new QuickAction(
            QuickActionKind.Link, Texts.Person.LinkToSomeone,
            canEdit, locked ?? Texts.Person.LinkToSomeoneTip));

        // Every call builds a new list. Nothing is cached between calls, so a change to canEdit or
        // the parents shows up on the next call.
        return actions;
    }

    /// <summary>A son or a daughter, not just "child".</summary>
    private static QuickAction Children(QuickAction action) =>
        WithSexes(action, Texts.Person.Son, Texts.Person.Daughter, Texts.Person.ChildOfUnknownSex);

    /// <summary>Turns one action into three, one per sex, for it to "say aloud".</summary>
    private static QuickAction WithSexes(QuickAction action, string male, string female, string unknown) =>
        action with
        {
            Choices =
            [
                action with { Text = male, Sex = "M" },
                action with { Text = female, Sex = "F" },
                action with { Text = unknown, Sex = null },
            ],
        };

    /// <summary>Which relationship a given sex makes to a child.</summary>
    public static RelationKind ParentKind(string? sex) => sex switch
    {
        "M" => RelationKind.Father,
        "F" => RelationKind.Mother,
        _   => RelationKind.Parent,
    };
}

/// <summary>
/// One step of a relationship path, as the screen carries it.
///
/// A step, not a person: the same person can be reached by more than one
/// route, so each step carries the person's id as well as the name.
///
/// The name is <see cref="NameParts"/> rather than a <c>string</c> on purpose:
/// a name cannot be split wrongly once an editor has said which bit is the
/// surname.
///
/// <c>Life</c> is the person's dates or an age — <c>null</c> when nothing is
/// on record. It places the row in time, which a chain of relationships
/// does not.
/// </summary>
public sealed record RelationshipStep(Guid Id, NameParts Name, string? Life)
{
    /// <summary>True when there is something to show alongside the name.</summary>
    public bool HasLife => Life != null;
}

/// <summary>
/// One relationship between you and another person, in plain English.
///
/// The line itself is a ladder, not a person: a common top, then two lines
/// running down to each of the two people.
/// </summary>
public sealed record RelationshipRow(
    string Name,
    // What that person <i>is, to you</i> — the whole point of the screen.
    string Detail,

    // The steps above the point where the two lines part. A row where the two
    // lines meet in one sibling group has none here.
    IReadOnlyList<RelationshipStep> Top,

    // The two lines of the ladder, one per person, zipped rung by rung.
    IReadOnlyList<RelationshipStep> LineA,
    IReadOnlyList<RelationshipStep> LineB,

    // A relationship that is not certain. Flagged, never hidden.
    bool IsUncertain,

    // False when the relationship is not by blood.
    //
    // <b>A word for how, never a verdict.</b> The row says how the two are
    // related; it does not claim to know more than the data does.
    bool IsBlood)
{
    /// <summary>True when there are steps above the point where the lines part.</summary>
    public bool HasTop => Top.Count > 0;

    /// <summary>True when the two lines below meet before anything above.</summary>
    public bool MeetsInSiblingGroup => Top.Count == 0;

    /// <summary>
    /// An empty line means that person sits at the point where the lines part. An example is a
    /// direct ancestor, where only the other line has steps.
    /// </summary>
    public bool HasLineA => LineA.Count > 0;
    public bool HasLineB => LineB.Count > 0;

    /// <summary>True when the relationship is not by blood.</summary>
    public bool IsAdoptive => !IsBlood;
}
