namespace Solnolio.Graph;

/// <summary>
/// One upward pass from the home person. Every ancestor we reach has had
/// this person's marker added to their bitmask: each step up splits the
/// incoming mask, which is what keeps this linear. The downward passes
/// then colour the kinsmen off to one side of the home.
/// </summary>
internal static class HomeLinesFinder
{
    /// <summary>
    /// Marks everyone reached from the home person with their kinship and
    /// board lines. A mark is uncertain when leaving out challenged links
    /// gives it another kinship.
    /// </summary>
    public static HomeLines Find(FamilyGraph g, Guid homeId, int lineCount)
    {
        lineCount = HomeLines.NormalizeLineCount(lineCount);

        if (!g.TryGetActive(homeId, out int start))
        {
            // An unknown or inactive home gives no marks, and every head stays null.
            return new HomeLines(null, lineCount, new Guid?[lineCount], new());
        }

        // The strict pass follows challenged links and the certain pass leaves them out. A mark is
        // uncertain when the two passes disagree. This includes a node that only the strict pass
        // reaches, because it gets None from the certain pass.
        var strict = Pass(g, start, lineCount, certainOnly: false, out var heads);
        // The heads are discarded here, so the board heads always come from the strict pass.
        var certain = Pass(g, start, lineCount, certainOnly: true, out _);

        var marks = new Dictionary<Guid, HomeMark>(strict.Count);
        foreach (var (node, (kinship, lines)) in strict)
        {
            var certainKinship = certain.TryGetValue(node, out var c) ? c.Kinship : Kinship.None;
            marks[g.NodeIds[node]] = new HomeMark(kinship, lines, IsUncertain: certainKinship != kinship);
        }
        return new HomeLines(homeId, lineCount, heads, marks);
    }

    private static Dictionary<int, (Kinship Kinship, byte Lines)> Pass(
        FamilyGraph g, int home, int lineCount, bool certainOnly,
        out Guid?[] heads)
    {
        int n = g.NodeCount;
        var depth = HomeLines.Generations(lineCount);

        // Every line's marker, packed into one byte per node. A node can
        // be on several board lines at once, so this is a mask and not a
        // node id.
        var lines = new byte[n];

        // Every line's head, in board order, so the callers don't have to
        // go digging for them.
        var lineHeads = new Guid?[lineCount];
        heads = lineHeads;

        // The leaf level of the tree, left to right: each leaf the home's
        // ancestors reach gets the next run of lines. The upward pass
        // below starts from these.
        var slots = new List<int>();
        Stamp(home, 0, 0, lineCount);

        // Carry each head's lines on up to all of their own ancestors.
        var stack = new Queue<int>(slots);
        while (stack.Count > 0)
        {
            var node = stack.Dequeue();
            foreach (var link in g.ParentLinks[node])
            {
                if (!Follow(link)) continue;
                var before = lines[link.Node];
                // A node is queued again only when its mask grows. A byte can grow at most eight
                // times, so loops in the parent links still end.
                lines[link.Node] |= lines[node];
                if (lines[link.Node] != before) stack.Enqueue(link.Node);
            }
        }

        // Everyone who has a line by now is kin by blood.
        var blood = new bool[n];
        for (int i = 0; i < n; i++) blood[i] = lines[i] != 0;

        var spread = new byte[n];
        for (int i = 0; i < n; i++)
        {
            if (blood[i]) stack.Enqueue(i);
        }
        while (stack.Count > 0)
        {
            var node = stack.Dequeue();
            // Blood kin pass down their own lines. Everyone else passes down what has spread to
            // them.
            var through = blood[node] ? lines[node] : spread[node];
            foreach (var link in g.ChildLinks[node])
            {
                if (!Follow(link)) continue;
                // Blood kin keep the lines they got from the upward pass. The downward spread
                // never adds to them.
                if (blood[link.Node]) continue;

                if ((spread[link.Node] | through) != spread[link.Node])
                {
                    spread[link.Node] |= through;
                    stack.Enqueue(link.Node);
                }
            }
        }

        // Everyone below the home person through the links followed.
        var unionKin = new bool[n];

        stack.Enqueue(home);
        while (stack.Count > 0)
        {
            var node = stack.Dequeue();
            foreach (var link in g.ChildLinks[node])
            {
                if (!Follow(link)) continue;
                // The home check stops a loop back to the home from marking the home as its own
                // descendant.
                if (unionKin[link.Node] || link.Node == home) continue;
                unionKin[link.Node] = true;
                stack.Enqueue(link.Node);
            }
        }

        var result = new Dictionary<int, (Kinship, byte)>();
        for (int i = 0; i < n; i++)
        {
            // Virtual and inactive nodes still carry masks, but they are never marked.
            if (g.IsVirtual(i) || !g.IsActive(i)) continue;

            // With a lineCount of 4, the home gets 0b1111, which is every line.
            if (i == home)
                result[i] = (Kinship.Home, (byte)((1 << lineCount) - 1));
            else if (blood[i])
                result[i] = (Kinship.Ancestor, lines[i]);
            else if (unionKin[i])
                result[i] = (Kinship.Descendant, spread[i]);
            else if (spread[i] != 0)
                result[i] = (Kinship.Blood, spread[i]);
        }

        // Partners of anyone marked who aren't marked themselves are steps,
        // on the lines of everyone they are partnered with.
        var near = new Dictionary<int, byte>();
        foreach (var (node, (kinship, bits)) in result)
        {
            foreach (var partner in g.PartnerLinks[node])
            {
                if (!g.IsActive(partner)) continue;
                if (!result.ContainsKey(partner))
                {
                    // The lines are OR-ed across every marked partner. Partners on 0b0011 and
                    // 0b0100 together give 0b0111.
                    near[partner] = (byte)(near.GetValueOrDefault(partner) | bits);
                }
            }
        }
        // Steps are added only after the loop. Changing the result while enumerating it would
        // throw, and it would also let steps pull in their own partners.
        foreach (var (node, bits) in near)
        {
            result[node] = (Kinship.Partner, bits);
        }

        return result;

        // Bits(2, 2) is 0b1100.
        static byte Bits(int first, int count) => (byte)(((1 << count) - 1) << first);

        (int First, int Second) Ordered(int a, int b)
        {
            var sa = g.Sexes[a];
            var sb = g.Sexes[b];
            return (sa, sb) switch
            {
                (Sex.Female, Sex.Male) => (b, a),
                (Sex.Male, Sex.Female) => (a, b),
                _ => SameSex(a, b),
            };

            (int, int) SameSex(int x, int y)
            {
                foreach (var couple in g.CoupleLinks[x])
                {
                    if (g.TryGetCouple(couple, out var p, out var q) && ((p == x && q == y) || (p == y && q == x)))
                    {
                        // A couple record fixes the order of a same-sex pair.
                        return (p, q);
                    }
                }

                // Without a couple record, the order falls back to the ids, so it is the same on
                // every run.
                return g.NodeIds[x].CompareTo(g.NodeIds[y]) <= 0 ? (x, y) : (y, x);
            }
        }

        /// <summary>
        /// Follows links by blood. The certain-only pass also leaves out
        /// challenged links, which is where a mark's uncertainty comes
        /// from.
        /// </summary>
        bool Follow(Link link) =>
            g.Follows(link, Traversal.Blood) &&
            !(certainOnly && link.Status == LinkStatus.Challenged);

        /// <summary>
        /// Gives the chain of ancestors of <paramref name="node"/> the
        /// lines from <paramref name="first"/> for <paramref name="count"/>
        /// generations, one generation per level up.
        /// </summary>
        void Stamp(int node, int generation, int first, int count)
        {
            lines[node] |= Bits(first, count);

            // A virtual node at the top generation heads nothing. Its head stays null and it seeds
            // no upward carry.
            if (generation == depth)
            {
                // At the top generation each real ancestor heads the run
                // of lines they carry.
                if (!g.IsVirtual(node))
                {
                    lineHeads[first] = g.NodeIds[node];
                    slots.Add(node);
                }
                return;
            }

            // Up to two parents through the links followed, each of whom
            // takes half of this run.
            var parents = new List<int>(2);
            foreach (var link in g.ParentLinks[node])
            {
                if (!Follow(link)) continue;

                // A virtual parent is neither recursed into nor counted toward the two parents.
                if (g.IsVirtual(link.Node))
                {
                    // A virtual parent takes the whole run and goes no
                    // further.
                    lines[link.Node] |= Bits(first, count);
                    continue;
                }

                // Repeated parents are counted once. Only the first two distinct parents are kept.
                if (!parents.Contains(link.Node) && parents.Count < 2)
                {
                    parents.Add(link.Node);
                }
            }

            // With count 4 and first 0, the first parent gets lines 0–1 and the second gets lines
            // 2–3. With count 1, half is 0, so the parents above get an empty run.
            int half = count / 2;
            if (parents.Count == 2)
            {
                // Ordered puts the male first, so he takes the lower half of the run.
                var (a, b) = Ordered(parents[0], parents[1]);
                Stamp(a, generation + 1, first, half);
                Stamp(b, generation + 1, first + half, half);
            }
            else if (parents.Count == 1)
            {
                // A lone parent takes the half their sex would have had
                // as one of a couple.
                Stamp(parents[0], generation + 1,
                    g.Sexes[parents[0]] == Sex.Female ? first + half : first, half);
            }
        }
    }
}
