namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// One <c>{…}</c> of a template: a field pulled from the subject
/// person plus its ordered transformations.
/// </summary>
/// <param name="Key">The field, as it is spelled in the template.</param>
/// <param name="Options">
/// Its transformations, in order. Empty for a bare token.
/// </param>
public sealed record OnlineSearchToken(string Key, IReadOnlyList<string> Options)
{
	/// <summary>The field this token pulls, or <c>null</c> when its key is not one.</summary>
	public OnlineSearchField? Field => OnlineSearchFields.Find(Key);

	/// <summary>Whether the token carries a given transformation.</summary>
	public bool Has(string option) => Options.Contains(option, StringComparer.Ordinal);

	/// <inheritdoc/>
	public override string ToString() => Options.Count == 0
		? "{" + Key + "}"
		: "{" + Key + ":" + string.Join(',', Options) + "}";
}

/// <summary>
/// One of a search parameter's values: a token and nothing else, plain text, or a mix.
/// </summary>
/// <param name="Name">The parameter's key.</param>
/// <param name="Value">The value; <c>null</c> when the parameter has none.</param>
public sealed record OnlineSearchParameter(string Name, string? Value)
{
	/// <summary>
	/// The value when it is exactly one token, and <c>null</c> otherwise.
	/// </summary>
	public OnlineSearchToken? Token =>
		Value is { } v ? OnlineSearchTemplate.SingleToken(v) : null;

	/// <summary>A value that mixes a token with anything around it.</summary>
	public bool IsMixed =>
		Value is { } v && Token is null && OnlineSearchTemplate.Tokens(v).Count > 0;
}

/// <summary>
/// A search site's address split into the way the page's form reads it:
/// a path part for
/// <c>host/path</c>, then a list of parameters with an optional fragment
/// on the end.
/// </summary>
/// <param name="Start">Everything before the first <c>?</c> — scheme, host, and path.</param>
/// <param name="Parameters">Each key=value, in order.</param>
/// <param name="Fragment">Whatever followed a <c>#</c>, or <c>null</c>.</param>
public sealed record OnlineSearchAddress(
	string Start,
	IReadOnlyList<OnlineSearchParameter> Parameters,
	string? Fragment)
{
}
