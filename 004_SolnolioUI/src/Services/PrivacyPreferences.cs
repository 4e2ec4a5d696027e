using System.Runtime.CompilerServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Services;

/// <summary>
/// The privacy settings: the open database's living rule, plus the living-name form and the
/// export protections kept in the preferences. The rule is a record that every successful
/// write replaces, so this keeps its own view of it. A change to the open database's rule,
/// from this window or from elsewhere, reaches the binding through
/// <see cref="IDatabaseService.DataChanged"/>.
/// </summary>
public sealed partial class PrivacyPreferences : ObservableObject
{
    private readonly PrivacySettings _settings;
    private readonly IDatabaseService _databases;
    private readonly Action<Action> _uiThread;
    private int _readVersion;

    public PrivacyPreferences(PrivacySettings settings, IDatabaseService databases, Action<Action>? uiThread = null)
    {
        _settings = settings;
        _databases = databases;
        // Without a dispatcher the callback runs inline, so a test or single-threaded caller still
        // sees every update.
        _uiThread = uiThread ?? ((Action a) => a());

        // A stored value may be an ignore-unknown variant of a name the form spells by its
        // known identifier; the combo compares forms, so it sees one selection either way.
        _settings.LivingNames = LivingNames.Id(LivingNames.Parse(_settings.LivingNames));

        // Opening or closing a database changes both whether the columns apply and which rule they
        // show, so both are refreshed here.
        _databases.CurrentChanged += (_, _) => _uiThread(() =>
        {
            OnPropertyChanged(nameof(HasDatabase));
            _ = ReadRuleAsync();
        });
        _databases.DataChanged += (_, _) => _uiThread(() => _ = ReadRuleAsync());
        // The first read starts at once; until it completes, Rule holds LivingRule.Default.
        _ = ReadRuleAsync();
    }

    /// <summary>The columns are meaningful only when a database is open.</summary>
    public bool HasDatabase => _databases.Current is not null;

    /// <summary>
    /// The open database's living rule: its years and whether an undecided person is presumed
    /// living or deceased.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(YearsOptions), nameof(SelectedYears), nameof(SelectedUndecided))]
    public partial LivingRule Rule { get; private set; } = LivingRule.Default;

    public IReadOnlyList<LivingYearsOption> YearsOptions
    {
        get
        {
            // Ages 70 to 150 in steps of five: 17 values, 70 + 16 × 5 = 150. A stored 72 gives 70,
            // 72, 75 and so on.
            var options = new List<LivingYearsOption>();
            // The stored value stays even when outside the list, so a database from elsewhere
            // survives this dialog.
            options.AddRange((from i in Enumerable.Range(0, 17) select 70 + (i * 5))
                .Append(Rule.Years)
                .Distinct()
                .Order()
                .Select(Year));
            return options;
        }
    }

    public LivingYearsOption? SelectedYears
    {
        get => Year(Rule.Years);
        set
        {
            // Picking the already-selected entry, or picking with no database open, writes
            // nothing.
            if (value is not null && value.Years != Rule.Years && HasDatabase)
            {
                _ = ChooseAsync(Rule with { Years = value.Years },
                    SettingsHistory.SetLivingYears(value.Years));
            }
        }
    }

    public static IReadOnlyList<UndecidedOption> UndecidedOptions { get; } =
    [
        new(true, Privacy.UndecidedLiving),
        new(false, Privacy.UndecidedDeceased),
    ];

    public UndecidedOption? SelectedUndecided
    {
        // First always finds a match because the two options cover both values of the flag.
        get => UndecidedOptions.First(o => o.Living == Rule.UndecidedLiving);
        set
        {
            if (value is not null && value.Living != Rule.UndecidedLiving && HasDatabase)
            {
                _ = ChooseAsync(Rule with { UndecidedLiving = value.Living },
                    value.Living ? SettingsHistory.SetUndecidedLiving : SettingsHistory.SetUndecidedDeceased);
            }
        }
    }

    public static IReadOnlyList<LivingNamesOption> LivingNamesOptions { get; } =
    [
        new(LivingNameForm.Hidden, Privacy.NamesHidden),
        new(LivingNameForm.Surname, Privacy.NamesSurname),
        new(LivingNameForm.Full, Privacy.NamesFull),
    ];

    /// <summary>How living people's names are shown, wherever a page reads the preferences.</summary>
    public LivingNamesOption? SelectedLivingNames
    {
        // First assumes every parsed form is one of the three listed; a form outside them would
        // throw here.
        get => LivingNamesOptions.First(o => o.Form == LivingNames.Parse(_settings.LivingNames));
        set
        {
            // Options are compared by value, so re-selecting an equal option raises no change.
            if (value is not null && value != SelectedLivingNames)
            {
                _settings.LivingNames = LivingNames.Id(value.Form);
                OnPropertyChanged(nameof(SelectedLivingNames));
            }
        }
    }

    /// <summary>Protection for each export kind.</summary>
    public bool ProtectGedcom
    {
        get => _settings.ProtectGedcom;
        set => SetProperty(_settings.ProtectGedcom, value, _settings, (s, v) => s.ProtectGedcom = v);
    }

    public bool ProtectWebsite
    {
        get => _settings.ProtectWebsite;
        set => SetProperty(_settings.ProtectWebsite, value, _settings, (s, v) => s.ProtectWebsite = v);
    }

    public bool ProtectSheets
    {
        get => _settings.ProtectSheets;
        set => SetProperty(_settings.ProtectSheets, value, _settings, (s, v) => s.ProtectSheets = v);
    }

    private static LivingYearsOption Year(int years) => new(years, Privacy.YearsOption(years));

    private async Task ChooseAsync(LivingRule rule, Phrase description)
    {
        // Rule is set before the write so the combo shows the choice at once; the failure branch
        // below undoes it.
        Rule = rule;
        try
        {
            await _databases.SetLivingRuleAsync(rule, description);
        }
        catch (Exception e) when (e is IOException or InvalidOperationException)
        {
            // The write failed, so the binding must not keep a value the database never
            // accepted; reading it back restores the last good one.
            await ReadRuleAsync();
        }
    }

    private async Task ReadRuleAsync()
    {
        // Each read takes a new version; only the newest read may store its result.
        var version = ++_readVersion;
        LivingRule rule;
        try
        {
            rule = await _databases.ReadLivingRuleAsync();
        }
        catch (Exception e) when (e is IOException or InvalidOperationException)
        {
            // An unreadable rule shows the default rather than leaving the previous database's
            // rule in place.
            rule = LivingRule.Default;
        }

        // A user choice made while the read ran — or a later read — has a higher version and
        // keeps its value rather than being overwritten by what was read before it.
        _uiThread(() =>
        {
            if (version == _readVersion)
            {
                Rule = rule;
            }
        });
    }
}
