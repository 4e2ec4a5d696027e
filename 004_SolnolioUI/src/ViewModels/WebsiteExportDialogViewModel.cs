using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Website;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Everything about exporting the website, gathered into one window.</summary>
public sealed partial class WebsiteExportDialogViewModel : DialogViewModel
{
    /// <summary>What the website covers. Every choice but the first recentres it round a piece of it.</summary>
    public IReadOnlyList<TreeChoice<WebsiteScope>> Scopes { get; } =
    [
        new(WebsiteScope.WholeTree, Texts.Website.WholeTree, Texts.Website.WholeTreeTip),
        new(WebsiteScope.Ancestors, Texts.Website.Ancestors, Texts.Website.AncestorsTip),
        new(WebsiteScope.Descendants, Texts.Website.Descendants, Texts.Website.DescendantsTip),
        new(WebsiteScope.AncestorsAndDescendants, Texts.Website.Both, Texts.Website.BothTip),
    ];

    /// <summary>The chosen one of the scopes.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsBranch), nameof(ScopeHelp))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial TreeChoice<WebsiteScope>? SelectedScope { get; set; }

    /// <summary>Whether the site needs a person to branch from, and goes by how they are connected.</summary>
    public bool IsBranch => SelectedScope!.Value is not WebsiteScope.WholeTree;

    /// <summary>What the chosen choice covers, under the list.</summary>
    public string? ScopeHelp => SelectedScope!.Tip;

    /// <summary>Picks the person a part of the tree is branched from.</summary>
    public PersonSearchViewModel PersonSearch { get; }

    /// <summary>
    /// The person the site branches from. Only required while the scope is not the whole tree, and
    /// cleared to reopen the search.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasBranchPerson))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial PersonOption? BranchPerson { get; private set; }

    /// <summary>Whether a person is picked; the search box is a route to pick one.</summary>
    public bool HasBranchPerson => BranchPerson is not null;

    /// <summary>Lets the search box be used again, to pick somebody else.</summary>
    [RelayCommand]
    private void ChangeBranchPerson() => BranchPerson = null;

    /// <summary>The site's title.</summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string SiteName { get; set; } = null!;

    /// <summary>Whether the living are protected on the site.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PrivacyHelp))]
    public partial bool ProtectLiving { get; set; } = true;

    /// <summary>What the protection hides, under the tick box.</summary>
    public string PrivacyHelp => ProtectLiving
        ? Texts.Website.ProtectLivingHelp
        : Texts.Website.ProtectNothingHelp;

    public override bool IsResizable => true;

    /// <summary>How the names of the living appear in the export.</summary>
    public LivingNameForm LivingNames { get; init; }

    public WebsiteExportDialogViewModel(IDatabaseService database, Action<Action> onUiThread,
        string name, PersonOption? person)
    {
        // SiteName is set before anything else, since CanConfirm trims it and would fail on the
        // null it starts as.
        SiteName = name;
        BranchPerson = person;
        // Selecting a scope at once keeps IsBranch and ScopeHelp, which dereference it, from ever
        // seeing null.
        SelectedScope = Scopes[0];

        // A pick in the search becomes the branch person, which hides the search box again.
        PersonSearch = new PersonSearchViewModel(database, onUiThread, option => BranchPerson = option)
        {
            Placeholder = Texts.Tools.FindPerson,
        };
    }

    /// <summary>
    /// A title of only spaces does not count, and a branch scope cannot be confirmed until somebody
    /// is picked.
    /// </summary>
    protected override bool CanConfirm() => SiteName.Trim().Length > 0 &&
        (!IsBranch || BranchPerson is not null);

    /// <summary>Everything chosen here, in the shape the website wants it.</summary>
    public WebsiteOptions Options(Guid? home) => new(SiteName.Trim(), ProtectLiving,
        SelectedScope!.Value, IsBranch ? BranchPerson?.Id : null, home, LivingNames);

    /// <summary>What the finished site amounts to, shown once the export is done.</summary>
    public static string Describe(WebsiteExportResult r)
    {
        // The summary always leads, and the open hint always comes last; the lines between appear
        // only when their count is above zero.
        List<string> parts =
        [
            Texts.Website.ExportSummary(Texts.Website.PersonCount(r.Persons),
                Texts.Website.MediaFileCount(r.MediaFiles),
                Path.GetFileName(r.Folder), DatabasesViewModel.FormatSize(r.Size)),
        ];
        // Those treated as living are only mentioned alongside the protected count, never on their
        // own.
        if (r.Protected > 0)
        {
            string protect = Texts.Website.ProtectedCount(r.Protected);
            parts.Add(r.TreatedAsLiving > 0
                ? protect + " " + Texts.Website.TreatedAsLiving(r.TreatedAsLiving)
                : protect);
        }
        if (r.PrivateLeftOut > 0) parts.Add(Texts.Website.PrivateLeftOut(r.PrivateLeftOut));
        if (r.MediaLeftOut > 0) parts.Add(Texts.Website.MediaLeftOut(r.MediaLeftOut));
        if (r.MediaMissing > 0) parts.Add(Texts.Website.MediaMissing(r.MediaMissing));
        parts.Add(Texts.Website.OpenHint);
        // Parts are separated by a blank line, e.g. summary, then protected, then the open hint.
        return string.Join("\n\n", parts);
    }
}
