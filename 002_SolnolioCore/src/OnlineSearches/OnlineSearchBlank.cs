namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// One token blanked out of an address: the token, its parameter and their value — and
/// <see cref="Parameter"/> is <c>null</c> when the whole value is the
/// token.
/// </summary>
/// <param name="Token">The blanked token.</param>
/// <param name="Parameter">Its parameter's key, or <c>null</c> when the token is the whole value.</param>
/// <param name="Value">The value the token was found in.</param>
public sealed record OnlineSearchBlank(OnlineSearchToken Token, string? Parameter, string Value)
{
	/// <summary>
	/// Whether the token names a known field of the person, which the
	/// year margin is not.
	/// </summary>
	public bool IsPersonFact => Token.Key != "margin" && Token.Field is not null;

	/// <summary>The parameter's key, or the token's field name when the token is the whole value.</summary>
	public string Label => Parameter ?? OnlineSearchFields.Name(Token.Key);
}
