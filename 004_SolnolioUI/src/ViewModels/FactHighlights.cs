using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The keys a page is currently highlighting.</summary>
public sealed partial class FactHighlights : ViewModelBase
{
    /// <summary>The highlighted keys; the shared empty set when there are none.</summary>
    [ObservableProperty]
    public partial IReadOnlySet<Guid> Highlighted { get; private set; } = None;

    public void Show(IEnumerable<Guid>? keys)
    {
        var highlighted = keys?.ToHashSet() ?? (IReadOnlySet<Guid>)None;
        // Going from empty to empty raises no change notice; any non-empty set is always replaced,
        // even if equal.
        if (highlighted.Count == 0 && Highlighted.Count == 0) return;
        // An empty result is kept as the shared set, so an empty Highlighted is always the same
        // instance.
        Highlighted = highlighted.Count == 0 ? None : highlighted;
    }

    private static readonly IReadOnlySet<Guid> None = new HashSet<Guid>();
}
