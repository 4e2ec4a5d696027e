using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Names;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
namespace Solnolio.UI.ViewModels;
/// One relationship a contributor wants to record at the <c>relations</c> step.
///
/// A row brings one person the page has already named. It asks how they are
/// related and, where it applies, the pedigree. It then audits the row it makes
/// before the contributor sends anything.
public sealed partial class NewRelationRow : ViewModelBase
{
    /// <summary>
    /// Supplied by whoever owns the set of rows. This row calls it with itself and never removes
    /// itself from anything directly.
    /// </summary>
    private readonly Action<NewRelationRow> _remove;

    /// The kinds offered, in the order the relationship screen offers them.
    public static IReadOnlyList<TreeChoice<RelationKind>> KindChoices =>
    [
        new(RelationKind.Father, Texts.Relations.KindFather),
        new(RelationKind.Mother, Texts.Relations.KindMother),
        new(RelationKind.Parent, Texts.Relations.KindParent),
        new(RelationKind.Child, Texts.Relations.KindChild),
        new(RelationKind.Partner, Texts.Relations.KindPartner),
        new(RelationKind.Sibling, Texts.Relations.KindSibling),
    ];

    /// The pedigrees offered for a relationship someone is a child in, in the order
    /// they are offered.
    public static IReadOnlyList<TreeChoice<string>> PedigreeChoices =>
        [.. Pedigrees.Offered.Select(p => new TreeChoice<string>(p, Pedigrees.Name(p)))];

    /// The kinds this row offers.
    public IReadOnlyList<TreeChoice<RelationKind>> Kinds { get; } = KindChoices;

    /// The pedigrees this row offers.
    public IReadOnlyList<TreeChoice<string>> Links { get; } = PedigreeChoices;

    /// <summary>
    /// The pedigree starts on the first offered choice, so a row switched to a child-bearing kind
    /// already has an answer and IsComplete need not wait on it.
    /// </summary>
    public NewRelationRow(PersonOption person, Action<NewRelationRow> remove)
    {
        // Name, Parts and Life all read through this, so they follow whatever the PersonOption
        // holds at the moment of reading.
        Person = person;
        _remove = remove;
        // PedigreeChoices builds a new list on each read, so this choice is a different instance
        // from any item in Links.
        SelectedPedigree = PedigreeChoices[0];
    }

    /// The person this relationship is with — a person already in the list.
    public PersonOption Person { get; }

    /// The name the person is recorded under, in the same form the page wrote it.
    public string Name => Person.Name;

    /// The person's name in pieces.
    public NameParts Parts => Person.Parts;

    /// The person's life years, when they are known.
    public string? Life => Person.Life;

    /// Whether there are life years to show.
    public bool HasLife => Life is not null;

    /// <summary>
    /// Changing the kind can show or hide the pedigree and complete the row, so both are
    /// re-announced. The pedigree choice itself is kept when hidden and comes back if a
    /// child-bearing kind is picked again.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsPedigree), nameof(IsComplete))]
    public partial TreeChoice<RelationKind>? SelectedKind { get; set; }

    /// <summary>
    /// Not part of IsComplete. The constructor fills it, and ToInput reads it only while
    /// ShowsPedigree is true.
    /// </summary>
    [ObservableProperty]
    public partial TreeChoice<string>? SelectedPedigree { get; set; }

    /// A pedigree is asked for only when the relationship is one someone is the
    /// child in — the only kinds that can carry one.
    public bool ShowsPedigree => SelectedKind?.Value is RelationKind.Child or RelationKind.Parent
                                                       or RelationKind.Father or RelationKind.Mother;

    /// The facts read about the person this relationship is with;
    /// <see langword="null"/> until they are read.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComplete))]
    public partial RelativeFacts? Facts { get; set; }

    /// What the audit found with this row, in the order the screen shows it.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasErrors), nameof(HasMessages))]
    public partial IReadOnlyList<RelationMessage> Messages { get; set; } = [];

    /// Whether anything found is an error keeping the relationship from being saved.
    public bool HasErrors => Messages.Any(m => m.IsError);

    /// Whether there is anything to say about this row at all.
    public bool HasMessages => Messages.Count > 0;

    /// Whether the row is ready to send: everything asked of it has an answer.
    public bool IsComplete => SelectedKind is not null && Facts is not null;

    /// What reads back to the contributor for what an audit found. Core finds the
    /// problem; the surface decides what is written about it. <paramref name="subject"/>
    /// is what the page already called whoever this relationship is being added to;
    /// when it is <see langword="null"/> the person is brand new. Either way the
    /// sentence carries the person who would be wrong.
    public string Describe(RelationIssue issue, string selfSex, string? subject = null)
    {
        // Null when no kind is chosen yet, which makes self and sibling both false, so every
        // problem falls to the wording used for a parent-side relationship.
        var kind = SelectedKind?.Value;
        // True only for Child. Then the listed person is the child and whoever the page is adding
        // is the parent, so the sentences that start "Self" name them first.
        var self = kind == RelationKind.Child;

        // Sibling problems concern a parent the two people would share, so those sentences name
        // both the listed person and the subject.
        var sibling = kind == RelationKind.Sibling;
        // Name is always the listed person and never the subject. The sentences below keep that
        // roles order.
        var name = Name;
        // Two forms of the same fallback: themStart opens a sentence and them sits inside one. A
        // given subject is used as written in both.
        var them = subject ?? Texts.Relations.TheNewPerson;
        var themStart = subject ?? Texts.Relations.TheNewPersonStart;

        // Problems with no case here, including any added later, read as the general
        // cannot-be-saved sentence.
        return issue.Problem switch
        {
            RelationProblem.AlreadyAdded => Texts.Relations.AlreadyInList(name),
            RelationProblem.TooManyBirthParents
                => sibling ? Texts.Relations.SharedTooManyBirthParents(name, them)
                           : Texts.Relations.TooManyBirthParents(themStart),
            RelationProblem.TwoBirthFathers
                => sibling ? Texts.Relations.SharedTwoBirthFathers(name, them)
                           : Texts.Relations.TwoBirthFathers(themStart),
            RelationProblem.TwoBirthMothers
                => sibling ? Texts.Relations.SharedTwoBirthMothers(name, them)
                           : Texts.Relations.TwoBirthMothers(themStart),
            RelationProblem.ChildHasTwoParents => Texts.Relations.ChildHasTwoParents(name),
            RelationProblem.ChildHasParentOfSameSex
                => selfSex == "M" ? Texts.Relations.ChildHasBirthFather(name)
                                  : Texts.Relations.ChildHasBirthMother(name),
            RelationProblem.SiblingWithoutParents
                => subject is null ? Texts.Relations.SiblingWithoutParentsNew(name)
                                   : Texts.Relations.SiblingWithoutParents(name, them),
            RelationProblem.AlsoAParent => Texts.Relations.AlsoAParent(name, them),
            RelationProblem.ChildIsAncestor
                => subject is null ? Texts.Relations.ChildIsAncestorNew(name)
                                   : Texts.Relations.ChildIsAncestor(name, them),
            RelationProblem.ParentIsDescendant
                => sibling ? Texts.Relations.SiblingParentIsDescendant(name, them)
                           : Texts.Relations.ParentIsDescendant(name, them),
            RelationProblem.ParentBornAfterChild
                => self ? Texts.Relations.ChildBornBefore(name, them)
                        : sibling ? Texts.Relations.SiblingParentBornAfter(name, them)
                                  : Texts.Relations.ParentBornAfter(name, them),
            RelationProblem.SexDiffers
                => kind == RelationKind.Father ? Texts.Relations.RecordedAsFemale(name)
                                               : Texts.Relations.RecordedAsMale(name),
            RelationProblem.ParentTooYoung
                => self ? Texts.Relations.SelfTooYoung(themStart, 13, name)
                        : sibling ? Texts.Relations.SiblingParentTooYoung(name, 13, them)
                                  : Texts.Relations.ParentTooYoung(name, 13, them),
            RelationProblem.MotherTooOld
                => self ? Texts.Relations.SelfTooOld(themStart, 55, name)
                        : sibling ? Texts.Relations.SiblingMotherTooOld(name, 55, them)
                                  : Texts.Relations.MotherTooOld(name, 55, them),
            RelationProblem.MotherDiedBeforeBirth
                => self ? Texts.Relations.SelfDiedBefore(themStart, name)
                        : sibling ? Texts.Relations.SiblingMotherDiedBefore(name, them)
                                  : Texts.Relations.DiedBefore(name, them),
            RelationProblem.ParentDiedLongBeforeBirth
                => self ? Texts.Relations.SelfDiedLongBefore(themStart, name)
                        : sibling ? Texts.Relations.SiblingParentDiedLongBefore(name, them)
                                  : Texts.Relations.DiedLongBefore(name, them),
            _ => Texts.Relations.CannotBeSaved,
        };
    }

    /// The relationship this row stands for, ready to hand to Core's ready-check. Only
    /// meaningful once <see cref="IsComplete"/> is true.
    /// <exception cref="InvalidOperationException">The row is not complete.</exception>
    public RelationInput ToInput() => new(
        SelectedKind?.Value ?? throw new InvalidOperationException("No relationship is chosen."),
        Person.Id,
        ShowsPedigree ? SelectedPedigree!.Value : "BIRTH");

    /// Everything Core checks about this row together: what it would say, and what
    /// was read of the person it says it about. Only meaningful once <see
    /// cref="IsComplete"/> is true.
    /// <exception cref="InvalidOperationException">The row is not complete.</exception>
    public ProposedRelation ToProposed() => new(ToInput().Kind,
                                                ToInput().Pedigree,
                                                Facts ?? throw new InvalidOperationException("The person's facts are not read yet."));

    /// Removes this row from the set being saved.
    [RelayCommand]
    private void Remove() => _remove(this);
}
