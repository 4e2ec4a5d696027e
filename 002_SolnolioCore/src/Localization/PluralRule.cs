using System.Globalization;

namespace Solnolio.Core.Localization;

/// <summary>
/// The rule a catalogue's "Plural-Forms" header states: how many forms a number can take in that language, and
/// which form a given number takes.
/// </summary>
/// <remarks>
///	<para>
///	The rule is a small C expression in <c>n</c> whose value is the index of the form to use.
///	</para>
///	<para>
///	English has two forms: <c>nplurals=2; plural=(n != 1);</c>. Polish has three: one, numbers ending in 2 to 4
///	(but not 12 to 14), and the rest; it reads
///	</para>
///
///	<code>nplurals=3; plural=(n==1 ? 0 : n%10>=2 && n%10<=4 && (n%100<10 || n%100>=20) ? 1 : 2);</code>
/// </remarks>
public sealed class PluralRule
{
	/// <summary>
	/// How many forms a number can take in the catalogue's language. Always at least 1 (a language with one
	/// form has no plural at all, like Chinese or Japanese).
	/// </summary>
	public int Count { get; }

	readonly Func<long, long> _expression;
	readonly string _text;

	private PluralRule(int count, Func<long, long> expression, string text)
	{
		Count = count;
		_expression = expression;
		_text = text;
	}

	/// <summary>
	/// The form (0 is the first) that the number, sign ignored, takes in this catalogue's language. Never
	/// outside <c>0 … Count - 1</c>, so a translator's slip cannot index past the forms.
	/// </summary>
	public int FormOf(long n) => (int)Math.Clamp(_expression(Math.Abs(n)), 0, Count - 1);

	/// <summary>Read a <c>Plural-Forms</c> header.</summary>
	/// <exception cref="FormatException">The header is not one, or its rule does not read.</exception>
	public static PluralRule Parse(string header)
	{
		int? count = null;
		Func<long, long>? expression = null;

		foreach (var part in header.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			var equals = part.IndexOf('=');
			if (equals < 0) continue;
			var key = part[..equals].Trim();
			var value = part[(equals + 1)..].Trim();

			// A count outside 1 to 6 is ignored as if absent, so Parse then throws for want of
			// nplurals.
			if (key == "nplurals" && int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var n) && n is >= 1 and <= 6)
				count = n;
			else if (key == "plural")
				expression = new Parser(value).ParseAll();
		}

		if (count is not { } forms || expression is null)
			throw new FormatException($"\"{header}\" is not a Plural-Forms header (nplurals=...; plural=...;).");

		// The trimmed header is kept as given, not rebuilt from the parsed count and rule.
		return new PluralRule(forms, expression, header.Trim());
	}

	/// <summary>
	/// The <c>Plural-Forms</c> header for a language tag; a language not listed here gets the English rule.
	/// </summary>
	public static string HeaderFor(string language)
	{
		var tag = language.Split('-', '_')[0].ToLowerInvariant();
		return tag switch
		{
			// One form for every number.
			"ja" or "ko" or "zh" or "vi" or "th" or "id" or "ms"
				=> "nplurals=1; plural=0;",
			// Zero and one share the singular.
			"fr" or "pt"
				=> "nplurals=2; plural=(n > 1);",
			"pl"
				=> "nplurals=3; plural=(n==1 ? 0 : n%10>=2 && n%10<=4 && (n%100<10 || n%100>=20) ? 1 : 2);",
			"ru" or "uk" or "be" or "bs" or "sr" or "hr"
				=> "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<10 || n%100>=20) ? 1 : 2);",
			"sk" or "cs"
				=> "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;",
			"lt"
				=> "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && (n%100<10 || n%100>=20) ? 1 : 2);",
			"lv"
				=> "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n != 0 ? 1 : 2);",
			"ro"
				=> "nplurals=3; plural=(n==1 ? 0 : (n==0 || (n%100 > 0 && n%100 < 20)) ? 1 : 2);",
			"sl"
				=> "nplurals=4; plural=(n%100==1 ? 0 : n%100==2 ? 1 : n%100==3 || n%100==4 ? 2 : 3);",
			"ga"
				=> "nplurals=5; plural=(n==1 ? 0 : n==2 ? 1 : n<7 ? 2 : n<11 ? 3 : 4);",
			"ar"
				=> "nplurals=6; plural=(n==0 ? 0 : n==1 ? 1 : n==2 ? 2 : n%100>=3 && n%100<=10 ? 3 : n%100>=11 ? 4 : 5);",
			"is"
				=> "nplurals=2; plural=(n%10!=1 || n%100==11);",
			_
				=> "nplurals=2; plural=(n != 1);",
		};
	}

	/// <summary>
	/// English's two forms: one, and everything else.
	/// </summary>
	public static PluralRule OneOther { get; } = Parse("nplurals=2; plural=(n != 1);");

	// Reads the C expression a Plural-Forms header carries: n, numbers, !, % * /, + -, the four
	// comparisons, == !=, && ||, ?: and parentheses.
	private sealed class Parser
	{
		private readonly string _text;
		private int _at;

		public Parser(string text) => _text = text;

		public Func<long, long> ParseAll()
		{
			// Precedence runs from loosest to tightest: ?: then || then && then == != then the
			// comparisons, then + -, then % * /, then !, n, numbers and parentheses.
			var e = Ternary();
			Skip();
			// Anything left after a whole expression, such as a stray ")", makes the rule
			// unreadable rather than being dropped.
			if (_at < _text.Length) throw Error();
			return e;
		}

		Func<long, long> Ternary()
		{
			var condition = Or();
			if (!Take("?")) return condition;
			// Both arms are parsed as a full ternary, so "a ? b : c ? d : e" groups to the right,
			// as in C.
			var then = Ternary();
			if (!Take(":")) throw Error();
			var otherwise = Ternary();
			// Only the chosen arm is evaluated for a given n.
			return n => condition(n) != 0 ? then(n) : otherwise(n);
		}

		Func<long, long> Or()
		{
			var left = And();
			while (Take("||"))
			{
				// The current left is copied before it is reassigned, so the new lambda calls the
				// old one and not itself.
				var l = left;
				var right = And();
				// Results are 0 or 1, as C gives, and the right side is evaluated only when the
				// left is 0.
				left = n => l(n) != 0 || right(n) != 0 ? 1 : 0;
			}
			return left;
		}

		Func<long, long> And()
		{
			var left = Equality();
			while (Take("&&"))
			{
				var l = left;
				var right = Equality();
				left = n => l(n) != 0 && right(n) != 0 ? 1 : 0;
			}
			return left;
		}

		Func<long, long> Equality()
		{
			var left = Relation();
			while (true)
			{
				if (Take("=="))
				{
					var right = Relation();
					var l = left;
					left = n => l(n) == right(n) ? 1 : 0;
				}
				else if (Take("!="))
				{
					var right = Relation();
					var l = left;
					left = n => l(n) != right(n) ? 1 : 0;
				}
				else break;
			}
			return left;
		}

		Func<long, long> Relation()
		{
			var left = Additive();
			while (true)
			{
				if (Take("<="))
				{
					var right = Additive();
					var l = left;
					left = n => l(n) <= right(n) ? 1 : 0;
				}
				else if (Take(">="))
				{
					var right = Additive();
					var l = left;
					left = n => l(n) >= right(n) ? 1 : 0;
				}
				else if (Take("<"))
				{
					var right = Additive();
					var l = left;
					left = n => l(n) < right(n) ? 1 : 0;
				}
				else if (Take(">"))
				{
					var right = Additive();
					var l = left;
					left = n => l(n) > right(n) ? 1 : 0;
				}
				else break;
			}
			return left;
		}

		Func<long, long> Additive()
		{
			var left = Multiplicative();
			while (true)
			{
				// The copy is taken on every pass so each new lambda captures the left operand of
				// its own step.
				var l = left;
				if (Take("+"))
				{
					var right = Multiplicative();
					left = n => l(n) + right(n);
				}
				else if (Take("-"))
				{
					var right = Multiplicative();
					left = n => l(n) - right(n);
				}
				else break;
			}
			return left;
		}

		Func<long, long> Multiplicative()
		{
			var left = Unary();
			while (true)
			{
				var l = left;
				if (Take("%"))
				{
					var right = Unary();
					// A zero divisor gives 0 instead of throwing; since FormOf passes n with its
					// sign removed, % follows C for every n but long.MinValue, where Math.Abs
					// throws.
					left = n => { var d = right(n); return d == 0 ? 0 : l(n) % d; };
				}
				else if (Take("*"))
				{
					var right = Unary();
					left = n => l(n) * right(n);
				}
				else if (Take("/"))
				{
					var right = Unary();
					left = n => { var d = right(n); return d == 0 ? 0 : l(n) / d; };
				}
				else break;
			}
			return left;
		}

		Func<long, long> Unary()
		{
			// "!" applies to the next unary operand only, so "!n == 0" reads as "(!n) == 0".
			if (Take("!"))
			{
				var operand = Unary();
				return n => operand(n) == 0 ? 1 : 0;
			}
			Skip();
			if (Take("("))
			{
				var inner = Ternary();
				if (!Take(")")) throw Error();
				return inner;
			}
			Skip();
			// Only a bare "n" is read; there is no check on what follows, so "n1" fails later at
			// the leftover "1".
			if (_at < _text.Length && _text[_at] == 'n')
			{
				_at++;
				return static n => n;
			}
			var start = _at;
			while (_at < _text.Length && char.IsAsciiDigit(_text[_at])) _at++;
			// An empty run of digits means nothing here forms an operand, and the rule does not
			// read.
			if (start == _at) throw Error();
			// A literal too large for long throws OverflowException rather than FormatException.
			var value = long.Parse(_text.AsSpan(start, _at - start), NumberStyles.None, CultureInfo.InvariantCulture);
			return _ => value;
		}

		private bool Take(string token)
		{
			Skip();
			// CompareOrdinal with a length past the end compares the shorter text and reports a
			// mismatch, so a token is never taken beyond the end.
			if (string.CompareOrdinal(_text, _at, token, 0, token.Length) != 0) return false;
			// A lone <, > or ! does not match the start of <=, >= or !=.
			if ((token is "<" or ">" or "!") && _at + 1 < _text.Length && _text[_at + 1] == '=') return false;
			_at += token.Length;
			return true;
		}

		private void Skip()
		{
			while (_at < _text.Length && char.IsWhiteSpace(_text[_at])) _at++;
		}

		/// <summary>
		/// The position is 1-based: it counts from the first character of the expression, not of
		/// the header.
		/// </summary>
		private FormatException Error() =>
			new($"The plural expression \"{_text}\" cannot be read at position {_at + 1}.");
	}
}
