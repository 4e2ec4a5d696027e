using System.Runtime.InteropServices;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Data.Changes;

namespace Solnolio.Data.Records;

/// <summary>Writes the family of one adult: who they are parents of, who their parents are, who they are partners with. The
/// checking of those choices against the fixed rules lives in <see cref="RelationRules"/>; this class reads the tree into
/// that check and makes the change.</summary>
public static class RelationshipEditor
{
    /// <summary>Writes the people chosen in this batch as family of <c>personId</c>.</summary>
    /// <remarks>A sibling with recorded birth parents gives those parents to the person as well; a sibling without any is
    /// put in a sibling group with the person.</remarks>
    public static void Add(ChangeBuilder b, Guid personId, IReadOnlyList<RelationInput> relations)
    {
        // An empty batch is a no-op here, while Link refuses an empty choice; nothing is read or
        // marked changed.
        if (relations.Count == 0) return;
        // Every person and relative is checked to exist, and every given pedigree to be one on
        // offer, before the rule check reads any facts, so a bad identifier fails without a
        // partial write.
        RequirePerson(b, personId);
        foreach (var relation in relations)
        {
            // Relating a person to themself fails for any relation kind, before the tree is read.
            if (relation.PersonId == personId) throw new InvalidOperationException(Texts.Relations.SelfRelated);
            RequirePerson(b, relation.PersonId, Texts.Relations.RelativeGone);
            // Only a pedigree that was actually given is checked against the offered kinds; one
            // left unset is checked as BIRTH below.
            if (relation.HasPedigree && !Pedigrees.Offered.Contains(relation.Pedigree))
                throw new InvalidOperationException($"There is no kind of parent link '{relation.Pedigree}'.");
        }

        // The whole batch is judged in one RelationRules.Check call against the tree as it stands,
        // so rules that span several choices (two birth mothers, a relative chosen twice) see all
        // of them at once.
        var subject = ReadFacts(b, personId);
        // This list keeps the order of relations, one entry each; the Zip over the siblings below
        // depends on that pairing.
        var proposed = relations.Select(r => new ProposedRelation(r.Kind,
            r.HasPedigree ? r.Pedigree : "BIRTH", ReadFacts(b, r.PersonId))).ToList();
        // Only the first error is raised, and it is raised before any AddSubject or insert, so a
        // refused batch changes nothing.
        var issue = RelationRules.Check(subject, proposed, (ancestor, person) => IsAncestor(b, ancestor, person))
            .FirstOrDefault(i => i.IsError);
        if (issue != null) throw new InvalidOperationException(Message(issue.Problem));

        // The person is marked as changed only once the batch has passed the check.
        b.AddSubject("person", personId);
        // Parent links are written first, so sibling handling and the final PairBirthParents see
        // the new parents.
        foreach (var relation in relations.Where(r => r.IsParent)) AddParentLink(b, relation.PersonId, personId, relation.Pedigree);
        // Each sibling is paired with the facts read before any write, so its birth parents are
        // the ones it had when the batch was checked.
        foreach (var (sibling, facts) in relations.Zip(proposed).Where(p => p.Item1.Kind == RelationKind.Sibling).Select(p => (p.Item1, p.Item2.Person)))
        {
            b.AddSubject("person", sibling.PersonId);
            // A sibling with no birth parents gives nothing to inherit, so the two are joined
            // through a sibling group instead.
            if (facts.BirthParents.Count == 0) JoinSiblingGroup(b, personId, sibling.PersonId);
            else foreach (var parent in facts.BirthParents.Where(p => !Linked(b, p.Id, personId)))
                AddParentLink(b, parent.Id, personId, "BIRTH");
        }

        foreach (var relation in relations.Where(r => r.Kind == RelationKind.Partner))
        {
            // Unlike Couple, which returns an existing couple, naming an existing partner again in
            // a batch is refused.
            if (CoupleOf(b, personId, relation.PersonId) != null) throw new InvalidOperationException(Texts.Relations.AlreadyPartners);
            Couple(b, personId, relation.PersonId);
        }
        foreach (var relation in relations.Where(r => r.Kind == RelationKind.Child))
        {
            // The child link uses the person as parent; the pedigree is passed through as given.
            AddParentLink(b, personId, relation.PersonId, relation.Pedigree);
            // Once a child has two followed birth parents, those two are made a couple if they are
            // not one already.
            PairBirthParents(b, relation.PersonId);
        }
        // Runs last so parents gained through siblings are paired too.
        PairBirthParents(b, personId);
    }

    /// <summary>Adds a newly recorded person's family and makes the matching edits to people already recorded.</summary>
    /// <remarks>Each choice is checked the same way as in <see cref="Add"/>; a couple to complete gets this person on its
    /// empty side first.</remarks>
    public static void Link(ChangeBuilder b, RelativesLink link)
    {
        // Unlike Add, an empty choice is an error when linking a new person.
        if (link.Relations.Count == 0) throw new InvalidOperationException(Texts.Relations.NoOneChosen);
        RequirePerson(b, link.PersonId);
        // A sibling who is already grouped with the person, or whose every birth parent is already
        // the person's parent, is refused before anything is written.
        foreach (var other in link.Relations.Where(r => r.Kind == RelationKind.Sibling && r.PersonId != link.PersonId))
            if (AreSiblings(b, link.PersonId, other.PersonId)) throw new InvalidOperationException(Texts.Relations.AlreadySiblings);
        // The couple is completed before Add, so a partner choice or parent pairing in the same
        // batch finds the couple and does not record a second one.
        if (link.CompletesCouple is { } coupleId) CompleteCouple(b, coupleId, link.PersonId);
        Add(b, link.PersonId, link.Relations);
    }

    /// <summary>Puts this person on the empty side of a couple that has only one partner. The couple is placed after the
    /// new partner's other couples.</summary>
    public static void CompleteCouple(ChangeBuilder b, Guid coupleId, Guid partnerId)
    {
        RequirePerson(b, partnerId);
        var couple = b.Get("couple", coupleId);
        // A deleted couple counts as gone.
        if (couple == null || couple["deleted_at"] != null) throw new InvalidOperationException(Texts.Relations.FamilyGone);
        var one = couple["partner1_id"] as byte[];
        var two = couple["partner2_id"] as byte[];
        // Only a couple with one side empty can be completed.
        if (one != null && two != null) throw new InvalidOperationException(Texts.Relations.CoupleComplete);
        // The filled side is the existing partner.
        var otherId = Ids.FromBytes((one ?? two)!);
        if (otherId == partnerId) throw new InvalidOperationException(Texts.Relations.OwnPartner);
        // If the two already have another couple, completing this one would give them two, so it
        // is refused.
        if (CoupleOf(b, otherId, partnerId) != null) throw new InvalidOperationException(Texts.Relations.AlreadyPartners);

        // The new partner takes whichever side is empty.
        var side = one == null ? "partner1" : "partner2";
        b.AddSubject("couple", coupleId);
        b.AddSubject("person", otherId);
        b.AddSubject("person", partnerId);
        b.Update("couple", coupleId, new Dictionary<string, object?>
        {
            [side + "_id"] = partnerId, [side + "_order"] = NextOrder(CouplesOf(b, partnerId), partnerId),
        });
    }

    /// <summary>Whether the two already share a sibling group, or every birth parent of the sibling is already a parent
    /// of the person.</summary>
    private static bool AreSiblings(ChangeBuilder b, Guid personId, Guid siblingId)
    {
        // The person's group identifiers, so that a single shared group is enough to count as
        // siblings.
        var groups = b.FindLive("sibling_group_member", "person_id", personId)
                      .Select(m => Ids.FromBytes((byte[])m["group_id"])).ToHashSet();
        if (b.FindLive("sibling_group_member", "person_id", siblingId)
             .Any(m => groups.Contains(Ids.FromBytes((byte[])m["group_id"])))) return true;
        var parents = BirthParentIds(b, siblingId);
        // A sibling without birth parents never counts as a sibling through parents, since All
        // would be true of an empty list.
        return parents.Count > 0 && parents.All(p => Linked(b, p, personId));
    }

    /// <summary>Records a couple for two people. Their children are not named here.</summary>
    /// <returns>the couple's identifier, so a caller can hang a note or detail off it.</returns>
    /// <remarks>Re-running for a pair already together leaves the one couple there.</remarks>
    public static Guid Couple(ChangeBuilder b, Guid personId, Guid partnerId, string coupleType = "unknown")
    {
        if (partnerId == personId) throw new InvalidOperationException(Texts.Relations.OwnPartner);
        // Returns the existing couple in either partner order, without marking anyone as changed.
        if (CoupleOf(b, personId, partnerId) is { } existing) return existing;
        b.AddSubject("person", personId);
        b.AddSubject("person", partnerId);
        var id = b.Insert("couple", new Dictionary<string, object?>
        {
            ["partner1_id"] = personId, ["partner2_id"] = partnerId, ["couple_type"] = coupleType,
            ["partner1_order"] = NextOrder(CouplesOf(b, personId), personId), ["partner2_order"] = NextOrder(CouplesOf(b, partnerId), partnerId),
        });
        b.AddSubject("couple", id);
        return id;
    }

    /// <summary>Orders the listed children within one family, on each parent's link with each child.</summary>
    /// <param name="parents">the parents whose link with each child carries the order.</param>
    /// <param name="children">the children, in order.</param>
    public static void SetChildOrder(ChangeBuilder b, IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children)
        => WriteChildOrder(b, parents, children, place => place);

    /// <summary>Takes away the given children's orders within one family: their siblings keep theirs.</summary>
    public static void ClearChildOrder(ChangeBuilder b, IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children)
        => WriteChildOrder(b, parents, children, _ => null);

    /// <summary>Writes a child's place with each of the parents. All links are looked up first, so a child missing from
    /// the family fails the call before anything is written.</summary>
    private static void WriteChildOrder(ChangeBuilder b, IReadOnlyList<Guid> parents, IReadOnlyList<Guid> children, Func<long, long?> value)
    {
        // With no parents nothing could carry the order, and a repeated parent or child would get
        // two writes or two places.
        if (parents.Count == 0 || parents.Distinct().Count() != parents.Count || children.Distinct().Count() != children.Count)
            throw new ArgumentException("A family's parents and children are each listed once.");
        // One list of links per child, holding the child's link with each parent that has one.
        var rows = children.Select(child => parents.SelectMany(parent => b.FindLive("parent_child",
            new[] { ("parent_id", (object)parent), ("child_id", child) })).ToList()).ToList();
        // A child linked to none of the given parents fails here, before any write; a child linked
        // to only some of them still passes.
        if (rows.Any(l => l.Count == 0)) throw new InvalidOperationException(Texts.Relations.ChildNotInFamily);
        foreach (var parent in parents) b.AddSubject("person", parent);
        for (var place = 0; place < children.Count; place++)
            foreach (var row in rows[place]) b.Update("parent_child", row["id"]!, "child_order", value(place));
    }

    /// <summary>What the relationship check needs to know about one person.</summary>
    /// <remarks>The parents are this person's birth parents; their sex and dates of life are what the checks work with.</remarks>
    public static RelativeFacts ReadFacts(ChangeBuilder b, Guid personId)
    {
        // Only followed BIRTH links to live people count as parents for the checks.
        var birthParents = BirthParentIds(b, personId)
            .Select(id => new RelativeParent(id, Sex(b, id), Life(b, id))).ToList();
        return new RelativeFacts(personId, Sex(b, personId), Life(b, personId), birthParents);
    }

    /// <summary>Whether <paramref name="ancestorId"/> is among <paramref name="personId"/>'s parents, their parents, and so
    /// on — so a person cannot be recorded as their own ancestor.</summary>
    public static bool IsAncestor(ChangeBuilder b, Guid ancestorId, Guid personId)
    {
        // The person is seeded into seen so a loop in the links cannot enqueue them again; seen
        // stops any cycle from looping forever.
        var seen = new HashSet<Guid> { personId };
        var queue = new Queue<Guid>([personId]);
        while (queue.TryDequeue(out var id))
            foreach (var row in b.FindLive("parent_child", "child_id", id))
            {
                // Disproven links are not followed, so a disproven link cannot make someone an
                // ancestor.
                if (row["status"] as string == "DISPROVEN") continue;
                var parent = Ids.FromBytes((byte[])row["parent_id"]!);
                // Returns at the first match, breadth first, without walking the rest of the tree.
                if (parent == ancestorId) return true;
                if (seen.Add(parent)) queue.Enqueue(parent);
            }
        return false;
    }

    /// <summary>A check's own wording, in the interface's.</summary>
    private static string Message(RelationProblem problem) => problem switch
    {
        RelationProblem.AlreadyAdded => Texts.Relations.ChosenTwice,
        RelationProblem.TooManyBirthParents => Texts.Relations.RuleTooManyBirthParents,
        RelationProblem.TwoBirthFathers => Texts.Relations.RuleTwoBirthFathers,
        RelationProblem.TwoBirthMothers => Texts.Relations.RuleTwoBirthMothers,
        RelationProblem.ChildHasTwoParents => Texts.Relations.RuleChildHasTwoParents,
        RelationProblem.ChildHasParentOfSameSex => Texts.Relations.RuleChildHasParentOfSameSex,
        RelationProblem.SiblingWithoutParents => Texts.Relations.RuleSiblingWithoutParents,
        RelationProblem.AlsoAParent => Texts.Relations.RuleAlsoAParent,
        RelationProblem.ParentIsDescendant or RelationProblem.ChildIsAncestor => Texts.Relations.RuleOwnAncestor,
        RelationProblem.ParentBornAfterChild => Texts.Relations.RuleParentBornAfterChild,
        _ => Texts.Relations.RulesCannotBeSaved,
    };

    /// <summary>Changes a parent link's kind and status, its citations and tasks, and records a reason as a note.</summary>
    public static void ChangeLink(ChangeBuilder b, Guid linkId, ParentLinkChange change)
    {
        // A missing or deleted link fails before anything else is read.
        var old = RequireLink(b, linkId);
        var parentId = Ids.FromBytes((byte[])old["parent_id"]!);
        var childId = Ids.FromBytes((byte[])old["child_id"]!);
        var oldPedigree = (string)old["pedigree"]!;
        var oldStatus = old["status"] as string;
        // An unchanged pedigree is accepted even if it is no longer on offer.
        if (change.Pedigree != oldPedigree && !Pedigrees.Offered.Contains(change.Pedigree))
            throw new InvalidOperationException($"There is no kind of parent link '{change.Pedigree}'.");
        var status = change.Status;
        if (status != null && !LinkStatuses.All.Contains(status))
            throw new InvalidOperationException($"There is no link status '{status}'.");
        // The rules are only checked again when the link becomes followed, or turns into BIRTH
        // while it stays followed. A change that leaves an already-followed link as it was, or
        // unfollows it, skips the check.
        var followed = LinkStatuses.IsFollowed(change.Status) && (!LinkStatuses.IsFollowed(oldStatus) || (change.Pedigree == "BIRTH" && oldPedigree != "BIRTH"));
        if (followed)
        {
            var proposed = new ProposedRelation(RelationKind.Child, change.Pedigree, ReadFacts(b, childId));
            var issue = RelationRules.Check(ReadFacts(b, parentId), [proposed], (ancestor, person) => IsAncestor(b, ancestor, person))
                .FirstOrDefault(i => i.IsError);
            if (issue != null) throw new InvalidOperationException(Message(issue.Problem));
        }
        // The check comes first, so a refused change marks nothing as changed.
        LinkSubjects(b, linkId, parentId, childId);
        b.Update("parent_child", linkId, new Dictionary<string, object?>
        {
            ["pedigree"] = change.Pedigree, ["status"] = change.Status,
        });
        // A link that became a followed birth link may complete a pair of birth parents.
        if (followed) PairBirthParents(b, childId);
        // A null list leaves citations or tasks untouched; an empty list clears them.
        if (change.Citations is { } citations) CitationEditor.Sync(b, "parent_child", linkId, citations);
        if (change.Tasks is { } tasks) SetTasks(b, "parent_child", linkId, tasks);
        // The note is added after SetTasks, so it carries the tasks as they now stand.
        if (!string.IsNullOrWhiteSpace(change.Reason)) NoteEditor.Add(b, "parent_child", linkId,
            new NoteInput("analysis", change.Reason, TasksOf(b, "parent_child", linkId)));
    }

    /// <summary>Changes a couple's kind and status, its citations and tasks, and records a reason as a note.</summary>
    public static void ChangeCouple(ChangeBuilder b, Guid coupleId, CoupleChange change)
    {
        var old = RequireCouple(b, coupleId);
        if (!CoupleTypes.All.Contains(change.CoupleType))
            throw new InvalidOperationException($"There is no kind of couple '{change.CoupleType}'.");
        var status = change.Status;
        // A status must be one of the chosen couple statuses; a null status is allowed and clears
        // it.
        if (status != null && !CoupleStatuses.Chosen.Contains(status))
            throw new InvalidOperationException($"There is no couple status '{status}'.");
        CoupleSubjects(b, coupleId, old);
        b.Update("couple", coupleId, new Dictionary<string, object?>
        {
            ["couple_type"] = change.CoupleType, ["status"] = change.Status,
        });
        if (change.Citations is { } citations) CitationEditor.Sync(b, "couple", coupleId, citations);
        if (change.Tasks is { } tasks) SetTasks(b, "couple", coupleId, tasks);
        if (!string.IsNullOrWhiteSpace(change.Reason)) NoteEditor.Add(b, "couple", coupleId,
            new NoteInput("analysis", change.Reason, TasksOf(b, "couple", coupleId)));
    }

    /// <summary>Deletes a couple together with its event participations.</summary>
    public static void RemoveCouple(ChangeBuilder b, Guid coupleId)
    {
        var old = RequireCouple(b, coupleId);
        CoupleSubjects(b, coupleId, old);
        // Participations are removed first, so none is left pointing at a deleted couple.
        foreach (var participant in b.FindLive("event_participant", "couple_id", coupleId)) PersonEditor.RemoveParticipation(b, participant);
        RecordDeletion.DeleteRecord(b, "couple", coupleId);
    }

    private static IReadOnlyDictionary<string, object?> RequireCouple(ChangeBuilder b, Guid coupleId)
    {
        var row = b.Get("couple", coupleId);
        if (row == null || row["deleted_at"] != null) throw new InvalidOperationException(Texts.Couples.CoupleGone);
        // A locked couple cannot be changed or removed.
        if ((long)row["locked"]! == 1) throw new InvalidOperationException(Texts.Couples.Locked);
        return row;
    }

    private static void CoupleSubjects(ChangeBuilder b, Guid coupleId, IReadOnlyDictionary<string, object?> couple)
    {
        b.AddSubject("couple", coupleId);
        // A one-sided couple marks only its existing partner.
        foreach (var partner in new[] { couple["partner1_id"], couple["partner2_id"] }.OfType<byte[]>())
            b.AddSubject("person", Ids.FromBytes(partner));
    }

    /// <summary>Deletes the parent link and, of the couples it leaves loose, the ones listed in <paramref name="couples"/>.</summary>
    public static void RemoveLink(ChangeBuilder b, Guid linkId, IReadOnlyCollection<Guid> couples)
    {
        var old = RequireLink(b, linkId);
        // The loose couples are worked out before the link is deleted, because LooseCouplesOf
        // reads the link and fails once it is gone. The work is skipped when no couple is listed.
        var loose = couples.Count == 0 ? Array.Empty<LooseCouple>() : LooseCouplesOf(b, linkId);
        LinkSubjects(b, linkId, Ids.FromBytes((byte[])old["parent_id"]!), Ids.FromBytes((byte[])old["child_id"]!));
        RecordDeletion.DeleteRecord(b, "parent_child", linkId);
        // Only couples that are both loose and listed are deleted; a listed couple that is not
        // loose is left alone.
        foreach (var couple in loose.Where(c => couples.Contains(c.CoupleId)))
        {
            b.AddSubject("couple", couple.CoupleId);
            b.AddSubject("person", couple.PartnerId);
            RecordDeletion.DeleteRecord(b, "couple", couple.CoupleId);
        }
    }

    /// <summary>The couples the link's parent would have left loose once the link is taken away: couples of unknown kind
    /// with another parent of the child that have no event participations, references or tasks, and no other child the
    /// two share.</summary>
    public static IReadOnlyList<LooseCouple> LooseCouplesOf(ChangeBuilder b, Guid linkId)
    {
        var old = RequireLink(b, linkId);
        var parentId = Ids.FromBytes((byte[])old["parent_id"]!);
        var childId = Ids.FromBytes((byte[])old["child_id"]!);
        // The parent's other children; a couple that shares one of them still has a purpose.
        var towards = ChildrenOf(b, parentId);
        towards.Remove(childId);
        var result = new List<LooseCouple>();
        // Distinct, so a parent linked twice to the child is looked at once.
        foreach (var other in b.FindLive("parent_child", "child_id", childId).Select(l => Ids.FromBytes((byte[])l["parent_id"]!)).Distinct())
        {
            if (other == parentId) continue;
            var couple = CouplesOf(b, parentId).FirstOrDefault(row => IsPartner(row, other));
            // Only couples of unknown kind count as loose; a couple of any declared kind is kept.
            if (couple is not { } row || row["couple_type"] as string != "unknown") continue;
            var coupleId = (byte[])row["id"]!;
            // A couple with events, references, tasks or another shared child is not loose.
            if (b.FindLive("event_participant", "couple_id", coupleId).Count > 0 || RecordDeletion.HasReferences(b, "couple", coupleId)
                || b.FindLive("research_task_ref", ("entity_type", "couple"), ("entity_id", coupleId)).Count > 0
                || ChildrenOf(b, other).Overlaps(towards)) continue;
            result.Add(new LooseCouple(Ids.FromBytes(coupleId), other));
        }
        return result;
    }

    private static IReadOnlyDictionary<string, object?> RequireLink(ChangeBuilder b, Guid linkId)
    {
        var row = b.Get("parent_child", linkId);
        if (row == null || row["deleted_at"] != null) throw new InvalidOperationException(Texts.Links.LinkGone);
        return row;
    }

    private static void LinkSubjects(ChangeBuilder b, Guid linkId, Guid parentId, Guid childId)
    {
        b.AddSubject("parent_child", linkId);
        b.AddSubject("person", parentId);
        b.AddSubject("person", childId);
    }

    /// <summary>The children a person is linked to as parent.</summary>
    private static HashSet<Guid> ChildrenOf(ChangeBuilder b, Guid parentId)
    {
        var children = new HashSet<Guid>();
        foreach (var link in b.FindLive("parent_child", "parent_id", parentId)) children.Add(Ids.FromBytes((byte[])link["child_id"]!));
        return children;
    }

    /// <summary>A record's tasks, in link order.</summary>
    private static List<Guid> TasksOf(ChangeBuilder b, string table, Guid id)
        => b.FindLive("research_task_ref", ("entity_type", table), ("entity_id", id)).Select(r => Ids.FromBytes((byte[])r["task_id"]!)).ToList();

    /// <summary>Brings a record's tasks to the listed ones. Writes only the difference: the others stay linked
    /// and keep their metadata.</summary>
    private static void SetTasks(ChangeBuilder b, string table, Guid id, IReadOnlyList<Guid> tasks)
    {
        // Only the difference is written, so links that stay keep their own rows and metadata.
        var wanted = tasks.ToHashSet();
        var linked = new HashSet<Guid>();
        foreach (var row in b.FindLive("research_task_ref", ("entity_type", table), ("entity_id", id)))
        {
            var task = Ids.FromBytes((byte[])row["task_id"]!);
            linked.Add(task);
            if (!wanted.Contains(task))
            {
                b.Delete("research_task_ref", row["id"]!);
                b.AddSubject("research_task", task);
            }
        }
        // Distinct, so a task listed twice is inserted once.
        foreach (var task in tasks.Distinct().Where(t => !linked.Contains(t)))
        {
            var row = b.Get("research_task", task);
            // A task that is missing or deleted fails with wording that fits the record kind.
            if (row == null || row["deleted_at"] != null) throw new InvalidOperationException(table == "couple" ? Texts.Couples.TaskGone : Texts.Links.TaskGone);
            b.Insert("research_task_ref", new Dictionary<string, object?> { ["task_id"] = task, ["entity_type"] = table, ["entity_id"] = id });
            b.AddSubject("research_task", task);
        }
    }

    private static void AddParentLink(ChangeBuilder b, Guid parentId, Guid childId, string pedigree)
    {
        // The same parent may not be linked to the same child twice, whatever the pedigree.
        if (Linked(b, parentId, childId)) throw new InvalidOperationException(Texts.Relations.AlreadyParentAndChild);
        b.AddSubject("person", parentId);
        b.AddSubject("person", childId);
        b.Insert("parent_child", new Dictionary<string, object?> { ["parent_id"] = parentId, ["child_id"] = childId, ["pedigree"] = pedigree });
    }

    private static void PairBirthParents(ChangeBuilder b, Guid childId)
    {
        // Only exactly two birth parents are paired; one, or three or more, leaves the couples as
        // they are.
        if (BirthParentIds(b, childId) is { Count: 2 } parents && CoupleOf(b, parents[0], parents[1]) == null)
            Couple(b, parents[0], parents[1]);
    }

    /// <summary>Puts the person in the sibling's group, or in a new group with the sibling when the sibling has none.
    /// A person already in the group is left as they are.</summary>
    private static void JoinSiblingGroup(ChangeBuilder b, Guid personId, Guid siblingId)
    {
        // Only the sibling's first group is used when the sibling is in several.
        var existing = b.FindLive("sibling_group_member", "person_id", siblingId).FirstOrDefault();
        if (existing == null)
        {
            // The sibling takes order 0 in a new group and the person order 1.
            var groupId = b.Insert("sibling_group", new Dictionary<string, object?> { ["sibling_kind"] = "full" });
            b.Insert("sibling_group_member", new Dictionary<string, object?> { ["group_id"] = groupId, ["person_id"] = siblingId, ["sort_order"] = 0L });
            b.Insert("sibling_group_member", new Dictionary<string, object?> { ["group_id"] = groupId, ["person_id"] = personId, ["sort_order"] = 1L });
            return;
        }
        var group = (byte[])existing["group_id"]!;
        var members = b.FindLive("sibling_group_member", "group_id", group);
        // A person already in the group is not added a second time.
        if (members.Any(m => m["person_id"] is byte[] p && Ids.FromBytes(p) == personId)) return;
        b.Insert("sibling_group_member", new Dictionary<string, object?>
        {
            ["group_id"] = group, ["person_id"] = personId, ["sort_order"] = members.Max(m => (long)m["sort_order"]!) + 1,
        });
    }

    private static bool Linked(ChangeBuilder b, Guid parentId, Guid childId)
        => b.FindLive("parent_child", ("parent_id", parentId), ("child_id", childId)).Count > 0;

    /// <summary>The parents linked to the child by a followed <c>BIRTH</c> link, recorded people only.</summary>
    private static List<Guid> BirthParentIds(ChangeBuilder b, Guid childId)
        => b.FindLive("parent_child", "child_id", childId)
            .Where(l => l["pedigree"] as string == "BIRTH" && LinkStatuses.IsFollowed(l["status"] as string))
            .Select(l => Ids.FromBytes((byte[])l["parent_id"]!))
            .Where(id => IsPerson(b, id)).Distinct().ToList();

    /// <summary>
    /// A person with no row or no sex counts as "U".
    /// </summary>
    private static string Sex(ChangeBuilder b, Guid personId) => b.Get("person", personId)?["sex"] as string ?? "U";

    /// <summary>Birth and death from the vital events the person is principal in.</summary>
    private static LifeDates Life(ChangeBuilder b, Guid personId)
    {
        var events = b.FindLive("event_participant", "person_id", personId)
            .Where(p => p["role"] as string == "_PRIN")
            .Select(p => (P: p, E: b.Get("event", p["event_id"])))
            .Where(e => e.E is { } row && row["deleted_at"] == null && row["occurred"] is long and 1 && VitalEvents.AllTypes.Contains((string?)row["event_type"]))
            .Select(e => (e.P, E: e.E!)).ToList();
        var birth = VitalEvents.PickBirth(events, Candidate);
        var death = VitalEvents.PickDeath(events, Candidate);
        // Birth gives a date range and whether it was described; death gives only its latest date.
        return LifeDates.From(Int(birth?.Item1.E["date_min"]), Int(birth?.Item1.E["date_max"]), birth?.Item2 ?? false, Int(death?.Item1.E["date_max"]));
    }

    /// <summary>What the choice of a birth or death looks at in one participation and its event.</summary>
    private static VitalCandidate Candidate((IReadOnlyDictionary<string, object?> P, IReadOnlyDictionary<string, object?> E) e)
    {
        var type = (string)e.E["event_type"]!;
        var described = e.E["date_value"] != null || e.E["date_phrase"] != null;
        var marked = e.P["is_preferred"];
        return new VitalCandidate(type, described, marked is long and 1, Int(e.E["date_sort"]));
    }

    /// <summary>
    /// Any value that is not a long, including null, becomes null.
    /// </summary>
    private static int? Int(object? value) => value is long l ? (int)l : null;

    /// <summary>The couple of exactly these two, whichever of them was listed first.</summary>
    private static Guid? CoupleOf(ChangeBuilder b, Guid a, Guid c)
        => CouplesOf(b, a).FirstOrDefault(row => IsPartner(row, c)) is { } couple ? Ids.FromBytes((byte[])couple["id"]!) : null;

    private static List<IReadOnlyDictionary<string, object?>> CouplesOf(ChangeBuilder b, Guid personId)
    {
        var asFirst = b.FindLive("couple", "partner1_id", personId);
        var asSecond = b.FindLive("couple", "partner2_id", personId);
        var all = new List<IReadOnlyDictionary<string, object?>>(asFirst.Count + asSecond.Count);
        // SetCount sizes the list so the span can be filled by index; both loops together fill
        // every slot.
        CollectionsMarshal.SetCount(all, asFirst.Count + asSecond.Count);
        var rows = CollectionsMarshal.AsSpan(all);
        var i = 0;
        foreach (var row in asFirst) rows[i++] = row;
        foreach (var row in asSecond) rows[i++] = row;
        return all;
    }

    private static bool IsPartner(IReadOnlyDictionary<string, object?> couple, Guid personId)
        => new[] { couple["partner1_id"], couple["partner2_id"] }.OfType<byte[]>().Any(p => Ids.FromBytes(p) == personId);

    /// <summary>Places a partner at the end of the ones they already have.</summary>
    private static long NextOrder(List<IReadOnlyDictionary<string, object?>> couples, Guid personId)
        => couples.Count == 0 ? 0 : couples.Max(c =>
            (long)((c["partner1_id"] as byte[]) is { } one && Ids.FromBytes(one) == personId ? c["partner1_order"]! : c["partner2_order"]!)) + 1;

    private static bool IsPerson(ChangeBuilder b, Guid personId)
    {
        var row = b.Get("person", personId);
        // Only rows of kind "person" that are not deleted count as recorded people.
        return row != null && row["deleted_at"] == null && row["kind"] as string == "person";
    }

    /// <summary>Fails unless the person is recorded and not deleted.</summary>
    private static void RequirePerson(ChangeBuilder b, Guid personId, string? message = null)
    {
        if (!IsPerson(b, personId)) throw new InvalidOperationException(message ?? Texts.Edit.PersonGone);
    }
}
