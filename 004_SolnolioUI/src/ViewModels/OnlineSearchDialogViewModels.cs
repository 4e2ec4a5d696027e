/*
 * Backs the online-search form: a note offer carries site, person, sent and address but builds its
 * text from site and person only, while a choice group holds one fact kind's fixed options and the
 * current pick, raising Changed whenever that pick changes.
 */
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.OnlineSearches;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public sealed record OnlineSearchNoteOffer(string Site, string Person, string Sent, string Address)
{
    public string Text => OnlineSearches.Searched(Site, Person);
}

/// <summary>Eine Zeile mit Wahlmöglichkeiten im Formular für die Online-Suche.</summary>
public sealed partial class OnlineSearchChoiceGroup : ViewModelBase
{
    public OnlineSearchChoiceGroup(OnlineSearchFactKind kind, IReadOnlyList<TreeChoice<int>> options, int selected)
    {
        Kind = kind;
        Options = options;
        // A value that matches no option falls back to the first option, so options must not be
        // empty; with option values 1 and 2 and selected 5, the group starts on 1.
        Selected = options.FirstOrDefault(o => o.Value == selected) ?? options[0];
    }

    public OnlineSearchFactKind Kind { get; }

    /// <summary>
    /// Any kind not listed above, Partner included, gets the partner label.
    /// </summary>
    public string Label => Kind switch
    {
        OnlineSearchFactKind.Name => OnlineSearches.KindName,
        OnlineSearchFactKind.Birth => OnlineSearches.KindBirth,
        OnlineSearchFactKind.Death => OnlineSearches.KindDeath,
        OnlineSearchFactKind.Marriage => OnlineSearches.KindMarriage,
        OnlineSearchFactKind.Father => OnlineSearches.KindFather,
        OnlineSearchFactKind.Mother => OnlineSearches.KindMother,
        _ => OnlineSearches.KindPartner
    };

    public IReadOnlyList<TreeChoice<int>> Options { get; }

    [ObservableProperty]
    public partial TreeChoice<int> Selected { get; set; }

    /// <summary>Meldet, sobald eine andere Wahl getroffen ist.</summary>
    public event EventHandler? Changed;

    partial void OnSelectedChanged(TreeChoice<int> value) => Changed?.Invoke(this, EventArgs.Empty);
}
