/*
 * Keeps a family tree as parallel arrays indexed by integer node numbers, with dictionaries
 * mapping person, link, couple, sibling-group and member ids onto those nodes. Edits arrive
 * through GraphEditor inside Edit, which holds the write lock while SetPerson, SetParentLink,
 * SetCouple and the sibling-group methods patch the arrays. Every public query runs inside Read
 * under the read lock. Parent and child adjacency are kept as mirrored lists of Link entries, and
 * each sibling group becomes two virtual nodes that act as extra parents of every member. Walks
 * record visited nodes in a pooled byte buffer and use Follows to decide which links count.
 */
using System.Buffers;

namespace Solnolio.Graph;

/// <summary>
/// An in-memory family graph of people, parent links, couples and sibling groups.
/// </summary>
public sealed class FamilyGraph : IDisposable
{
    /// <summary>
    /// Starting length of every per-node array. Allocate doubles them all together, so the 1025th
    /// node grows each array to 2048.
    /// </summary>
    private const int Capacity = 1024;
    /// <summary>
    /// One editor is made per graph and handed to every Edit callback.
    /// </summary>
    private readonly GraphEditor _editor;
    private readonly ReaderWriterLockSlim _lock = new();
    /// <summary>
    /// Maps a person id to its node. Group nodes are not stored here, so TryGetActive never finds
    /// them.
    /// </summary>
    private readonly Dictionary<Guid, int> _personIndex = [];
    /// <summary>
    /// Remembers each link's endpoints, pedigree and status so RemoveParentLink can delete the
    /// exact matching adjacency entries.
    /// </summary>
    private readonly Dictionary<Guid, ParentLinkRow> _parentLinks = [];
    /// <summary>
    /// A side is -1 when that partner was not given.
    /// </summary>
    private readonly Dictionary<Guid, (int First, int Second)> _couples = [];
    private readonly Dictionary<Guid, GroupState> _groups = [];
    /// <summary>
    /// Maps a member id to its group and the person's node, so removal can find the two links the
    /// member added.
    /// </summary>
    private readonly Dictionary<Guid, (Guid Group, int Node)> _members = [];
    /// <summary>
    /// Counts nodes whose Active flag SetPerson has set, and is adjusted on each flip there.
    /// </summary>
    private int _activePersons;
    /// <summary>
    /// Nodes 0 to NodeCount-1 are in use. Indices are handed out in order and never reused here, so
    /// a deactivated person keeps its slot.
    /// </summary>
    internal int NodeCount;
    internal Guid[] NodeIds = new Guid[Capacity];
    internal NodeFlags[] Flags = new NodeFlags[Capacity];
    internal Sex[] Sexes = new Sex[Capacity];
    /// <summary>
    /// For each node, the Link entries pointing at its parents. ChildLinks holds the mirror entry
    /// at the parent for each one.
    /// </summary>
    internal Link[][] ParentLinks = new Link[Capacity][];
    internal Link[][] ChildLinks = new Link[Capacity][];
    /// <summary>
    /// Partner node indices, one entry per two-partner couple, so the same partner can appear more
    /// than once.
    /// </summary>
    internal int[][] PartnerLinks = new int[Capacity][];
    internal Guid[][] CoupleLinks = new Guid[Capacity][];

    public FamilyGraph() => _editor = new GraphEditor(this);

    public event EventHandler? Changed;

    /// <summary>
    /// Only persons currently active are counted.
    /// </summary>
    public int PersonCount => Read(() => _activePersons);

    /// <summary>
    /// Applies a batch of edits atomically: readers never see a half-applied
    /// batch, and <see cref="Changed"/> fires once, after the batch.
    /// </summary>
    public void Edit(Action<GraphEditor> edit)
    {
        _lock.EnterWriteLock();
        try { edit(_editor); }
        finally { _lock.ExitWriteLock(); }
        // Raised after the write lock is released, so handlers can call the read methods. If the
        // callback throws, the exception passes through and the event is not raised.
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public bool Contains(Guid personId) => Read(() => TryGetActive(personId, out _));

    public Sex SexOf(Guid personId)
        => Read(() => TryGetActive(personId, out var node) ? Sexes[node] : Sex.Unknown);

    public IReadOnlyList<Guid> Parents(Guid personId, Traversal traversal = Traversal.Blood)
        => Read(() => TryGetActive(personId, out var node)
            ? Collect(ParentLinks[node], traversal)
            : []);

    public IReadOnlyList<Guid> Children(Guid personId, Traversal traversal = Traversal.Blood)
        => Read(() => TryGetActive(personId, out var node)
            ? Collect(ChildLinks[node], traversal)
            : []);

    public IReadOnlyList<Guid> Partners(Guid personId)
        => Read<IReadOnlyList<Guid>>(() =>
        {
            if (!TryGetActive(personId, out var node)) return [];
            var partners = new List<Guid>();
            // The same pair can share several couples, hence the duplicate check below.
            foreach (var other in PartnerLinks[node])
            {
                // A partnership with a deactivated person is just gone.
                if (IsActive(other) && !partners.Contains(NodeIds[other])) partners.Add(NodeIds[other]);
            }

            return partners;
        });

    public IReadOnlyList<GraphCouple> Couples(Guid personId)
        => Read<IReadOnlyList<GraphCouple>>(() =>
        {
            if (!TryGetActive(personId, out var node)) return [];
            var couples = new List<GraphCouple>(CoupleLinks[node].Length);
            foreach (var coupleId in CoupleLinks[node])
            {
                var other = OtherPartner(coupleId, node);
                // A couple with no second partner is kept with a null partner id, while one whose
                // other partner is inactive is dropped.
                if (other < 0 || IsActive(other)) couples.Add(new GraphCouple(coupleId, other >= 0 ? NodeIds[other] : null));
            }

            return couples;
        });

    public ImmediateFamily FamilyOf(Guid personId) => Read(() => ImmediateFamilyFinder.Find(this, personId));

    public IReadOnlyList<FamilyUnit> Families() => Read(() => FamilyUnitFinder.All(this));

    public FamilyUnit? Family(FamilyKey key) => Read(() => FamilyUnitFinder.Find(this, key));

    public IReadOnlyList<FamilyUnit> FamiliesOf(Guid personId) => Read(() => FamilyUnitFinder.Of(this, personId));

    /// <summary>Who you are descended from, by generation.</summary>
    public IReadOnlyList<GraphRelative> Ancestors(Guid personId, int maxGenerations = int.MaxValue,
        Traversal traversal = Traversal.Blood) => Read(() => Walk(personId, maxGenerations, traversal, up: true));

    public IReadOnlyList<GraphRelative> Descendants(Guid personId, int maxGenerations = int.MaxValue,
        Traversal traversal = Traversal.Blood) => Read(() => Walk(personId, maxGenerations, traversal, up: false));

    /// <summary>Whether <paramref name="ancestorId"/> is an ancestor — answered during the walk, not after it.</summary>
    public bool IsAncestorOf(Guid ancestorId, Guid personId, Traversal traversal = Traversal.Blood)
        => Read(() =>
        {
            // Unknown or inactive ids give false, and so does asking whether someone is their own
            // ancestor.
            if (!TryGetActive(ancestorId, out var target) || !TryGetActive(personId, out var start) || target == start) return false;
            var found = false;
            WithMarks(marks =>
            {
                // Uses bit 1 in a freshly cleared buffer, so after the call the target's mark is
                // set exactly when the walk reached it.
                MarkAncestors(start, traversal, int.MaxValue, marks, 1, stopAt: target);
                found = marks[target] != 0;
            });
            return found;
        });

    public RelationshipResult FindRelationships(Guid a, Guid b, RelationshipOptions? options = null)
        => Read(() => RelationshipFinder.Find(this, a, b, options ?? RelationshipOptions.Default));

    /// <summary>The home lines of a home node.</summary>
    public HomeLines HomeLines(Guid homeId, int lineCount = 4) => Read(() => HomeLinesFinder.Find(this, homeId, lineCount));

    /// <summary>
    /// Every connected group of people in the graph.
    /// </summary>
    public IReadOnlyList<IReadOnlyList<Guid>> ConnectedGroups() => Read(() => ConnectedGroupFinder.Find(this));

    /// <summary>The ends of <paramref name="personId"/>'s lines.</summary>
    public IReadOnlyList<EndOfLine> EndsOfLine(Guid personId) => Read(() => EndOfLineFinder.Find(this, personId));

    /// <summary>
    /// How tangled <paramref name="personId"/>'s pedigree is — how often the same ancestor
    /// was inherited through more than one route.
    /// </summary>
    public PedigreeAnalysis PedigreeCollapse(Guid personId, int maxGenerations = 30) =>
        Read(() => PedigreeCollapseFinder.Find(this, personId, maxGenerations));

    public void Dispose() => _lock.Dispose();

    internal bool IsActive(int node) => (Flags[node] & NodeFlags.Active) != 0;

    internal bool IsVirtual(int node) => (Flags[node] & NodeFlags.Virtual) != 0;

    /// <summary>
    /// The one rule every query shares: a parent link counts unless the link is
    /// disproven or its pedigree is not birth — except that adopted links count when
    /// the caller asks for blood and adoption together. The linked node must be active.
    /// </summary>
    internal bool Follows(Link link, Traversal traversal)
        => link.Status != LinkStatus.Disproven &&
            (link.Pedigree == Pedigree.Birth ||
                traversal == Traversal.BloodAndAdoption && link.Pedigree == Pedigree.Adopted) &&
            IsActive(link.Node);

    /// <summary>
    /// An id that is known but inactive, such as a placeholder created by a parent link, reports
    /// false.
    /// </summary>
    internal bool TryGetActive(Guid personId, out int node) =>
        _personIndex.TryGetValue(personId, out node) && IsActive(node);

    /// <summary>
    /// A virtual node's id is its group id, so either of a group's two nodes finds the group state.
    /// Any other node throws KeyNotFoundException.
    /// </summary>
    internal SiblingKind GroupKind(int virtualNode) => _groups[NodeIds[virtualNode]].Kind;

    internal IEnumerable<Guid> CoupleIds => _couples.Keys;

    internal bool TryGetCouple(Guid coupleId, out int first, out int second)
    {
        var found = _couples.TryGetValue(coupleId, out var couple);
        if (!found)
        {
            first = -1;
            second = -1;
            return found;
        }

        first = couple.First;
        second = couple.Second;
        return found;
    }

    internal int OtherPartner(Guid coupleId, int node)
    {
        // Throws for an unknown couple id. For a couple stored as (5, -1), node 5 gets -1, meaning
        // there is no other partner.
        var (first, second) = _couples[coupleId];
        return first == node ? second : first;
    }

    internal T Read<T>(Func<T> query)
    {
        _lock.EnterReadLock();
        try { return query(); }
        finally { _lock.ExitReadLock(); }
    }

    /// <summary>Marks ancestors generation by generation; stops early once <paramref name="stopAt"/> is reached.</summary>
    internal List<int> MarkAncestors(int start, Traversal traversal, int maxGenerations, byte[] marks, byte bit,
        int stopAt = -1)
    {
        // result doubles as the breadth-first queue. Entries from to to-1 are the current
        // generation, and anything appended goes into the next one.
        var result = new List<int> { start };
        // bit lets several searches share one buffer, each testing and setting only its own bit.
        marks[start] |= bit;
        var from = 0;
        // With maxGenerations 2 the walk stops after grandparents. The loop also ends once a
        // generation adds nothing.
        for (var depth = 1; depth <= maxGenerations && from < result.Count; depth++)
        {
            var to = result.Count;
            for (var i = from; i < to; i++)
            {
                foreach (var link in ParentLinks[result[i]])
                {
                    if (!Follows(link, traversal) || (marks[link.Node] & bit) != 0) continue;
                    var atTarget = link.Node == stopAt;
                    marks[link.Node] |= bit;
                    result.Add(link.Node);
                    // Returning here leaves the rest of the tree unvisited, but the target's bit
                    // is already set, and that is all IsAncestorOf reads.
                    if (atTarget) return result;
                }
            }

            from = to;
        }

        return result;
    }

    /// <summary>Runs a search against a pooled mark buffer; clears the shared buffer first, so run it under the read lock.</summary>
    internal void WithMarks(Action<byte[]> search)
    {
        // The rented array may be longer than asked for and may hold old bytes. Only the first
        // NodeCount entries are cleared and used.
        var marks = ArrayPool<byte>.Shared.Rent(Math.Max(NodeCount, 1));
        try
        {
            Array.Clear(marks, 0, NodeCount);
            search(marks);
        }
        finally { ArrayPool<byte>.Shared.Return(marks); }
    }

    private List<GraphRelative> Walk(Guid personId, int maxGenerations, Traversal traversal, bool up)
    {
        var result = new List<GraphRelative>();
        if (!TryGetActive(personId, out var start)) return result;
        WithMarks(marks =>
        {
            var frontier = new List<int> { start };
            var next = new List<int>();
            marks[start] = 1;
            // Generation 1 is parents (or children), generation 2 is grandparents, and so on. A
            // node reachable by two routes is reported once, at the first generation that reaches
            // it.
            for (var generation = 1; generation <= maxGenerations && frontier.Count > 0; generation++)
            {
                foreach (var node in frontier)
                {
                    foreach (var link in up ? ParentLinks[node] : ChildLinks[node])
                    {
                        if (!Follows(link, traversal) || marks[link.Node] != 0) continue;
                        marks[link.Node] = 1;
                        next.Add(link.Node);
                        // Virtual nodes carry the two siblinghood flavours, not people.
                        if (!IsVirtual(link.Node)) result.Add(new GraphRelative(NodeIds[link.Node], generation));
                    }
                }

                (frontier, next) = (next, frontier);
                // Swapping reuses both lists, and the cleared one collects the following
                // generation.
                next.Clear();
            }
        });
        return result;
    }

    private List<Guid> Collect(Link[] links, Traversal traversal)
    {
        var result = new List<Guid>(links.Length);
        foreach (var link in links)
        {
            // Deduplicating by id stops a parent linked twice, for example by birth and by
            // adoption under BloodAndAdoption, from appearing twice.
            if (Follows(link, traversal) && !IsVirtual(link.Node) && !result.Contains(NodeIds[link.Node]))
                result.Add(NodeIds[link.Node]);
        }

        return result;
    }

    // --- patching: called only under the write lock, from GraphEditor ----------------

    internal void SetPerson(Guid id, Sex sex, bool active)
    {
        // Deactivating an id never seen before does nothing, so no placeholder node is created.
        if (!active && !_personIndex.ContainsKey(id)) return;
        // Allocates an inactive node for an id seen for the first time.
        var node = PersonNode(id);
        Sexes[node] = sex;
        var wasActive = IsActive(node);
        if (active != wasActive)
        {
            // This runs only when the state differs, so toggling the bit always moves it to the
            // requested state.
            Flags[node] ^= NodeFlags.Active;
            _activePersons += active ? 1 : -1;
        }
    }

    internal void SetParentLink(Guid linkId, Guid parentId, Guid childId, Pedigree pedigree, LinkStatus status)
    {
        // Removing the old entry first makes re-setting a link id replace its adjacency instead of
        // adding a second copy.
        RemoveParentLink(linkId);
        // Either id may be new here. PersonNode gives it an inactive node, which Follows ignores
        // until SetPerson activates it.
        var row = new ParentLinkRow(PersonNode(parentId), PersonNode(childId), pedigree, status);
        AddLink(row.Parent, row.Child, pedigree, status);
        _parentLinks[linkId] = row;
    }

    internal void RemoveParentLink(Guid linkId)
    {
        if (!_parentLinks.Remove(linkId, out var row)) return;
        RemoveLink(row.Parent, row.Child, row.Pedigree, row.Status);
    }

    internal void SetCouple(Guid coupleId, Guid? partner1, Guid? partner2)
    {
        // Any earlier partners of this couple id are unlinked before the new ones are recorded.
        RemoveCouple(coupleId);
        var first = partner1 is { } p1 ? PersonNode(p1) : -1;
        var second = partner2 is { } p2 ? PersonNode(p2) : -1;
        // Only a couple with both partners produces partner links, but each partner who is present
        // still records the couple id.
        if (first >= 0 && second >= 0)
        {
            Append(ref PartnerLinks[first], second);
            Append(ref PartnerLinks[second], first);
        }

        foreach (var node in new[] { first, second })
            if (node >= 0) Append(ref CoupleLinks[node], coupleId);
        _couples[coupleId] = (first, second);
    }

    internal void RemoveCouple(Guid coupleId)
    {
        if (!_couples.Remove(coupleId, out var couple)) return;
        if (couple.First >= 0 && couple.Second >= 0)
        {
            RemoveOne(ref PartnerLinks[couple.First], couple.Second);
            RemoveOne(ref PartnerLinks[couple.Second], couple.First);
        }

        foreach (var node in new[] { couple.First, couple.Second })
            if (node >= 0) RemoveOne(ref CoupleLinks[node], coupleId);
    }

    internal void SetSiblingGroup(Guid groupId, SiblingKind kind)
    {
        // Creates the group's two virtual nodes on first use.
        var group = Group(groupId);
        group.Kind = kind;
        group.Live = true;
        UpdateGroupFlags(group);
    }

    internal void RemoveSiblingGroup(Guid groupId)
    {
        if (!_groups.TryGetValue(groupId, out var group)) return;
        // The nodes and member links stay in place. Clearing Live deactivates both nodes so
        // Follows skips them, and SetSiblingGroup turns them back on.
        group.Live = false;
        UpdateGroupFlags(group);
    }

    internal void SetSiblingGroupMember(Guid memberId, Guid groupId, Guid personId)
    {
        RemoveSiblingGroupMember(memberId);
        var group = Group(groupId);
        var person = PersonNode(personId);
        // Each member becomes a birth child of both virtual nodes. The second node counts only
        // while the group is Full.
        AddLink(group.First, person, Pedigree.Birth, LinkStatus.NotAssessed);
        AddLink(group.Second, person, Pedigree.Birth, LinkStatus.NotAssessed);
        _members[memberId] = (groupId, person);
    }

    internal void RemoveSiblingGroupMember(Guid memberId)
    {
        if (!_members.Remove(memberId, out var member)) return;
        // The member links are only removed when the group is known.
        if (!_groups.TryGetValue(member.Group, out var group)) return;
        RemoveLink(group.First, member.Node, Pedigree.Birth, LinkStatus.NotAssessed);
        RemoveLink(group.Second, member.Node, Pedigree.Birth, LinkStatus.NotAssessed);
    }

    private void AddLink(int parent, int child, Pedigree pedigree, LinkStatus status)
    {
        Append(ref ParentLinks[child], new Link(parent, pedigree, status));
        Append(ref ChildLinks[parent], new Link(child, pedigree, status));
    }

    private void RemoveLink(int parent, int child, Pedigree pedigree, LinkStatus status)
    {
        // RemoveOne matches node, pedigree and status together and deletes one copy, so duplicate
        // links between the same pair are removed one per call.
        RemoveOne(ref ParentLinks[child], new Link(parent, pedigree, status));
        RemoveOne(ref ChildLinks[parent], new Link(child, pedigree, status));
    }

    private int PersonNode(Guid id)
    {
        if (!_personIndex.TryGetValue(id, out var node))
        {
            // New nodes start with no flags, that is, inactive until SetPerson activates them.
            node = Allocate(id, NodeFlags.None);
            _personIndex[id] = node;
        }

        return node;
    }

    private GroupState Group(Guid groupId)
    {
        if (!_groups.TryGetValue(groupId, out var group))
        {
            // Both virtual nodes carry the group id in NodeIds. A new group has Live false, so
            // both stay inactive until SetSiblingGroup.
            group = new GroupState(Allocate(groupId, NodeFlags.Virtual), Allocate(groupId, NodeFlags.Virtual));
            _groups[groupId] = group;
        }

        return group;
    }

    // The second node of a group is live only when the group is a full one.
    private void UpdateGroupFlags(GroupState group)
    {
        SetActive(group.First, group.Live);
        SetActive(group.Second, group.Live && group.Kind == SiblingKind.Full);
    }

    private void SetActive(int node, bool active)
        => Flags[node] = active ? Flags[node] | NodeFlags.Active : Flags[node] & ~NodeFlags.Active;

    private int Allocate(Guid id, NodeFlags flags)
    {
        // All seven per-node arrays grow together so one index stays valid in each of them.
        if (NodeCount == NodeIds.Length)
        {
            var capacity = NodeIds.Length * 2;
            Array.Resize(ref NodeIds, capacity);
            Array.Resize(ref Flags, capacity);
            Array.Resize(ref Sexes, capacity);
            Array.Resize(ref ParentLinks, capacity);
            Array.Resize(ref ChildLinks, capacity);
            Array.Resize(ref PartnerLinks, capacity);
            Array.Resize(ref CoupleLinks, capacity);
        }

        var node = NodeCount++;
        NodeIds[node] = id;
        Flags[node] = flags;
        ParentLinks[node] = [];
        ChildLinks[node] = [];
        PartnerLinks[node] = [];
        CoupleLinks[node] = [];
        return node;
    }

    private static void Append<T>(ref T[] array, T item)
    {
        // Each append copies into a new array one entry longer, so adding n entries to one node
        // copies O(n²) elements in total.
        var grown = new T[array.Length + 1];
        array.CopyTo(grown, 0);
        grown[^1] = item;
        array = grown;
    }

    private static void RemoveOne<T>(ref T[] array, T item)
    {
        // Only the first equal entry is removed. An item that is not found leaves the array
        // untouched.
        var index = Array.IndexOf(array, item);
        if (index < 0) return;
        var shrunk = new T[array.Length - 1];
        Array.Copy(array, 0, shrunk, 0, index);
        Array.Copy(array, index + 1, shrunk, index, array.Length - index - 1);
        array = shrunk;
    }

    private readonly record struct ParentLinkRow(int Parent, int Child, Pedigree Pedigree, LinkStatus Status);

    /// <summary>
    /// Holds two virtual node indices fixed at creation. Kind and Live change through
    /// SetSiblingGroup and RemoveSiblingGroup.
    /// </summary>
    private sealed class GroupState(int first, int second)
    {
        public int First { get; } = first;

        public int Second { get; } = second;

        public SiblingKind Kind { get; set; }

        public bool Live { get; set; }
    }
}
