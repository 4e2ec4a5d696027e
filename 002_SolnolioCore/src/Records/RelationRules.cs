namespace Solnolio.Core.Records;

/// <summary>The link between two people, from either end, and what follows on from it.</summary>
public static class RelationRules
{
    /// <summary>
    /// Whether a problem blocks a save; a warning describes a fact that can stand.
    /// </summary>
    public static bool IsError(RelationProblem problem) => problem < RelationProblem.ParentTooYoung;

    /// <summary>
    /// What is wrong with the lines, or missing.
    /// </summary>
    /// <param name="isAncestor">
    /// Whether the first person is an ancestor of the second — pedigrees can have pedigree
    /// collapse, so this is a question for the records, not arithmetic.  Without it the
    /// descendant tests are not made.
    /// </param>
    public static IReadOnlyList<RelationIssue> Check(
        RelativeFacts self,
        IReadOnlyList<ProposedRelation> relations,
        Func<Guid, Guid, bool>? isAncestor = null)
    {
        List<RelationIssue> issues = [];

        // A row whose person already appeared earlier is flagged once as AlreadyAdded and left out
        // of every later test; the first occurrence is kept.
        List<int> unique = [.. Enumerable.Range(0, relations.Count).Where(i => !IsRepeat(relations, i, issues))];

        foreach (int i in unique)
        {
            ProposedRelation r = relations[i];

            // An unknown or other sex never conflicts with the role given.
            if ((r.Kind == RelationKind.Father && r.Person.Sex == "F")
                || (r.Kind == RelationKind.Mother && r.Person.Sex == "M"))
            {
                issues.Add(new(i, RelationProblem.SexDiffers));
            }
        }

        // Parents are gathered before children, so the child tests can see every birth parent this
        // set would give the asker.
        List<NewParent> parents = CheckParents(self, relations, unique, isAncestor, issues);

        CheckChildren(self, relations, unique, parents, isAncestor, issues);

        return issues;
    }

    /// <summary>Whether the first person was born no later than the second could be.</summary>
    public static bool BornAfter(LifeDates parent, LifeDates child)
        => parent.BirthMin is int min && child.BirthMax is int max && min >= max;

    /// <summary>
    /// The facts about the birth itself: whether one could have been the parent of the
    /// other, and how long each lived around it.
    /// </summary>
    public static IReadOnlyList<RelationProblem> CheckBirthLink(
        string parentSex, LifeDates parent, LifeDates child)
    {
        List<RelationIssue> issues = [];

        CheckBirth(parentSex, parent, child, 0, null, issues);

        return [.. issues.Select(i => i.Problem)];
    }

    private static List<NewParent> CheckParents(
        RelativeFacts self,
        IReadOnlyList<ProposedRelation> relations,
        List<int> rows,
        Func<Guid, Guid, bool>? isAncestor,
        List<RelationIssue> issues)
    {
        // The asker's own parents first, so a new parent has something to be checked against.
        List<NewParent> parents = [.. self.BirthParents.Select(p => new NewParent(p.Id, p.Sex, p.Life, -1,
            ThroughSibling: false))];

        // Parents given directly are taken before those reached through siblings, so a direct
        // parent claims a place first and the sibling's copy only merges into it.
        foreach (int i in rows.Where(i => relations[i].Input.IsParent)
            .Concat(rows.Where(i => relations[i].Kind == RelationKind.Sibling)))
        {
            ProposedRelation r = relations[i];

            if (r.Kind == RelationKind.Sibling)
            {
                foreach (RelativeParent p in r.Person.BirthParents)
                {
                    Gain(parents, new(p.Id, p.Sex, p.Life, i, ThroughSibling: true), issues);
                }

                continue;
            }

            // Only a birth pedigree takes one of the two birth-parent places; other pedigrees are
            // skipped here.
            if (r.Pedigree == "BIRTH")
            {
                Gain(parents, new(r.Person.Id, EffectiveSex(r), r.Person.Life, i,
                    ThroughSibling: false), issues);
            }
        }

        // A sibling with no birth parents is flagged only when some parent exists, from the asker
        // or from another row.
        foreach (int i in rows.Where(i => relations[i].Kind == RelationKind.Sibling
            && relations[i].Person.BirthParents.Count == 0))
        {
            // The others in this set might give them parents.
            if (parents.Count > 0)
            {
                issues.Add(new(i, RelationProblem.SiblingWithoutParents));
            }
        }

        // A relation not given as a parent who is one already, through a sibling.
        foreach (int i in rows.Where(i => !relations[i].Input.IsParent))
        {
            if (parents.Any(p => p.ThroughSibling && p.Id == relations[i].Person.Id))
            {
                issues.Add(new(i, RelationProblem.AlsoAParent));
            }
        }

        if (isAncestor is not null)
        {
            foreach (int i in rows.Where(i => relations[i].Input.IsParent
                || relations[i].Kind == RelationKind.Sibling))
            {
                IEnumerable<Guid> parentsGiven = relations[i].Kind == RelationKind.Sibling
                    ? relations[i].Person.BirthParents.Select(p => p.Id)
                    : [relations[i].Person.Id];

                // A parent, or a sibling's parent, who is a descendant of the asker.
                if (parentsGiven.Any(id => isAncestor(self.Id, id)))
                {
                    issues.Add(new(i, RelationProblem.ParentIsDescendant));
                }
            }
        }

        // The asker's own parents have row -1 and were checked before; only parents gained from
        // this set are tested against the asker's birth.
        foreach (NewParent p in parents.Where(p => p.Row >= 0))
        {
            // A parent reached through a sibling carries its id so the problem can say which of
            // the sibling's parents it concerns.
            CheckBirth(p.Sex, p.Life, self.Life, p.Row, p.ThroughSibling ? p.Id : null, issues);
        }

        return parents;
    }

    private static void Gain(List<NewParent> parents, NewParent parent, List<RelationIssue> issues)
    {
        // Already a parent — give it this one's sex if its own is not known.
        int at = parents.FindIndex(p => p.Id == parent.Id);

        if (at >= 0)
        {
            // An existing parent is never refused for a clash; its sex is only filled in when it
            // had none.
            if (parents[at].Sex is not ("M" or "F"))
            {
                parents[at] = parents[at] with { Sex = parent.Sex };
            }

            return;
        }

        // Two places are already taken, so anything new is one too many, whatever its sex.
        if (parents.Count >= 2)
        {
            // Add rather than a plain list add, so one sibling row with several extra parents
            // reports the problem once.
            Add(issues, parent.Row, RelationProblem.TooManyBirthParents);

            return;
        }

        // A parent with unknown sex is accepted alongside any other, since there is nothing to
        // clash with.
        if (parent.Sex is "M" or "F" && parents.Any(p => p.Sex == parent.Sex))
        {
            Add(issues, parent.Row, parent.Sex == "M" ? RelationProblem.TwoBirthFathers
                : RelationProblem.TwoBirthMothers);

            return;
        }

        parents.Add(parent);
    }

    private static void CheckChildren(
        RelativeFacts self,
        IReadOnlyList<ProposedRelation> relations,
        List<int> rows,
        List<NewParent> parents,
        Func<Guid, Guid, bool>? isAncestor,
        List<RelationIssue> issues)
    {
        foreach (int i in rows.Where(i => relations[i].Kind == RelationKind.Child))
        {
            RelativeFacts child = relations[i].Person;

            // The child is already a parent of the asker, or an ancestor of the asker
            // or of one of the asker's parents.
            if (parents.Any(p => p.Id == child.Id && !p.ThroughSibling)
                || (isAncestor is not null && (isAncestor(child.Id, self.Id)
                    || parents.Any(p => isAncestor(child.Id, p.Id)))))
            {
                issues.Add(new(i, RelationProblem.ChildIsAncestor));

                continue;
            }

            // Only a birth link is checked against the child's other birth parents.
            if (relations[i].Pedigree != "BIRTH")
            {
                continue;
            }

            // The asker is left out, so a child already linked to the asker is not counted twice.
            List<RelativeParent> otherParents = [.. child.BirthParents.Where(p => p.Id != self.Id)];

            // Two other birth parents leave no place for the asker.
            if (otherParents.Count >= 2)
            {
                issues.Add(new(i, RelationProblem.ChildHasTwoParents));

                continue;
            }

            if (self.Sex is "M" or "F" && otherParents.Any(p => p.Sex == self.Sex))
            {
                issues.Add(new(i, RelationProblem.ChildHasParentOfSameSex));

                continue;
            }

            // Only a child that passed every earlier test gets the date checks, with the asker as
            // the parent.
            CheckBirth(self.Sex, self.Life, child.Life, i, null, issues);
        }
    }

    private static void CheckBirth(
        string parentSex,
        LifeDates parent,
        LifeDates child,
        int row,
        Guid? through,
        List<RelationIssue> issues)
    {
        // If the parent was born after the child, the age tests would only repeat the same fault,
        // so they are skipped.
        if (BornAfter(parent, child))
        {
            issues.Add(new(row, RelationProblem.ParentBornAfterChild, through));

            return;
        }

        // Uses the widest gap the dates allow, so the warning only fires when even the most
        // generous reading is under 13 years.
        if (child.BirthMax is int childLatest && parent.BirthMin is int earliest
            && Years(earliest, childLatest) < 13)
        {
            issues.Add(new(row, RelationProblem.ParentTooYoung, through));
        }

        // Uses the narrowest gap, so a mother is only called too old when every reading of the
        // dates is over 55.
        if (parentSex == "F" && child.BirthMin is int childEarliest
            && parent.BirthMax is int latest
            && Years(latest, childEarliest) > 55)
        {
            issues.Add(new(row, RelationProblem.MotherTooOld, through));
        }

        if (child.BirthMin is int birth && parent.DeathMax is int death && death < birth)
        {
            // A father may die up to a year before the birth; a mother not at all.
            if (Years(death, birth) >= 1)
            {
                issues.Add(new(row, RelationProblem.ParentDiedLongBeforeBirth, through));
            }
            else if (parentSex == "F")
            {
                issues.Add(new(row, RelationProblem.MotherDiedBeforeBirth, through));
            }
        }
    }

    /// <summary>
    /// Dates are numbers in yyyymmdd form, so whole years fall out of the difference divided by
    /// 10000; 20010315 - 19880401 = 129914 gives 12.
    /// </summary>
    private static int Years(int from, int to) => (to - from) / 10000;

    private static bool IsRepeat(IReadOnlyList<ProposedRelation> relations, int i, List<RelationIssue> issues)
    {
        // Only earlier rows are compared, so the first of a repeated person is never flagged.
        for (int j = 0; j < i; j++)
        {
            if (relations[j].Person.Id == relations[i].Person.Id)
            {
                issues.Add(new(i, RelationProblem.AlreadyAdded));

                return true;
            }
        }

        return false;
    }

    /// <summary>The sex of a birth parent, from the sex given or the role taken.</summary>
    private static string EffectiveSex(ProposedRelation r) =>
        r.Person.Sex is "M" or "F" ? r.Person.Sex
        : r.Kind == RelationKind.Father ? "M" : r.Kind == RelationKind.Mother ? "F" : r.Person.Sex;

    /// <summary>
    /// Skips a problem already reported for the same row.
    /// </summary>
    private static void Add(List<RelationIssue> issues, int row, RelationProblem problem)
    {
        if (!issues.Any(x => x.Row == row && x.Problem == problem))
        {
            issues.Add(new(row, problem));
        }
    }

    /// <summary>A parent at this end of the lines.</summary>
    private sealed record NewParent(Guid Id, string Sex, LifeDates Life, int Row, bool ThroughSibling);
}
