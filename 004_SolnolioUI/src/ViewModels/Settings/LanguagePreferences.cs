using Solnolio.Core.Localization;
using Solnolio.Core.Localization.Building;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Settings;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public sealed record LanguageOption(string Id, string Name)
{
	public override string ToString() => Name;
}

/// <summary>
/// The app's language, and the way to try a translation file that isn't
/// built in yet.
/// </summary>
public sealed class LanguagePreferences : ObservableObject
{
	private const string TryingALanguage = "file";

	private readonly AppSettings _settings;

	public LanguagePreferences(AppSettings settings)
	{
		_settings = settings;
		Options = BuildOptions();
	}

	/// <summary>
	/// Chooses the word list from the settings and puts it in use — once,
	/// before anything is built.
	/// </summary>
	public static TextLanguage Apply(AppSettings settings)
	{
		TextLanguage used = TextCatalog.Choose(settings.Language, settings.LanguageFile);
		TextCatalog.Use(used);
		return used;
	}

	public IReadOnlyList<LanguageOption> Options { get; private set; }

	public LanguageOption Selected
	{
		// Falls back to the first entry, the same-as-computer option, when the saved code matches
		// no built-in language.
		get => Options.FirstOrDefault(o => o.Id == SelectedId) ?? Options[0];
		set
		{
			if (value is null || value.Id == SelectedId)
				return;
			// Only the built-in codes go here — a language being tried is
			// never something the picker can move onto.
			if (value.Id == TryingALanguage)
				return;
			_settings.Language = value.Id;
			// Picking a built-in language ends any file being tried.
			_settings.LanguageFile = null;
			Changed(fromPicker: true);
		}
	}

	/// <summary>
	/// Nothing here translates the running screen. The words are captured
	/// when the tree is built, so the honest behaviour is to say so and
	/// reopen — rebuilding would be guessing at what to keep.
	/// </summary>
	public bool NeedsRestart
	{
		get
		{
			TextLanguage chosen = TextCatalog.Choose(_settings.Language, _settings.LanguageFile);
			// Both code and file must match; trying a second file of the same language still needs
			// a reopen.
			return chosen.Code != TextCatalog.Current.Code || chosen.File != TextCatalog.Current.File;
		}
	}

	/// <summary>A language for testing was chosen, whatever its coverage is.</summary>
	public bool IsTryingFile => _settings.LanguageFile is not null;
	public string? Coverage
	{
		get
		{
			// Coverage is shown only for the file actually loaded now, not one chosen but waiting
			// for a restart.
			if (TextCatalog.Current.File is null || TextCatalog.Current.File != _settings.LanguageFile)
				return null;
			int total = TextCatalog.Source().Sum(a => a.Texts.Count);
			// Capped at the total, so a file with more entries than the source, say 130 of 120,
			// reads as 120 of 120.
			return Language.Coverage(Math.Min(TextCatalog.Current.Count, total), total);
		}
	}
	/// <summary>Why the chosen language is not in use, when it isn't.</summary>
	public string? FileProblem
	{
		get
		{
			string? file = _settings.LanguageFile;
			// A file already loaded counts as fine even if it has since been moved or deleted.
			if (file is null || TextCatalog.Current.File == file || CanRead(file))
				return null;
			return Language.FileGone(file);
		}
	}

	/// <summary>The name offered when a translation file is saved.</summary>
	public string SuggestedFileName => "solnolio-" + (LanguageCode ?? "new") + ".po";

	/// <summary>
	/// Writes a file to translate from: the source texts, filled with what
	/// the file being tried, or else the built-in language, already holds.
	/// </summary>
	public void SaveTranslationFile(string path)
	{
		string? code = LanguageCode;
		PoFile? previous = null;
		string? existing = _settings.LanguageFile;
		if (existing is not null && File.Exists(existing))
		{
			previous = PoFile.Read(existing);
			// A file being tried overrides the language code with the one it declares.
			code = previous.Language;
		}
		else if (code is not null)
			previous = TextCatalog.ReadBuiltIn(code);
		PoFile best = TextTranslations.Merge(TextCatalog.Source(), previous, code ?? "");
		// With no code, the merge used an empty one, so the Language header is explicitly cleared
		// for the translator to fill.
		if (code is null) best["Language"] = "";
		best.Write(path);
	}

	private string SelectedId
	{
		get
		{
			if (_settings.LanguageFile is not null)
				return TryingALanguage;
			TextLanguage? found = TextCatalog.Find(_settings.Language);
			return found is null ? "" : found.Code;
		}
	}

	/// <summary>The catalog's own language code, when there is one.</summary>
	private string? LanguageCode
	{
		get
		{
			TextLanguage chosen = _settings.LanguageFile is null
				? TextCatalog.Find(_settings.Language) ?? TextCatalog.ForSystem()
				: TextCatalog.Current;
			// English is the source language, so it yields no code and the suggested file name
			// becomes solnolio-new.po.
			return chosen.Code == TextLanguage.English.Code ? null : chosen.Code;
		}
	}

	private static bool CanRead(string file)
	{
		try
		{
			TextLanguage.FromPo(PoFile.Read(file), file);
			return true;
		}
		catch (Exception e) when (e is IOException or UnauthorizedAccessException or FormatException)
		{
			return false;
		}
	}

	private void ReplaceOptions(List<LanguageOption> options)
	{
		Options = options;
		OnPropertyChanged(nameof(Options));
		OnPropertyChanged(nameof(Selected));
	}

    private List<LanguageOption> BuildOptions()
    {
        // The empty id is the follow-the-system choice, always first, so Selected's fallback lands
        // on it.
        var options = new List<LanguageOption> { new("", Language.SameAsComputer(TextCatalog.ForSystem().Name)) };
		options.AddRange(TextCatalog.BuiltIn.Select(l => new LanguageOption(l.Code, l.Name)));
		string? file = _settings.LanguageFile;
		// A file in use goes by its own language name; one not loaded yet
		// goes by its file name.
		if (file is not null)
		{
			string name = TextCatalog.Current.File == file
				? TextCatalog.Current.Name
				: Path.GetFileNameWithoutExtension(file);
			options.Add(new LanguageOption(TryingALanguage, Language.FileBeingTried(name)));
		}
		return options;
	}

    private void Changed(bool fromPicker = false)
    {
        var options = BuildOptions();
        // Records compare by value, so an unchanged list is never replaced and the picker keeps
        // its selection.
        if (!options.SequenceEqual(Options))
        {
            // A bound picker refreshes its list in place, under itself. When
            // the change came FROM the picker, that is an item collection
            // changing inside its own selection handler, which Avalonia
            // rejects ("Selection change disabled while raising
            // SelectionChanged"), so the new list is posted to follow it.
            switch (fromPicker)
            {
                // The list is rebuilt inside the posted call, so it reflects the settings as they
                // stand when it runs, not when it was queued.
                case true : Dispatcher.UIThread.Post(() => ReplaceOptions(BuildOptions())); break;
                default: ReplaceOptions(options); break;
            }
        }
		OnPropertyChanged(nameof(Selected));
		OnPropertyChanged(nameof(NeedsRestart));
		OnPropertyChanged(nameof(IsTryingFile));
		OnPropertyChanged(nameof(Coverage));
		OnPropertyChanged(nameof(FileProblem));
	}

	public string? TryFile(string path)
	{
		try
		{
			// Parsed only to validate; the setting changes only after the file reads, and the
			// language takes effect on reopen.
			TextLanguage.FromPo(PoFile.Read(path), path);
		}
		catch (Exception e) when (e is IOException or UnauthorizedAccessException or FormatException)
		{
			return Language.FileNotRead(Path.GetFileName(path), e.Message);
		}

		_settings.LanguageFile = path;
		Changed();
		return null;
	}

	public void StopTrying()
	{
		_settings.LanguageFile = null;
		Changed();
	}
}
