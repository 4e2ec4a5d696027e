using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>One place found to be wrong or missing, met at a gap and named by the tree.</summary>
public sealed class ResearchSuggestionRow
{
    /// <summary>
    /// The person's name is held here in both plain and structured form, though nothing in this
    /// class reads it back.
    /// </summary>
    private readonly string personName;
    private readonly NameParts personParts;

    /// <summary>
    /// Title and label are worded by the caller; the row only carries them.
    /// </summary>
    public ResearchSuggestionRow(
        ResearchGap gap,
        string title,
        string label,
        string personName,
        NameParts personParts)
    {
        Gap = gap;
        Title = title;
        Label = label;
        this.personName = personName;
        this.personParts = personParts;
    }

    /// <summary>What was noticed at this place and what is wanted there.</summary>
    public ResearchGap Gap { get; }

    /// <summary>What the person is asked, as one sentence.</summary>
    public string Title { get; }

    /// <summary>The kind of question - a birth date, a father, a source to use.</summary>
    public string Label { get; }

    /// <summary>
    /// The person always comes from the gap, so it cannot differ from it.
    /// </summary>
    public Guid PersonId => Gap.PersonId;

    /// <summary>
    /// Lists that show the row by its text show the title.
    /// </summary>
    public override string ToString() => Title;
}
