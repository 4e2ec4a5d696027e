using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.UI.ViewModels;

/// <summary>The sex, the living flag, and the living rule — the fields a person has
/// and a child does not.</summary>
public abstract partial class PersonFieldsDialogViewModel : DialogViewModel
{
    /// <summary>
    /// The clock, read only when the rule can need it; today is then taken as a
    /// sort order rather than a date.
    /// </summary>
    private readonly Func<DateOnly> _today;

    /// <summary>Whether a death date is recorded.</summary>
    protected abstract bool HasDeath { get; }

    /// <summary>The birth-date column's sort order, null when the date runs out.</summary>
    protected abstract int? BirthSort { get; }

    /// <summary>
    /// The last choice must stay Unknown: the constructor falls back to SexChoices[^1] for any sex
    /// code not listed here.
    /// </summary>
    public IReadOnlyList<TreeChoice<string>> SexChoices { get; } =
    [
        new("M", Common.Male), new("F", Common.Female),
        new("X", Common.OtherSex), new("U", Common.Unknown),
    ];

    /// <summary>
    /// Order matters: the constructor indexes this list as 0 automatic, 1 living, 2 deceased from
    /// the nullable flag.
    /// </summary>
    public IReadOnlyList<TreeChoice<LivingChoice>> LivingChoices { get; } =
    [
        new(LivingChoice.Automatic, Edit.LivingAutomatic),
        new(LivingChoice.Living, Common.Living),
        new(LivingChoice.Deceased, Edit.LivingDeceased),
    ];

    /// <summary>The lifespan the automatic setting works from.</summary>
    public LivingRule LivingRule { get; init; } = LivingRule.Default;

    protected PersonFieldsDialogViewModel(
        string sex, bool? living, Func<DateOnly>? today)
    {
        // Without an injected clock the local date is read on each call of Today, so the help text
        // follows the machine's day.
        _today = today ?? (() => DateOnly.FromDateTime(DateTime.Now));
        SelectedSex = SexChoices.FirstOrDefault(c => c.Value == sex)
                      ?? SexChoices[^1]; // Unknown
        // A null flag maps to automatic, true to living, false to deceased.
        SelectedLiving = LivingChoices[living is null ? 0 : living.Value ? 1 : 2];
    }

    [ObservableProperty]
    private TreeChoice<string> _selectedSex;

    partial void OnSelectedSexChanged(TreeChoice<string> value) => SexChanged();

    /// <summary>Called whenever the sex changes; a subclass may re-check what
    /// depends on it.</summary>
    protected virtual void SexChanged()
    {
    }

    /// <summary>
    /// The tri-state — automatic is the default, the explicit two the
    /// overrides, so LivingHelp names the rule only when the automatic one is what
    /// has chosen.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(LivingHelp))]
    private TreeChoice<LivingChoice> _selectedLiving;

    /// <summary>
    /// Null means the automatic rule decides; only the two explicit choices carry a value.
    /// </summary>
    public bool? Living => SelectedLiving.Value switch
    {
        LivingChoice.Living => true,
        LivingChoice.Deceased => false,
        _ => null, // Automatic
    };

    /// <summary>
    /// What the automatic setting worked out — the rule spelled out
    /// plainly, for the person who opens a gap and wants to know what was assumed;
    /// or that a death date is recorded, in which case there is nothing to decide.
    /// Null under a chosen override, which calls for no reading at all.
    /// </summary>
    public string? LivingHelp => SelectedLiving.Value != LivingChoice.Automatic ? null
        : LivingRule.Derive(HasDeath, BirthSort, Today()) is { } derived
            ? derived ? Edit.WorkedOutLiving(LivingRule.Years)
            : HasDeath ? Edit.WorkedOutDeathRecorded
            : Edit.WorkedOutDeceased(LivingRule.Years)
            : null; // no usable date anywhere — no derivation

    /// <summary>One of the two date fields changed — the reading may have changed,
    /// and with it what the automatic setting works out.</summary>
    protected void DatesChanged() => OnPropertyChanged(nameof(LivingHelp));

    /// <summary>Today as the sort order.</summary>
    private int Today()
    {
        var today = _today();
        // Packs the date into one sortable integer, e.g. 14 March 2025 gives 20250314, comparable
        // with BirthSort.
        return today.Year * 10000 + today.Month * 100 + today.Day;
    }
}
