using System.Collections.Generic;
using Solnolio.Core.Issues;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A dialog offering a tree's possible corrections to a problem.  Each choice can be
/// chosen or not.
/// </summary>
public partial class ProblemFixDialogViewModel : ObservableObject
{
    /// <summary>The choices to weigh.</summary>
    public IReadOnlyList<ProblemFixChoice> Choices { get; set; }

    /// <summary>Which candidate each person now appears to be.</summary>
    public IReadOnlyDictionary<string, string> Characters { get; }

    /// <param name="choices">The choices to weigh, typically one.</param>
    /// <param name="characters">Which candidate each person now appears to be.</param>
    public ProblemFixDialogViewModel(IEnumerable<ProblemFixChoice> choices,
        IReadOnlyDictionary<string, string> characters)
    {
        // The choices are copied into a new list, so later changes to the caller's sequence don't
        // reach the dialog, and the sequence is enumerated once, here. Null throws.
        Choices = new List<ProblemFixChoice>(choices);
        // The dictionary is kept as given, not copied, so later changes by its owner show through
        // Characters.
        Characters = characters;
    }
}

/// <summary>
/// One choice of the <see cref="ProblemFixDialogViewModel" />.
/// </summary>
public partial class ProblemFixChoice : ObservableObject
{
    /// <summary>The <see cref="ProblemFix" /> this stands for.</summary>
    public ProblemFix Fix { get; }

    /// <summary>The name this choice concerns.</summary>
    public Solnolio.Core.Names.NameParts Name { get; }

    /// <summary>What the person was called before.</summary>
    public string From { get; }

    /// <summary>What they'd be called; edited when <see cref="IsEditable" />.</summary>
    [ObservableProperty]
    public partial string To { get; set; }

    /// <summary>Whether this choice is to be applied.</summary>
    [ObservableProperty]
    public partial bool IsChosen { get; set; }

    /// <summary>Whether the new name can be edited.</summary>
    public bool IsEditable { get; }

    /// <summary>Whether this choice resolves the problem.</summary>
    public bool IsFixed { get; }
}
