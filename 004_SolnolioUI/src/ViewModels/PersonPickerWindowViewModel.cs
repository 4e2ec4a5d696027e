using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>A person as listed in the picker.</summary>
public sealed record PersonOption(Guid Id, string Name, string Life, string? Sex = null,
    NameParts? Parts = null, string? Relation = null);

/// <summary>
/// Identifies a person in a photograph by placing a square over the photo. The square marks the
/// part of the photo used as the person's picture. Completes with the person and the square as
/// pixels of the full image.
/// </summary>
public sealed partial class PersonPictureDialogViewModel : DialogViewModel
{
	private readonly IReadOnlyList<MediaLinkRecord> _links;

	public PersonPictureDialogViewModel(IDatabaseService database, MediaThumbnails? thumbnails,
		Action<Action> onUiThread, Guid mediaId, MediaFileRecord file,
		IReadOnlyList<MediaLinkRecord> links, PersonOption? person)
	{
		MediaId = mediaId;
		File = file;
		_links = links;
		// The square is set before the person so the generated OnPersonChanged does not run
		// against an unset crop; a given person keeps the square found for them.
		Crop = SquareFor(person?.Id);
		Person = person;
		// A person given by the caller cannot be changed, since no search is made for them.
		if (person is null)
			PersonSearch = new PersonSearchViewModel(database, onUiThread, value => Person = value)
			{ Placeholder = Texts.MediaDialogs.TypeAName };
		// The load is not awaited; until it completes Picture stays null and the dialog shows no
		// overlay.
		if (thumbnails is not null && file.CanPreview)
			_ = LoadAsync(thumbnails, onUiThread);
	}

	/// <summary>The photo's id.</summary>
	public Guid MediaId { get; }

	/// <summary>The window can be resized.</summary>
	public override bool IsResizable => true;

	/// <summary>The photo.</summary>
	public MediaFileRecord File { get; }

	/// <summary>The decoded photo; the dialog overlays it when it has one.</summary>
	[ObservableProperty]
	public partial Avalonia.Media.Imaging.Bitmap? Picture { get; private set; }

	/// <summary>Searching for a person to put on the photo; null when one was given.</summary>
	public PersonSearchViewModel? PersonSearch { get; }

	/// <summary>Whether the person can be changed: only when they were searched for.</summary>
	public bool CanChangePerson => PersonSearch is not null;

	/// <summary>
	/// The square over the photo, in pixels of its full-size image.
	/// </summary>
	/// <remarks>
	/// Where that square was left for this person on the record, or otherwise the default square
	/// of the person's picture.
	/// </remarks>
	[ObservableProperty]
	public partial MediaCrop Crop { get; set; }

	/// <summary>Changing who they are re-aims the square.</summary>
	partial void OnPersonChanged(PersonOption? value)
	{
		// Clearing the person leaves the square where it was, so picking someone again re-aims it
		// from their link or the default.
		if (value is not null) Crop = SquareFor(value.Id);
	}

	/// <summary>The person the photo is linked to, chosen with
	/// <see cref="PersonSearch"/> or given by the caller; null until then.</summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasPerson), nameof(Help))]
	[NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
	public partial PersonOption? Person { get; private set; }

	/// <summary>Whether <see cref="Person"/> is someone.</summary>
	public bool HasPerson => Person is not null;

	/// <summary>What is being asked: who the square should go onto, or asking who is in the
	/// photo at all.</summary>
	public string Help => Person is { } who
		? Texts.MediaDialogs.DragSquareOnto(who.Name)
		: Texts.MediaDialogs.FindPersonInPhoto;

	[RelayCommand]
	private void ChangePerson() => Person = null;

	/// <summary>
	/// Confirming requires a person; ConfirmCommand is re-queried whenever Person changes.
	/// </summary>
	protected override bool CanConfirm() => Person is not null;

	/// <summary>The square for this person: where one is written on the record already, or else
	/// the default square of a picture of the photo.</summary>
	private MediaCrop SquareFor(Guid? personId)
	{
		// With a null id this matches a link that has no person, if any; otherwise the default
		// square is used.
		var link = _links.FirstOrDefault(link => (link.EntityType == "person" ? link.EntityId : (Guid?)null) == personId);
		return link?.Region
			?? new PersonPicture(MediaId, default, File, null).Shown;
	}

	private async Task LoadAsync(MediaThumbnails thumbnails, Action<Action> onUiThread)
	{
		// ConfigureAwait(false) leaves the rest off the UI thread, so the bitmap is handed back
		// through onUiThread before it is set.
		var picture = await thumbnails.GetAsync(File, 1024).ConfigureAwait(false);
		onUiThread(() => Picture = picture);
	}
}
