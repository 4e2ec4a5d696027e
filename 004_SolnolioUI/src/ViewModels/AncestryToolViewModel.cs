using System;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A tool that composes the people and the details graph into one ancestry
/// answer, and holds it without reaching for an anchor again.
///
/// Writing one is a way of saying there is a kind of question this program
/// asks, and the people beside it, the details on either side, and the graph
/// that watches the database are already waiting. A family tree needs none of
/// that: it is the tree.
/// </summary>
public abstract partial class AncestryToolViewModel : ViewModelBase, IDisposable
{
	/// <summary>
	/// How long an edit has to settle before it stops the find from
	/// finishing, and becomes the find's reason to begin again. Under half a
	/// second is not a boundary anyone could feel, and a parent one keystroke
	/// further is a calculation nobody asked for.
	/// </summary>
	private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(400);

	/// <summary>
	/// A find perturbed is not a find found late, it is a find begun again, so
	/// two can never finish in the order they began. Only the newest is
	/// allowed to speak.
	/// </summary>
	private int _version;

	/// <summary>
	/// Reloads are backing off an edit. A keystroke that is shortly followed
	/// by another has not changed what the answer will be, only when it
	/// arrives, so this one is owed a delay and a reload, not a
	/// recalculation.
	/// </summary>
	private CancellationTokenSource? _changeDelay;

	/// <summary>
	/// Whether the database events are subscribed; Reload does nothing while this is false.
	/// </summary>
	private bool _attached;
	/// <summary>
	/// Whether the starting person has been chosen for the current database; reset when the
	/// database changes.
	/// </summary>
	private bool _started;

	/// <summary>
	/// Setting <c>Person</c> starts a find, and a find is asynchronous, so a
	/// write that is not going to be visible immediately must not start one.
	/// Deferring loses a find, infinite recursion does not.
	/// </summary>
	private bool _batching;

	/// <summary>
	/// The running find's source; null when nothing is loading.
	/// </summary>
	private CancellationTokenSource? _load;

	/// <summary>
	/// Loading one ancestry relationship out of a graph. What is shown and
	/// the words it is shown in are a decision, and nothing about them is an
	/// id, a load, or a refresh's business.
	/// </summary>
	protected abstract Task<Action> LoadAsync(FamilyGraph graph, Guid person, CancellationToken cancellationToken);

	/// <summary>
	/// Back to nothing, for when there is no database to ask, or no one to
	/// ask about, or nobody is attached to look.
	/// </summary>
	protected abstract void Clear();

	protected PersonText Text { get; } = new();

	protected AncestryToolViewModel(PaneViewModel pane, IDatabaseService database,
		Action<Action> onUiThread, PeopleDirectory people)
	{
		Pane = pane;
		Database = database;
		OnUiThread = onUiThread;
		People = people;
		// Picking a person writes Person, which reloads, then closes the picker.
		Search = new PersonSearchViewModel(database, onUiThread, id =>
		{
			Person = id;
			IsChanging = false;
		})
		{
			Placeholder = Texts.Tools.FindPerson
		};
	}

	/// <summary>
	/// The pane this tool lives in. A tool finds its question and opens the
	/// people it names next to itself, so it needs to know where <i>it</i>
	/// is.
	/// </summary>
	protected PaneViewModel Pane { get; }

	protected IDatabaseService Database { get; }

	/// <summary>
	/// Runs an action on the thread that may change what is shown.
	/// </summary>
	protected Action<Action> OnUiThread { get; }

	protected PeopleDirectory People { get; }

	/// <summary>
	/// Only for the provisional state. Once <see cref="Attach"/> has run, a
	/// database opening and closing under an attached tool arrives through
	/// <see cref="IDatabaseService.CurrentChanged"/>.
	/// </summary>
	public bool IsDatabaseOpen => Database.Current is not null;

	/// <summary>
	/// Finds one of the database's people, the same way the find pane and a
	/// person's own record do.
	/// </summary>
	public PersonSearchViewModel Search { get; }

	/// <summary>
	/// Which person this pane is about, regardless of a mid-perturbement
	/// change, so that perturbing can be cancelled without forgetting.
	/// </summary>
	[ObservableProperty]
	public partial Guid? Person { get; set; }

	/// <summary>
	/// A different person is being picked, but nothing has been accepted
	/// yet. The picker and the current answer are both up; picking someone
	/// writes <see cref="Person"/> and clears this.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasCard), nameof(ShowsPicker))]
	public partial bool IsChanging { get; set; }

	/// <summary>
	/// The composed answer, what a person is being answered about, in the
	/// words of that person's <see cref="PersonText"/> of the moment. Only
	/// the term and the fact beside it; what the term is <i>of</i> is the
	/// heading, and does not repeat itself at every line.
	///
	/// Three things can be said before there is one of these: there is no
	/// database, there is no one to say it of, and no one there is.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasCard), nameof(ShowsPicker))]
	public partial RelationshipStep? Card { get; protected set; }

	/// <summary>
	/// There is an answer and the person means it.
	/// </summary>
	public bool HasCard => Card is not null && !IsChanging;

	/// <summary>
	/// There is nothing for the picker to apologise for being on top of, so
	/// it is not.
	/// </summary>
	public bool ShowsPicker => Card is null || IsChanging;

	[ObservableProperty]
	public partial bool IsLoading { get; protected set; }

	/// <summary>Why there is no answer, for anyone reading down here later.</summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasNotice))]
	public partial string? Notice { get; protected set; }

	public bool HasNotice => Notice is not null;

	/// <summary>
	/// Starts listening to the database and asks the first question.
	/// </summary>
	public void Attach()
	{
		// Attach may be called more than once; without this guard the handlers would subscribe
		// twice and every edit would reload twice.
		if (_attached)
		{
			return;
		}
		_attached = true;

		Database.DataChanged += OnDataChanged;
		Database.CurrentChanged += OnDatabaseChanged;

		// Before the find starts, not after it: the ways of saying there is
		// nobody are settled once, and a reload belongs at their end rather
		// than where they are made.
		Start();
		Reload();
	}

	public void Detach()
	{
		// Safe to call repeatedly, which Dispose relies on.
		if (!_attached)
		{
			return;
		}
		_attached = false;

		Database.DataChanged -= OnDataChanged;
		Database.CurrentChanged -= OnDatabaseChanged;
		// Every pending operation is cancelled so nothing started while attached writes to the
		// pane after it is detached.
		Search.Cancel();
		Cancel(ref _load);
		Cancel(ref _changeDelay);
	}

	/// <summary>
	/// Closing a tab detaches the tool for good.
	/// </summary>
	public void Dispose() => Detach();

	/// <summary>
	/// Whose answer this pane is asking to be given, the database's home person if
	/// there is one and the pane's own record otherwise. Deferred until a database
	/// exists, because the home person belongs to a database.
	///
	/// Runs once per database.
	/// </summary>
	private void Start()
	{
		// With no database open this returns without setting the flag, so a later database change
		// can still choose the first person.
		if (_started || Database.Current is null)
		{
			return;
		}
		_started = true;

		// Writing <see cref="Person"/> here does not reload; the caller reloads once
		// everything is settled.
		_batching = true;
		// A null People falls through to the pane's own record.
		Person = People?.Home ?? Pane.RecordId;
		_batching = false;
	}

	private void OnDataChanged(object? sender, EventArgs e)
	{
		// Cancels the pending delay from any earlier edit before starting a new one.
		var delay = Replace(ref _changeDelay);

		// The continuation runs only if the delay finished uncancelled, so a burst of edits 400 ms
		// apart or closer ends in a single reload, 400 ms after the last one.
		_ = Task.Delay(DataChangeDelay, delay.Token).ContinueWith(_ =>
		{
			// The delay completes on a pool thread, and Reload writes bound properties, so it is
			// sent back to the UI thread.
			OnUiThread(Reload);
		}, delay.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
	}

	private void OnDatabaseChanged(object? sender, EventArgs e)
	{
		OnUiThread(() =>
		{
			// The provisional state's property. Bindings that read it are
			// otherwise asking about a database nobody has opened.
			OnPropertyChanged(nameof(IsDatabaseOpen));

			// The new database has its own home person and its own idea of
			// where this pane is standing. "Nobody" cancels the load for free,
			// and <see cref="Start"/> refuses to run again, so asking earlier
			// would leave the pane empty for the rest of its life.
			_started = false;
			// Person is cleared under the batching flag so the setter's Reload is suppressed; the
			// single Reload after Start asks the new database once.
			_batching = true;
			Person = null;
			_batching = false;
			Start();
			Reload();
		});
	}

	[RelayCommand]
	private void Change() => IsChanging = true;

	/// <summary>
	/// Recalculate the answer from the current database and graph.
	/// </summary>
	[RelayCommand]
	public void Reload()
	{
		// Nobody is attached to look, so there is nobody to tell: an edit made
		// to the database nowhere pays for its consequence the first time
		// something looks, which is again, in full. Until then the held answer
		// is out of date exactly as it is between edits, and the next feels no
		// slower than most.
		if (!_attached || _batching)
		{
			return;
		}

		// Bumped before anything else, even when the pane goes blank below, so a find still in
		// flight sees a newer version and drops its answer instead of overwriting the cleared
		// state.
		var version = ++_version;
		Cancel(ref _load);

		// Nothing has been asked of: there is no database, or no one to ask
		// about. The tools are always being asked now, so this is the only
		// thing a bare pane can say.
		if (Database.Graph is not { } graph || Person is not { } person)
		{
			Card = null;
			Clear();
			IsLoading = false;
			return;
		}

		// A fresh source per load; the previous one was already cancelled and disposed above, so
		// only this find's token stays live.
		var load = Replace(ref _load);
		IsLoading = true;
		_ = RunAsync(version, graph, person, load.Token);
	}

	private async Task RunAsync(int version, FamilyGraph graph, Guid person,
		CancellationToken cancellationToken)
	{
		try
		{
			// The load returns the change rather than performing it, so that the
			// change is made on the UI thread, and only by the newest find.
			var show = await LoadAsync(graph, person, cancellationToken).ConfigureAwait(true);

			// A load that ignores its token can still return after a newer find began; throwing
			// here keeps its result from being queued at all.
			cancellationToken.ThrowIfCancellationRequested();
			OnUiThread(() =>
			{
				// Cancellation alone does not cover a callback already queued to the UI thread
				// before the next Reload ran; the version check is what stops an older find from
				// showing over a newer one.
				if (version != _version)
				{
					return;
				}

				// Only the newest find reaches this point, so the source being dropped is its own.
				// The source is not disposed here, only forgotten.
				_load = null;
				Notice = null;
				show();
				IsLoading = false;
			});
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception ex)
		{
			// Failures become the notice rather than escaping, because the task is discarded by
			// its caller and nothing else would observe the exception.
			OnUiThread(() =>
			{
				if (version != _version)
				{
					return;
				}

				// The previous card is left as it was; only the loading flag and the notice
				// change.
				Notice = ex.Message;
				IsLoading = false;
			});
		}
	}

	/// <summary>
	/// One person of an ancestry relationship, with their name and life.
	/// </summary>
	protected RelationshipStep Step(TreeDetails details, Guid id)
	{
		var person = details.Person(id);
		return new RelationshipStep(id, person.Name, Text.Life(person));
	}

	[RelayCommand]
	private void OpenPerson(Guid personId) => Open(personId, AppSection.Person);

	/// <summary>
	/// Opens somewhere a pane is not already waiting, then shows there: the pane beside this
	/// one, or a new pane while this is the one showing, because this one is what asked. A
	/// breadcrumb that replaced the question out from under its own line would lose the line.
	/// </summary>
	private void Open(Guid personId, AppSection section)
	{
		// Beside only while it is not following. In a tabbed window the pane beside is
		// the overview, and this canvas is what the person just asked about; a record
		// shown there would be thrown away the instant the overview moved on, which is
		// what it does by design.
		var target = Pane.Beside is { IsFollowing: false } beside && !Pane.IsFollowing ? beside : Pane;
		target.ShowRecord(personId);
		target.Section = section;
	}

	/// <summary>
	/// Whatever source was held before is cancelled and disposed, so at most one of each kind is
	/// ever live.
	/// </summary>
	private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
	{
		Cancel(ref current);
		current = new CancellationTokenSource();
		return current;
	}

	/// <summary>
	/// Accepts null. Cancel runs before Dispose so anyone waiting on the token sees the
	/// cancellation.
	/// </summary>
	private static void Cancel(ref CancellationTokenSource? current)
	{
		current?.Cancel();
		current?.Dispose();
		current = null;
	}

	/// <summary>
	/// Every write to Person reloads, except while batching or detached, where Reload returns at
	/// once.
	/// </summary>
	partial void OnPersonChanged(Guid? value) => Reload();
}
