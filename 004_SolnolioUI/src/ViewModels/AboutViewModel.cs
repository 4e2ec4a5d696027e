using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The about dialog's text, as rows the view binds. It asks the
/// service for the credits and hands them over one group at a time,
/// so the view just shows what it is given. The groups default to
/// the app's own.
/// </summary>
public sealed class AboutViewModel : ViewModelBase
{
    public AboutViewModel(IReadOnlyList<CreditGroup>? groups = null)
    {
        // Version and platform come from the app's credits whichever groups are passed in.
        Version  = Credits.VersionText;
        Platform = Credits.Platform;
        // Passing null, or nothing, shows the app's own credit groups.
        Groups   = (groups ?? Credits.Groups)
            .Select(g => new CreditGroupRow(g)).ToList();
    }

    public string Version { get; }
    public string Platform { get; }
    public IReadOnlyList<CreditGroupRow> Groups { get; }
}

/// <summary>A heading and the credits under it, as the view binds them.</summary>
public sealed class CreditGroupRow
{
    private readonly CreditGroup _group;

    public CreditGroupRow(CreditGroup group)
    {
        _group = group;
        Credits = _group.Credits.Select(c => new CreditRow(c)).ToList();
    }

    public string Title => _group.Title;
    public string Description => _group.Description;
    public IReadOnlyList<CreditRow> Credits { get; }
}

/// <summary>
/// One credit as the view binds it.
///
/// The credit's name can be followed to its website, and its
/// licence to the licence's page, where the credit has them.
///
/// Its licence texts can be shown one at a time; showing the one
/// on show again hides it.
/// </summary>
public sealed partial class CreditRow : ViewModelBase
{
    public CreditRow(Credit credit)
    {
        Credit = credit;
        Texts  = credit.Texts.Select(t => new LicenceTextRow(t)).ToList();
    }

    public Credit Credit { get; }

    public string Name => Credit.Name;
    public string UsedFor => Credit.UsedFor;
    public string Licence => Credit.Licence;
    public string Notice => Credit.Notice;
    public string? Website => Credit.Website;
    public bool HasWebsite => Credit.Website is not null;
    public string WebsiteName => Solnolio.Core.Localization.Texts.About.WebsiteOf(Name);
    public string LicenceLinkName => Solnolio.Core.Localization.Texts.About.LicenceOf(Name);
    public string? LicenceUrl => Credit.LicenceUrl;
    public bool HasLicenceUrl => Credit.LicenceUrl is not null;
    public IReadOnlyList<LicenceTextRow> Texts { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsTextShown))]
    public partial LicenceTextRow? ShownText { get; private set; } = null;

    [ObservableProperty]
    public partial IReadOnlyList<string> Lines { get; private set; } = System.Array.Empty<string>();

    public bool IsTextShown => ShownText is not null;

    [RelayCommand]
    private async Task ToggleTextAsync(LicenceTextRow text)
    {
        // Toggling the text already on show hides it, with no read.
        if (ShownText == text) { Show(null); return; }
        Show(text);

        // The text is read off the UI thread, so the dialog stays responsive while it loads.
        var read = await Task.Run(() => Credits.ReadText(text.Text));
        // Another text may have been picked, or this one hidden, while the read ran; only lines
        // for the text still on show are kept.
        if (ShownText == text) Lines = read.Split('\n');
    }

    /// <summary>
    /// Only one text is marked as shown at a time: the old one is cleared before the new one is
    /// set, and the lines empty until its read ends.
    /// </summary>
    private void Show(LicenceTextRow? text)
    {
        ShownText?.IsShown = false;
        ShownText = text;
        if (text != null) text.IsShown = true;
        Lines = System.Array.Empty<string>();
    }
}

/// <summary>A licence's own text, and whether it is the one on show.</summary>
public sealed partial class LicenceTextRow : ViewModelBase
{
    public LicenceTextRow(LicenceText text) => Text = text;

    public LicenceText Text { get; }
    public string Title => Text.Title;
    /// <summary>
    /// The name for the button that shows or hides this text, from its title.
    /// </summary>
    public string ToggleName => Solnolio.Core.Localization.Texts.About.ShowOrHideText(Title);

    [ObservableProperty]
    public partial bool IsShown { get; set; }
}
