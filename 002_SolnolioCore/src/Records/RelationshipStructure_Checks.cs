/*
 * Declares the kinds of relation one person can have to another and the problems found when
 * checking such a relation, from duplicate links and parent-count conflicts to impossible ancestry
 * and date clashes.
 */
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum RelationKind { Father, Mother, Parent, Child, Partner, Sibling }

public enum RelationProblem
{
    AlreadyAdded, TooManyBirthParents, TwoBirthFathers, TwoBirthMothers, ChildHasTwoParents,
    ChildHasParentOfSameSex, SiblingWithoutParents, AlsoAParent, ChildIsAncestor,
    ParentIsDescendant, ParentBornAfterChild, SexDiffers, ParentTooYoung, MotherTooOld,
    MotherDiedBeforeBirth, ParentDiedLongBeforeBirth,
}
