using Solnolio.Core;

namespace Solnolio.Graph.Layout;

internal sealed class Occ
{
    public Occ(int id, int node, Guid person, int row, TreeCardRole role, bool duplicate)
    {
        Id = id;
        Node = node;
        Person = person;
        Row = row;
        Role = role;
        IsDuplicate = duplicate;
    }

    public int Id { get; }
    public int Node { get; }
    public Guid Person { get; }
    public int Row { get; }
    public TreeCardRole Role { get; }
    public bool IsDuplicate { get; }
    public TreePlaceholder? Placeholder { get; init; }
    public double X { get; set; }

    /// <summary>The card's +/- to its row above: the parents' row.</summary>
    public TreeToggle UpToggle { get; set; }
    public TreeToggle DownToggle { get; set; }

    public IReadOnlyList<Pedigree> Lines { get; set; } = Array.Empty<Pedigree>();
    public Pedigree? ShownLine { get; set; }
    public TreePartnerChoice? PartnerChoice { get; set; }
    public TreeToggle SiblingToggle { get; set; }
    /// <summary>Which side of the card the +/- hangs - and so where the siblings are.</summary>
    public bool SiblingsLeft { get; set; } = true;
    public List<ChildRec> RowSiblings { get; } = new();
    public FamilyRec? ParentFamily { get; set; }
    public TreeToggle PartnerToggle { get; set; }
    public bool DirectLine { get; set; }

    public Block? Subtree { get; set; }
    public List<(Occ Node, bool Adopted, bool Single)> SiblingPlan { get; } = new();
    public List<Occ> Up { get; } = new();
    public object? Parents { get; set; }
    public List<ChildRec>? Siblings { get; set; } = new();
    public List<Occ> GroupSiblings { get; } = new();
    public List<(Occ Partner, Guid? CoupleId)> OutlinePartners { get; } = new();
    public List<OutlineFamily> OutlineFamilies { get; } = new();

    /// <summary>The children this person has with each of their partners, one group per partner.</summary>
    public List<HalfGroup> HalfGroups { get; } = new();

    public List<ParentPartner> ParentPartners { get; } = new();
}

internal sealed record UnionRec(Occ A, Occ B, Guid? CoupleId, TreeLineStyle Style, int Index, int Count);
internal sealed record ChildRec(Occ Child, Pedigree Pedigree, bool Uncertain);

internal sealed record OutlineFamily(FamilyRec Family, Guid? CoupleId, bool PartnerOnly, Occ? OtherOf);

internal sealed record HalfGroup(int Index, int Partner, List<ChildRec> Children);
internal sealed record ParentPartner(int Index, Occ Occ, UnionRec Union);

internal sealed class FamilyRec
{
    public FamilyRec(Occ a, Occ? b, UnionRec? union)
    {
        A = a;
        B = b;
        Union = union;
    }

    public Occ A { get; }
    public Occ? B { get; }
    public UnionRec? Union { get; }
    public List<ChildRec> Children { get; } = new();
    /// <summary>
    /// Assumes at least one child, and that the children are in left-to-right order. Example:
    /// children at 40 and 200 give a midpoint of 120.
    /// </summary>
    public double ChildMidpoint => (Children[0].Child.X + Children[^1].Child.X) / 2.0;
}

/// <summary>A piece of the tree, measured row by row, that can be moved about as a whole.</summary>
internal sealed class Block
{
    private double _halfWidth;
    private readonly List<Occ> _nodes;
    private readonly Dictionary<int, (double Left, double Right)> _rows;
    public Block(double halfWidth)
    {
        _halfWidth = halfWidth;
        _nodes = new();
        _rows = new();
    }

    public bool IsEmpty => _nodes.Count == 0;

    public void Add(Occ occ)
    {
        _nodes.Add(occ);
        // A card takes up its centre plus or minus the half width. Example: X 300 with half width
        // 50 spans 250 to 350 on its row.
        Extend(occ.Row, occ.X - _halfWidth, occ.X + _halfWidth);
    }

    public void Merge(Block other)
    {
        _nodes.AddRange(other._nodes);
        // Takes the other block's row edges as they stand rather than remeasuring its columns, so
        // an edge wider than its cards carries over.
        foreach (var (row, span) in other._rows)
        {
            Extend(row, span.Left, span.Right);
        }
    }

    /// <summary>Moves every column of this block and its row edges alike by <paramref name="dx"/>.</summary>
    public void Shift(double dx)
    {
        if (dx == 0)
        {
            return;
        }
        foreach (var occ in _nodes)
        {
            occ.X += dx;
        }
        // Copies the keys first, because the loop reassigns entries of the same dictionary it
        // walks.
        foreach (var row in _rows.Keys.ToList())
        {
            var span = _rows[row];
            _rows[row] = (span.Left + dx, span.Right + dx);
        }
    }

    /// <summary>A copy of this block's rows from <paramref name="fromRow"/> down, moved by <paramref name="dx"/>, the columns no longer in it.</summary>
    public Block Outline(double dx = 0, int? fromRow = null)
    {
        var outline = new Block(_halfWidth);
        foreach (var (row, span) in _rows)
        {
            if (fromRow is { } from && row < from)
            {
                continue;
            }
            // Writes straight into the copy's rows and adds no columns, so shifting the outline
            // never moves a card.
            outline._rows[row] = (span.Left + dx, span.Right + dx);
        }
        return outline;
    }

    /// <summary>An equal block whose edges are only the rows its own columns rest on.</summary>
    public Block Rebuilt()
    {
        var rebuilt = new Block(_halfWidth);
        foreach (var occ in _nodes)
        {
            // Re-adding each column measures every row from the cards' current X alone, dropping
            // any wider edges that merged outlines left.
            rebuilt.Add(occ);
        }
        return rebuilt;
    }

    /// <summary>
    /// Null for a block with no rows; otherwise the greatest row number it reaches.
    /// </summary>
    public int? LowestRow => _rows.Count == 0 ? null : _rows.Keys.Max();

    /// <summary>How far <paramref name="right"/> has to move to keep one gap clear of <paramref name="left"/> on every row they have in common (only the
    /// rows before <paramref name="beforeRow"/>, when given); null when they share no row.</summary>
    public static double? RequiredShift(Block left, Block right, double gap, int? beforeRow = null)
    {
        // Stays null until some row is in both blocks, so "no overlap" is told apart from a shift
        // of zero.
        double? span = null;
        foreach (var (row, leftSpan) in left._rows)
        {
            if (beforeRow is { } before && row >= before)
            {
                continue;
            }
            if (!right._rows.TryGetValue(row, out var rightSpan))
            {
                continue;
            }

            // Keeps the largest push any shared row needs, so clearing the worst row clears them
            // all. A negative result means the right block could move left that far and still keep
            // the gap. Example: left row edge 100, gap 20, right row edge 150 gives -30.
            span = Math.Max(span ?? double.MinValue, leftSpan.Right + gap - rightSpan.Left);
        }
        return span;
    }

    private void Extend(int row, double left, double right)
    {
        if (_rows.TryGetValue(row, out var span))
        {
            // Only ever widens a row's span, so a row's edges hold the outermost card edges added
            // to it. Nothing here narrows a row again except building a fresh block.
            _rows[row] = (Math.Min(span.Left, left), Math.Max(span.Right, right));
        }
        else
        {
            _rows[row] = (left, right);
        }
    }
}

/// <summary>The result of laying a tree out: cards and connectors in stage space.</summary>
public sealed record TreeLayout(
    Guid FocusId,
    TreeMetrics Metrics,
    IReadOnlyList<TreeCard> Cards,
    IReadOnlyList<TreeConnector> Connectors,
    bool Truncated,
    bool Crowded)
{
    public Guid FocusId { get; } = FocusId;

    public bool Truncated { get; } = Truncated;

    public bool Crowded { get; } = Crowded;

    /// <summary>Which axis the tree runs along.</summary>
    public TreeOrientation Orientation { get; init; }

    /// <summary>Which size this layout is for.</summary>
    public TreePictureSize PictureSize { get; init; }

    /// <summary>Position across the layout's rows: the card's X on a vertical tree, its Y on a
    /// horizontal one.</summary>
    public double Along(TreeCard card) =>
        Orientation == TreeOrientation.Horizontal ? card.Y : card.X;

    /// <summary>
    /// An empty layout uses compact metrics and no cards, so Bounds gives a zero box.
    /// </summary>
    public static TreeLayout Empty(Guid focusId) => new(
        focusId,
        TreeMetrics.Compact,
        Array.Empty<TreeCard>(),
        Array.Empty<TreeConnector>(),
        Truncated: false,
        Crowded: false);

    /// <summary>The bounding box of the cards (top-left to bottom-right) in stage space, card size
    /// included, or a zero box for an empty layout. The cards' own centers always fit; the card size
    /// makes the box a window that contains every card whole.</summary>
    public (double X, double Y, double Width, double Height) Bounds()
    {
        // An empty layout has no extent, and Min/Max would throw on an empty sequence.
        if (Cards.Count == 0)
            return (0, 0, 0, 0);

        // Cards store their centers, so half the card size is added on each side.
        var halfW = Metrics.CardWidth / 2;
        var halfH = Metrics.CardHeight / 2;
        // Example: centers at X 0 and 100 with width 40 give left -20, right 120, width 140.
        var left = Cards.Min(c => c.X) - halfW;
        var top = Cards.Min(c => c.Y) - halfH;
        var right = Cards.Max(c => c.X) + halfW;
        var bottom = Cards.Max(c => c.Y) + halfH;
        return (left, top, right - left, bottom - top);
    }
}
