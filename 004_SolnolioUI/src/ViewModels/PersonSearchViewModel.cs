/*
 * Looks up people by typed text and fills Results with options to pick from. Each change to Text
 * cancels the running search; blank text clears everything, and other text starts SearchAsync.
 * SearchAsync waits briefly, asks the database for up to 50 matches, works out each match's
 * relation to RelativeTo when it is set, and reads their details along with the couples that
 * relation needs. It then publishes the options through the UI-thread callback. Choosing a person
 * or adding a new one clears Text, which ends any pending search.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Graph;
using Solnolio.Graph.Naming;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

public partial class PersonSearchViewModel : ViewModelBase
{
    /// <summary>
    /// Debounce: each keystroke within this delay cancels the wait, so only the last text reaches
    /// the database.
    /// </summary>
    private static readonly TimeSpan SearchDelay = TimeSpan.FromMilliseconds(200);
    private readonly IDatabaseService _database;
    private readonly Action<Action> _onUiThread;
    private readonly Action<PersonOption> _choose;
    private readonly PersonText _text = new();
    private CancellationTokenSource? _search;
    private Action<string>? _addNew;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanAddNew), nameof(AddNewText))] private string text = "";
    [ObservableProperty] public partial bool FoundNone { get; private set; }
    [ObservableProperty] public partial string? Notice { get; private set; }
    [ObservableProperty] private string _placeholder = Texts.People.TypeAName;

    /// <summary>
    /// Adapts an id-only callback by passing the chosen option's Id on.
    /// </summary>
    public PersonSearchViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        Action<Guid> choose) : this(database, onUiThread, choose: option => choose(option.Id)) {}

    public PersonSearchViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        Action<PersonOption> choose)
    {
        _database = database;
        _onUiThread = onUiThread;
        _choose = choose;
        // HasResults is computed from Results, so bindings learn of its change only through this
        // handler.
        Results.CollectionChanged += (_, _) => OnPropertyChanged(nameof(HasResults));
    }

    public ObservableCollection<PersonOption> Results { get; } = new();

    public Action<string>? AddNew
    {
        get => _addNew;
        set
        {
            _addNew = value;
            OnPropertyChanged(nameof(CanAddNew));
        }
    }

    public bool CanAddNew => AddNew is not null && !string.IsNullOrWhiteSpace(Text);
    public string AddNewText => Texts.People.AddAsNew(Text.Trim());

    [RelayCommand]
    private void AddNewPerson()
    {
        // The command does nothing when AddNew is null or Text is blank.
        if (!CanAddNew) return;
        var name = Text.Trim();
        // Clearing Text first runs OnTextChanged, which cancels any pending search and empties
        // Results. For example, " Ann " yields the name "Ann", then the list is cleared, then
        // AddNew("Ann") runs.
        Text = "";
        AddNew!(name);
    }

    public Guid? RelativeTo { get; init; }

    public bool HasResults => Results.Count > 0;

    [RelayCommand]
    private void Choose(PersonOption? option)
    {
        if (option is null) return;
        _choose(option);
        // As in AddNewPerson, clearing Text cancels the search and empties the list.
        Text = "";
    }

    public void Cancel()
    {
        // A search cancelled here still has its UI update queued, but that update checks the token
        // and does nothing.
        _search?.Cancel();
        _search = null;
    }

    partial void OnTextChanged(string value)
    {
        Cancel();
        FoundNone = false;
        // Blank text never reaches the database; the list and Notice are cleared at once.
        if (string.IsNullOrWhiteSpace(value))
        {
            Results.Clear();
            Notice = null;
            return;
        }
        _search = new CancellationTokenSource();
        // The task is not awaited; failures inside the try are turned into a Notice.
        _ = SearchAsync(value, _search.Token);
    }

    private async Task SearchAsync(string text, CancellationToken cancellationToken)
    {
        _onUiThread(() => Notice = Texts.People.PreparingSearch);
        // Because of ConfigureAwait(false), the rest may run off the UI thread, so every property
        // change goes through _onUiThread. A cancel during the delay ends the task before the
        // database is queried.
        await Task.Delay(SearchDelay, cancellationToken).ConfigureAwait(false);
        cancellationToken.ThrowIfCancellationRequested();
        try
        {
            // The first 50 matches, best first, with what the tree knows of each.
            var ids = await _database.FindPersonsAsync(text, 50, cancellationToken).ConfigureAwait(false);
            var graph = _database.Graph;
            var relations = Relations(graph, ids, cancellationToken);
            // The couples the relation words speak of are read with the people.
            var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids,
                [.. relations.Values.Select(r => r.CoupleId).OfType<Guid>()]), cancellationToken).ConfigureAwait(false);
            var options = ids
                .Select(id => (Id: id, Info: details.Person(id)))
                .Select(p => relations.TryGetValue(p.Id, out var relation)
                    ? new PersonOption(p.Id, PersonText.Name(p.Info.Name), _text.Life(p.Info), PersonText.SexCode(graph?.SexOf(p.Id)), p.Info.Name,
                        RelationWord(graph, p.Id, relation, details))
                    : new PersonOption(p.Id, PersonText.Name(p.Info.Name), _text.Life(p.Info), PersonText.SexCode(graph?.SexOf(p.Id)), p.Info.Name))
                .ToList();
            _onUiThread(() =>
            {
                // Cancellation can arrive after the options are built, so a stale search must not
                // overwrite newer results.
                if (cancellationToken.IsCancellationRequested) return;
                Results.Clear();
                foreach (var option in options)
                    Results.Add(option);
                // With 0 matches the notice says no one was found; with exactly 50 the limit may
                // have cut more, so it says only the first 50 are shown; with 1 to 49 there is no
                // notice.
                Notice = options.Count == 0 ? Texts.People.NoOneFound
                    : options.Count == 50 ? Texts.People.ShowingFirst(50)
                    : null;
                FoundNone = options.Count == 0;
            });
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) {}
        catch (Exception ex)
        {
            // Any other error shows its message and leaves the previous results in place.
            _onUiThread(() => Notice = ex.Message);
        }
    }

    private Dictionary<Guid, (HomeRelation Relation, Guid? CoupleId)> Relations(
        FamilyGraph? graph, IReadOnlyList<Guid> ids, CancellationToken cancellationToken)
    {
        var result = new Dictionary<Guid, (HomeRelation, Guid?)>();
        // Without RelativeTo or a loaded graph the map stays empty, so no option carries a
        // relation word.
        if (RelativeTo is not Guid relativeTo || graph is null) return result;

        var names = RelationshipNamers.Current;
        foreach (var id in ids)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var relation = HomeRelation.Find(graph, relativeTo, id, names);
            // People with no relation, and the person open, are left out of the map, so they
            // appear without a relation word.
            if (relation.Kind is not (HomeRelationKind.None or HomeRelationKind.Home))
            {
                // For a partner with no relation names, RelativeTo's first couple with this person
                // is recorded, so RelationWord can choose the label from that couple's kind and
                // state.
                if (relation?.Kind == HomeRelationKind.PartnerOf && relation.Names?.Count == 0)
                {
                    Guid? coupleId = graph.Couples(relativeTo)
                        .Where(c => c.PartnerId == id)
                        .Select(c => (Guid?)c.CoupleId)
                        .FirstOrDefault();
                    result[id] = (relation, coupleId);
                    continue;
                }
                result[id] = (relation!, null);
            }
        }
        return result;
    }

    /// <summary>
    /// This is called only for ids in the Relations map, which is filled only when the graph and
    /// RelativeTo are set, so the null-forgiving uses hold.
    /// </summary>
    private string RelationWord(
        FamilyGraph? graph, Guid id,
        (HomeRelation Relation, Guid? CoupleId) found, TreeDetails details)
    {
        // A couple counts as married only when the search details hold it with the Married kind;
        // a missing couple is not married.
        var active = found.CoupleId is { } c
            && details.Couples.GetValueOrDefault(c) is { Kind: CoupleKind.Married };
        // With no couple id, both active and former are false.
        var former = found.CoupleId is { } f && details.CoupleState(f).IsFormer;
        return found.Relation.Word(PersonText.PartnerLabel(
            graph!.SexOf(id), graph.SexOf(RelativeTo!.Value), active, former));
    }
}
