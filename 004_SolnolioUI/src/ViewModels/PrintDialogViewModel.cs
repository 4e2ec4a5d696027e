using Solnolio.Core.Localization;
using Solnolio.Core.Printing;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>One choice in a print option's list.</summary>
public sealed record PaperOption(string Id, string Label)
{
    public override string ToString() => Label;

    /// <summary>The offered sizes: the region's own first when a region is
    /// given, then every known one.</summary>
    public static IReadOnlyList<PaperOption> List(string? region = null)
    {
        var options = new List<PaperOption>();
        // With a region, an entry with an empty id comes first, standing for the region's own
        // size.
        options.AddRange(region is null
            ? []
            : [new PaperOption("", Texts.Printing.PaperRegion(Name(PaperSizes.ForRegion(region))))]);
        options.AddRange(
            PaperSizes.All.Select(p => new PaperOption(p.Id, Name(p))));
        return options;
    }

    /// <summary>The localized name of a paper size; unknown ids read as A4.</summary>
    public static string Name(PaperSize paper) => paper.Id switch
    {
        "letter" => Texts.Printing.PaperLetter,
        "a5" => Texts.Printing.PaperA5,
        "legal" => Texts.Printing.PaperLegal,
        _ => Texts.Printing.PaperA4,
    };
}

/// <summary>The page-size question Print asks before printing, with a
/// warning while sensitive rows would print unprotected.</summary>
public sealed partial class PrintDialogViewModel : DialogViewModel
{
    private readonly PrintSettings _settings;

    public PrintDialogViewModel(
        PrintSettings settings, bool sensitive, string? region, bool protect = false)
    {
        _settings = settings;
        HasSensitive = sensitive;
        Protect = protect;
        Region = region;

        // Built without the region entry, so every listed option has a concrete id.
        Papers = PaperOption.List(null);

        // Open on the stored size, resolved against the region.
        var paper = PaperSizes.Resolve(settings.Paper, region);
        // First throws if the resolved size is not among PaperSizes.All.
        SelectedPaper = Papers.First(p => p.Id == paper.Id);
        ConfirmText = Texts.Printing.Print;
    }

    /// <summary>The country the pages are about, used to resolve the size.
    /// Null when there is none.</summary>
    public string? Region { get; }

    public IReadOnlyList<PaperOption> Papers { get; }

    [ObservableProperty]
    public partial PaperOption SelectedPaper { get; set; }

    /// <summary>The chosen size, resolved against the region.</summary>
    public PaperSize Paper => PaperSizes.Resolve(SelectedPaper.Id, Region);

    /// <summary>Whether the pages hold sensitive rows.</summary>
    public bool HasSensitive { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsWarning))]
    public partial bool Protect { get; set; }

    /// <summary>The caveat shows while it is actually in play — not once the
    /// user has taken the protection off.</summary>
    public bool ShowsWarning => HasSensitive && !Protect;

    /// <summary>Saves a changed choice back to the print settings.</summary>
    partial void OnSelectedPaperChanged(PaperOption? value)
    {
        // Comparing against the resolved stored size keeps the constructor's initial selection
        // from overwriting a stored setting such as a region default with a concrete id.
        if (value is not null && value.Id != PaperSizes.Resolve(_settings.Paper, Region).Id)
        {
            // Written straight into the shared settings on every change, before the dialog is
            // confirmed.
            _settings.Paper = value.Id;
        }
    }
}
