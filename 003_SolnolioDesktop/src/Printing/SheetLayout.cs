/*
 * Lays out a print document on fixed-size PDF pages with SkiaSharp. Write first turns the
 * document's blocks into measured rows and its footnotes into note blocks, each holding a
 * precomputed height and a closure that draws it later. Paginate then places rows top to bottom
 * and keeps room at each page's foot for the notes first cited there. After that, Write draws
 * every page with its rows, note rule, notes, footer and page count. TextSet owns the styles and
 * fonts, splits text into runs with fallback faces for missing glyphs, and wraps tokens to a
 * width. The drawing closures capture it, so it must outlive all drawing.
 */
using System.Globalization;
using System.Text;
using Solnolio.Core.Localization;
using Solnolio.Core.Printing;
using SkiaSharp;

namespace Solnolio.Desktop.Printing ;

/// <summary>
/// Turns a genealogical document into fixed PDF pages.
/// </summary>
internal static class SheetLayout
	{
	/// <summary>
	/// Near-black for main text, grey for secondary text and markers, light grey for the horizontal
	/// rules.
	/// </summary>
	private static readonly SKColor Ink = new(28, 28, 28);
	private static readonly SKColor Muted = new(94, 94, 94);
	private static readonly SKColor Rule = new(180, 180, 180);

	/// <summary>
	/// The using declarations dispose pdf before text, so every row closure, which captures text
	/// and the images it owns, has drawn before the fonts are released.
	/// </summary>
	public static void Write(PrintDocument document, PaperSize paper, Stream output, SheetFonts fonts)
		{
		float pageWidth = (float)paper.Width;
		float pageHeight = (float)paper.Height;

		using TextSet text = new(fonts);
		// Content width is the page width less a 54-point margin on each side: a width of 600
		// leaves 492, and rows are drawn from x = 54.
		float content = pageWidth - 108;
		List<Row> rows = Rows(document, content, text);
		// Footnotes are numbered from 1 in list order, so note n sits at index n - 1, which the
		// page note lookups and Paginate rely on.
		List<NoteBlock> notes = document.Footnotes
			.Select((string note, int i) => Note(i + 1, note, content, text))
			.ToList();
		// Rows must fit between 54 and pageHeight - 54. The footer baseline at pageHeight - 30
		// lies below that band, so it never overlaps content.
		List<Page> pages = Paginate(rows, notes, 54, pageHeight - 54);
		SKDocumentPdfMetadata metadata = new()
			{
			Title = document.Title,
			Creator = "Ættir",
			Producer = "Ættir",
			Creation = DateTime.Now,
			Modified = DateTime.Now,
			RasterDpi = 300
			};
		using SKDocument pdf = SKDocument.CreatePdf(output, metadata)
			?? throw new IOException("The PDF writer could not be started.");

		for (int p = 0; p < pages.Count; p++)
			{
			SKCanvas canvas = pdf.BeginPage(pageWidth, pageHeight);
			Page page = pages[p];
			foreach ((Row row, float y) in page.Rows)
				{
				row.Draw(canvas, 54, y);
				}
			if (page.Notes.Count > 0)
				{
				// Notes are bottom-aligned: their block ends at the bottom margin. NotesHeight
				// already includes the 12 points reserved for the separator rule.
				float noteTop = pageHeight - 54 - page.NotesHeight;
				using SKPaint ruleStroke = new()
					{
					Color = Rule,
					StrokeWidth = 0.6f,
					IsAntialias = true
					};
				// The separator spans a third of the content width, 6 points below the reserved
				// top. Notes then start 12 points down, which uses up the reserved allowance.
				canvas.DrawLine(
					54,
					noteTop + 6,
					54 + content / 3,
					noteTop + 6,
					ruleStroke);
				noteTop += 12;
				// page.Notes holds 1-based footnote numbers in the order they were first cited.
				foreach (NoteBlock note in page.Notes.Select(n => notes[n - 1]))
					{
					note.Draw(canvas, 54, noteTop);
					noteTop += note.Height;
					}
				}
			TextStyle right = text.Footer;
			text.DrawLine(canvas, [new Token(document.Footer, right, false)],
				54, pageHeight - 30);
			// The total count is known only because pagination finishes before any page is drawn.
			string number = Texts.Printing.PageOf(p + 1, pages.Count);
			// The page number is right-aligned by subtracting its measured width from the right
			// margin.
			text.DrawLine(canvas, [new Token(number, right, false)],
				pageWidth - 54 - text.Measure(number, right), pageHeight - 30);
			pdf.EndPage();
			}
		pdf.Close();
		}

	/// <summary>
	/// Height excludes SpaceBefore, which Paginate drops at the top of a page. Notes lists cited
	/// footnote numbers, and Draw receives the canvas, left x and top y.
	/// </summary>
	private sealed record Row(
		float Height,
		IReadOnlyList<int> Notes,
		Action<SKCanvas, float, float> Draw,
		float SpaceBefore = 0,
		bool KeepWithNext = false);
	private sealed record NoteBlock(float Height, Action<SKCanvas, float, float> Draw);

	/// <summary>
	/// Rows holds each row with its absolute top y. NotesHeight is the space reserved for this
	/// page's notes, separator included.
	/// </summary>
	private sealed class Page
		{
		public List<(Row Row, float Y)> Rows { get; } = [];
		public List<int> Notes { get; } = [];
		public float NotesHeight { get; set; }
		}

	/// <summary>
	/// Rise lifts glyphs above the baseline for raised note markers. Baseline is the distance from
	/// a line's top to its baseline, because Skia reports Ascent as negative.
	/// </summary>
	private sealed class TextStyle : IDisposable
		{
		private readonly SKTypeface _typeface;
		private readonly SKColor _color;
		private readonly float _rise;

		public TextStyle(SKTypeface typeface, float size, SKColor color, float rise = 0)
			{
			_typeface = typeface;
			_color = color;
			_rise = rise;
			Font = new SKFont(_typeface, size)
				{
				Subpixel = true,
				Edging = SKFontEdging.Antialias
				};
			}

		public SKFont Font { get; }
		public SKTypeface Typeface => _typeface;
		public SKColor Color => _color;
		public float Rise => _rise;
		public float LineHeight => Font.Spacing;
		public float Baseline => -Font.Metrics.Ascent;
		public void Dispose() => Font.Dispose();
		}

	/// <summary>
	/// Space says a space is drawn before the token unless it starts the line. Markers use false so
	/// they attach to the preceding word.
	/// </summary>
	private sealed record Token(string Text, TextStyle Style, bool Space);

	private sealed class TextSet : IDisposable
		{
		private readonly SheetFonts _fonts;
		/// <summary>
		/// Fallback fonts are cached per typeface and size, so each pair is created once and
		/// released in Dispose.
		/// </summary>
		private readonly Dictionary<(SKTypeface Typeface, float Size), SKFont> _fallbackFonts = [];
		private readonly List<IDisposable> _owned = [];

		public TextSet(SheetFonts fonts)
			{
			_fonts = fonts;
			Title = new TextStyle(_fonts.Heading, 22, Ink);
			TitleMarker = new TextStyle(_fonts.Text, 12, Muted, 9);
			Subtitle = new TextStyle(_fonts.Text, 11, Muted);
			Heading = new TextStyle(_fonts.Heading, 13.5f, Ink);
			HeadingMarker = new TextStyle(_fonts.Text, 8, Muted, 5.5f);
			Strong = new TextStyle(_fonts.Strong, 10.5f, Ink);
			Label = new TextStyle(_fonts.Strong, 9.5f, Muted);
			Body = new TextStyle(_fonts.Text, 10, Ink);
			Marker = new TextStyle(_fonts.Text, 6.5f, Muted, 3.8f);
			Quiet = new TextStyle(_fonts.Italic, 9, Muted);
			Note = new TextStyle(_fonts.Text, 8, Ink);
			Footer = new TextStyle(_fonts.Text, 8, Muted);
			}

		/// <summary>
		/// Registers a disposable, such as a decoded picture, to be released with the set. A null
		/// argument is returned untouched.
		/// </summary>
		public T Own<T>(T item) where T : class, IDisposable
			{
			if (item is not null)
				{
				_owned.Add(item);
				}

			return item;
			}

		public TextStyle Title { get; }
		public TextStyle TitleMarker { get; }
		public TextStyle Subtitle { get; }
		public TextStyle Heading { get; }
		public TextStyle HeadingMarker { get; }
		public TextStyle Strong { get; }
		public TextStyle Label { get; }
		public TextStyle Body { get; }
		public TextStyle Marker { get; }
		public TextStyle Quiet { get; }
		public TextStyle Note { get; }
		public TextStyle Footer { get; }

		/// <summary>
		/// A null separator splits on any whitespace, and empty entries are dropped, so runs of
		/// spaces and line breaks collapse to single gaps.
		/// </summary>
		public IEnumerable<Token> Words(string text, TextStyle style) =>
			text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries)
				.Select(w => new Token(w, style, true));

		/// <summary>
		/// Greedy wrap: with width 100 and 80 used, a 25-point word plus a 3-point gap gives 108,
		/// so the line closes and the word opens a new line without a gap. A token wider than the
		/// whole width is split by Break, unless it is a single character, which is placed anyway.
		/// </summary>
		public List<List<Token>> Wrap(IEnumerable<Token> tokens, float width)
			{
			List<List<Token>> lines = [];
			List<Token> line = [];
			float used = 0;
			foreach (Token token in tokens)
				{
				float gap = line.Count > 0 && token.Space ? Measure(" ", token.Style) : 0;
				float measured = Measure(token.Text, token.Style);
				if (line.Count > 0 && used + gap + measured > width)
					{
					lines.Add(line);
					line = [];
					used = 0;
					gap = 0;
					}
				if (measured > width && token.Text.Length > 1)
					{
					foreach (Token piece in Break(token, width))
						{
						// Each piece closes the line before it. The last piece stays open so
						// following tokens can join it.
						if (line.Count > 0) lines.Add(line);
						line = [piece];
						used = Measure(piece.Text, piece.Style);
						}
					continue;
					}
				line.Add(token);
				used += gap + measured;
				}
			if (line.Count > 0) lines.Add(line);
			return lines;
			}

		/// <summary>
		/// Cuts a word at grapheme-cluster boundaries, so surrogate pairs and combining marks stay
		/// whole. A piece is emitted when the next element would overflow it. Only the first piece
		/// keeps the word's Space flag, so continuation lines start flush.
		/// </summary>
		private IEnumerable<Token> Break(Token token, float width)
			{
			StringBuilder piece = new();
			bool space = token.Space;
			foreach (string element in TextElements(token.Text))
				{
				if (piece.Length > 0 && Measure(piece + element, token.Style) > width)
					{
					yield return new Token(piece.ToString(), token.Style, space);
					piece.Clear();
					space = false;
					}
				piece.Append(element);
				}
			if (piece.Length > 0)
				{
				yield return new Token(piece.ToString(), token.Style, space);
				}
			}

		/// <summary>
		/// Measures with the same runs that DrawLine draws, so wrapped widths match what is drawn
		/// even when fallback fonts are used.
		/// </summary>
		public float Measure(string text, TextStyle style) =>
			Runs(text, style).Sum(r => r.Font.MeasureText(r.Text));

		/// <summary>
		/// x is the left edge and baseline the text baseline. The gap before a token is a space
		/// measured in that token's style.
		/// </summary>
		public void DrawLine(SKCanvas canvas, IReadOnlyList<Token> line, float x, float baseline)
			{
			for (int i = 0; i < line.Count; i++)
				{
				Token token = line[i];
				if (i > 0 && token.Space)
					{
					x += Measure(" ", token.Style);
					}
				using SKPaint paint = new() { Color = token.Style.Color, IsAntialias = true };
				foreach ((string text, SKFont font) in Runs(token.Text, token.Style))
					{
					canvas.DrawText(text, x, baseline - token.Style.Rise, font, paint);
					x += font.MeasureText(text);
					}
				}
			}

		private List<(string Text, SKFont Font)> Runs(string text, TextStyle style)
			{
			// Characters the style's face has no glyph for are drawn with a fallback face, split into
			// separate runs so that each run keeps a single font.
			List<(string, SKFont)> runs = [];
			StringBuilder current = new();
			SKFont font = style.Font;
			foreach (Rune rune in text.EnumerateRunes())
				{
				// Whitespace stays in the style's font even if that font has no glyph for it,
				// which avoids breaking runs at spaces.
				SKFont selected = style.Font.GetGlyph(rune.Value) != 0 || Rune.IsWhiteSpace(rune)
					? style.Font
					: FallbackFont(style, rune.Value);
				// Reference comparison works because style fonts and cached fallback fonts are
				// single shared instances.
				if (!ReferenceEquals(selected, font) && current.Length > 0)
					{
					runs.Add((current.ToString(), font));
					current.Clear();
					}
				font = selected;
				current.Append(rune.ToString());
				}
			if (current.Length > 0)
				{
				runs.Add((current.ToString(), font));
				}
			return runs;
			}

		/// <summary>
		/// When no fallback face exists, the style's own font is returned and the glyph is drawn as
		/// that font renders it.
		/// </summary>
		private SKFont FallbackFont(TextStyle style, int codepoint)
			{
			SKTypeface? fallback = _fonts.Fallback(style.Typeface, codepoint);
			if (fallback is null)
				{
				return style.Font;
				}
			(SKTypeface Typeface, float Size) key = (fallback, style.Font.Size);
			if (!_fallbackFonts.TryGetValue(key, out SKFont? font))
				{
				font = new SKFont(fallback, style.Font.Size)
					{
					Subpixel = true,
					Edging = SKFontEdging.Antialias
					};
				_fallbackFonts[key] = font;
				}
			return font;
			}

		private static IEnumerable<string> TextElements(string text)
			{
			TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
			while (enumerator.MoveNext())
				{
				yield return enumerator.GetTextElement();
				}
			}

		/// <summary>
		/// Releases the style fonts, then the cached fallback fonts, then every owned item such as
		/// pictures.
		/// </summary>
		public void Dispose()
			{
			foreach (TextStyle style in new[]
					{
					Title, TitleMarker, Subtitle, Heading, HeadingMarker, Strong, Label, Body,
					Marker, Quiet, Note, Footer
					})
				{
				style.Dispose();
				}
			foreach (IDisposable item in _fallbackFonts.Values.Cast<IDisposable>().Concat(_owned))
				{
				item.Dispose();
				}
			}
		}

	/// <summary>
	/// Blocks map to rows in document order. Minor headings are caught by the second heading case,
	/// and block types with no case add nothing.
	/// </summary>
	private static List<Row> Rows(PrintDocument document, float width, TextSet text)
		{
		List<Row> rows = [];
		foreach (PrintBlock block in document.Blocks)
			{
			switch (block)
				{
				case PrintTitle title:
					rows.Add(Title(title, width, text));
					break;
				case PrintHeading heading when !heading.Minor:
					rows.Add(Heading(heading, width, text));
					break;
				case PrintHeading heading:
					rows.Add(MinorHeading(heading, width, text));
					break;
				case PrintFacts facts:
					rows.AddRange(facts.Rows.Select(f => Fact(f, width, text)));
					break;
				case PrintParagraph paragraph:
					rows.AddRange(Paragraph(paragraph, width, text));
					break;
				}
			}
		return rows;
		}

	/// <summary>
	/// The picture is fitted into an 84-point square at the right, with a 16-point gap before the
	/// text. The row is the taller of text and picture plus 12, which includes the rule drawn 4
	/// points above the row's bottom.
	/// </summary>
	private static Row Title(PrintTitle title, float width, TextSet text)
		{
		// The picture sits at the right edge; the text column narrows to leave room for it.
		SKImage? picture = title.Picture is null ? null : text.Own(SKImage.FromEncodedData(title.Picture.Bytes));
		float textWidth = picture is null ? width : width - 84 - 16;
		List<List<Token>> name = text.Wrap(
			[.. text.Words(title.Name, text.Title), .. Markers(title.NoteNumbers, text.TitleMarker)],
			textWidth);
		List<List<Token>> lines = title.Lines.SelectMany(l => text.Wrap(text.Words(l, text.Subtitle), textWidth)).ToList();
		float height = name.Count * text.Title.LineHeight
			+ (lines.Count > 0 ? 4 + lines.Count * text.Subtitle.LineHeight : 0);
		float rowHeight = Math.Max(height, picture is null ? 0 : 84) + 12;
		return new Row(rowHeight, title.NoteNumbers, (canvas, x, y) =>
			{
			float cursor = y;
			foreach (List<Token> line in name)
				{
				text.DrawLine(canvas, line, x, cursor + text.Title.Baseline);
				cursor += text.Title.LineHeight;
				}
			cursor += 4;
			foreach (List<Token> line in lines)
				{
				text.DrawLine(canvas, line, x, cursor + text.Subtitle.Baseline);
				cursor += text.Subtitle.LineHeight;
				}
			if (picture is not null)
				{
				// The longer side is scaled to 84: a 400×200 image gives ratio 0.21 and draws
				// 84×42, right-aligned at the row top.
				float ratio = 84f / Math.Max(picture.Width, picture.Height);
				float drawnWidth = picture.Width * ratio;
				float drawnHeight = picture.Height * ratio;
				SKRect target = SKRect.Create(x + width - drawnWidth, y, drawnWidth, drawnHeight);
				canvas.Save();
				canvas.ClipRoundRect(new SKRoundRect(target, 4), SKClipOperation.Intersect, antialias: true);
				canvas.DrawImage(picture, target, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear), null);
				canvas.Restore();
				}
			using SKPaint stroke = new() { Color = Rule, StrokeWidth = 0.8f, IsAntialias = true };
			canvas.DrawLine(x, y + rowHeight - 4, x + width, y + rowHeight - 4, stroke);
			});
		}

	/// <summary>
	/// Height adds 6 points for the rule 2 below the last line. KeepWithNext stops the heading from
	/// ending a page without its following row.
	/// </summary>
	private static Row Heading(PrintHeading heading, float width, TextSet text)
		{
		List<Token> tokens = [.. text.Words(heading.Text, text.Heading), .. Markers(heading.NoteNumbers, text.HeadingMarker)];
		List<List<Token>> lines = text.Wrap(tokens, width);
		return new Row(lines.Count * text.Heading.LineHeight + 6, heading.NoteNumbers, (canvas, x, y) =>
			{
			float cursor = y;
			foreach (List<Token> line in lines)
				{
				text.DrawLine(canvas, line, x, cursor + text.Heading.Baseline);
				cursor += text.Heading.LineHeight;
				}
			using SKPaint stroke = new() { Color = Rule, StrokeWidth = 0.5f, IsAntialias = true };
			canvas.DrawLine(x, cursor + 2, x + width, cursor + 2, stroke);
			}, SpaceBefore: 16, KeepWithNext: true);
		}

	/// <summary>
	/// The lead, if present, is drawn on the first line inside a 22-point indent, and the wrapped
	/// text starts after that indent.
	/// </summary>
	private static Row MinorHeading(PrintHeading heading, float width, TextSet text)
		{
		float indent = heading.Lead is null ? 0 : 22;
		List<Token> tokens = text.Words(heading.Text, text.Strong).ToList();
		if (heading.Detail is { } detail)
			{
			tokens.AddRange(text.Words(detail, text.Quiet));
			}
		tokens.AddRange(Markers(heading.NoteNumbers, text.Marker));
		List<List<Token>> lines = text.Wrap(tokens, width - indent);
		return new Row(lines.Count * text.Strong.LineHeight, heading.NoteNumbers, (canvas, x, y) =>
			{
			if (heading.Lead is { } lead)
				{
				text.DrawLine(canvas, [new Token(lead, text.Strong, false)], x, y + text.Strong.Baseline);
				}
			float cursor = y;
			foreach (List<Token> line in lines)
				{
				text.DrawLine(canvas, line, x + indent, cursor + text.Strong.Baseline);
				cursor += text.Strong.LineHeight;
				}
			}, SpaceBefore: 9, KeepWithNext: true);
		}

	/// <summary>
	/// Three columns: a label of at least 96 points or 20% of the width, a date of 22%, then the
	/// text. For width 492, the label is 98.4, the date 108.24, and the text starts at 206.64. Wide
	/// facts drop the date column.
	/// </summary>
	private static Row Fact(PrintFact fact, float width, TextSet text)
		{
		const float gap = 8;
		float labelWidth = Math.Max(96, width * 0.2f);
		float dateWidth = width * 0.22f;
		float textX = fact.Wide ? labelWidth : labelWidth + dateWidth;
		float main = width - textX;
		List<List<Token>> label = text.Wrap(text.Words(fact.Label, text.Label), labelWidth - gap);
		List<List<Token>> date = fact.Wide || fact.Date is null
			? [] : text.Wrap(text.Words(fact.Date, text.Body), dateWidth - 10);
		List<List<Token>> mainLines = text.Wrap([.. text.Words(fact.Text ?? "", text.Body), .. Markers(fact.NoteNumbers, text.Marker)], main);
		List<List<Token>> details = fact.Detail is null
			? [] : text.Wrap(text.Words(fact.Detail, text.Quiet), main);
		// The row is as tall as its tallest column plus 4, where the text column counts both main
		// lines and details.
		float height = Math.Max(
			Math.Max(label.Count * text.Label.LineHeight, date.Count * text.Body.LineHeight),
			mainLines.Count * text.Body.LineHeight + details.Count * text.Quiet.LineHeight) + 4;
		return new Row(height, fact.NoteNumbers, (canvas, x, y) =>
			{
			Column(canvas, label, text.Label, x, y);
			Column(canvas, date, text.Body, x + labelWidth, y);
			// Details continue directly below the main text lines.
			float after = Column(canvas, mainLines, text.Body, x + textX, y);
			Column(canvas, details, text.Quiet, x + textX, after);
			});

		// Draws lines down from y and returns the y below the last line.
		float Column(
			SKCanvas canvas, List<List<Token>> lines, TextStyle style, float x, float y)
			{
			foreach (List<Token> line in lines)
				{
				text.DrawLine(canvas, line, x, y + style.Baseline);
				y += style.LineHeight;
				}
			return y;
			}
		}

	/// <summary>
	/// Every wrapped line becomes its own row, so pages can break inside a paragraph. Only the
	/// first row, the label row when present, gets 8 points of space before.
	/// </summary>
	private static IEnumerable<Row> Paragraph(PrintParagraph paragraph, float width, TextSet text)
		{
		bool first = true;
		if (paragraph.Label is { } note)
			{
			List<List<Token>> lines = text.Wrap(text.Words(note, text.Quiet), width);
			yield return new Row(lines.Count * text.Quiet.LineHeight, [], (canvas, x, y) =>
				{
				foreach (List<Token> line in lines)
					{
					text.DrawLine(canvas, line, x, y + text.Quiet.Baseline);
					y += text.Quiet.LineHeight;
					}
				}, SpaceBefore: 8, KeepWithNext: true);
			first = false;
			}
		// Line endings are normalised so each source line starts a new line. Blank lines become
		// empty half-height spacer rows.
		foreach (string source in paragraph.Text.Replace("\r\n", "\n", StringComparison.Ordinal).Split('\n'))
			{
			if (source.Trim().Length == 0)
				{
				yield return new Row(text.Body.LineHeight / 2, [], (_, _, _) => { });
				continue;
				}
			foreach (List<Token> line in text.Wrap(text.Words(source, text.Body), width))
				{
				yield return new Row(text.Body.LineHeight, [], (canvas, x, y) =>
					text.DrawLine(canvas, line, x, y + text.Body.Baseline),
					first ? 8 : 0);
				first = false;
				}
			}
		}

	/// <summary>
	/// Joins the numbers into one raised, space-less token: [2, 5] gives "2,5". An empty list
	/// yields no token.
	/// </summary>
	private static IEnumerable<Token> Markers(IReadOnlyList<int> numbers, TextStyle style)
		{
		if (numbers.Count > 0)
			{
			yield return new Token(
				string.Join(",", numbers.Select(n => n.ToString(CultureInfo.InvariantCulture))),
				style, false);
			}
		}

	/// <summary>
	/// Uses an 18-point hanging indent, with the number right-aligned to end 5 points before the
	/// note text. Height adds 2 points between notes.
	/// </summary>
	private static NoteBlock Note(int number, string note, float width, TextSet text)
		{
		List<List<Token>> lines = text.Wrap(text.Words(note, text.Note), width - 18);
		string label = number.ToString(CultureInfo.InvariantCulture);
		return new NoteBlock(lines.Count * text.Note.LineHeight + 2, (canvas, x, y) =>
			{
			text.DrawLine(canvas, [new Token(label, text.Note, false)], x + 18 - 5 - text.Measure(label, text.Note), y + text.Note.Baseline);
			foreach (List<Token> line in lines)
				{
				text.DrawLine(canvas, line, x + 18, y + text.Note.Baseline);
				y += text.Note.LineHeight;
				}
			});
		}

	/// <summary>
	/// Places rows on pages, reserving room at the foot of each page for the notes first cited on it.
	/// </summary>
	private static List<Page> Paginate(List<Row> rows, List<NoteBlock> notes, float top, float bottom)
		{
		List<Page> pages =
			[
			new Page()
			];
		// Tracks notes already given space, so a footnote cited again on a later row or page is
		// reserved only once.
		HashSet<int> placed = [];
		float y = top;
		for (int i = 0; i < rows.Count; i++)
			{
			Row row = rows[i];
			Page page = pages[^1];
			// Numbers outside 1..notes.Count are ignored, and repeats within the row are removed.
			List<int> fresh = row.Notes.Where(n => n >= 1 && n <= notes.Count && !placed.Contains(n))
				.Distinct().ToList();
			float before = page.Rows.Count == 0 ? 0 : row.SpaceBefore;
			float extent = before + row.Height;
			// A row kept with the next one must not be separated from it by a page break.
			for (int block = i; rows[block].KeepWithNext && block + 1 < rows.Count; block++)
				{
				// For a heading, then a minor heading, then a fact, extent sums all three, so the
				// chain moves to a new page together.
				extent += rows[block + 1].SpaceBefore + rows[block + 1].Height;
				}
			// On an empty page the fit check is skipped, so a row or chain taller than a page is
			// placed anyway instead of forcing endless new pages.
			float needed = page.Rows.Count == 0
				? 0
				: extent + page.NotesHeight + NotesHeight(fresh, notes, page.Notes.Count == 0);
			// On a break the row's notes move with it, and its SpaceBefore is dropped at the new
			// top.
			if (page.Rows.Count > 0 && y + needed > bottom)
				{
				page = new Page();
				pages.Add(page);
				y = top;
				before = 0;
				}
			page.Rows.Add((row, y + before));
			y += before + row.Height;
			// Computed after any page break, so the separator allowance follows the page the row
			// actually lands on.
			page.NotesHeight += NotesHeight(fresh, notes, page.Notes.Count == 0);
			page.Notes.AddRange(fresh);
			placed.UnionWith(fresh);
			}
		return pages;
		}

	/// <summary>
	/// Adds 12 only for the first notes on a page, matching the separator space drawn in Write.
	/// Notes of 20 and 14 on a fresh page give 46.
	/// </summary>
	private static float NotesHeight(List<int> fresh, List<NoteBlock> notes, bool first) =>
		fresh.Count == 0 ? 0 : fresh.Sum(n => notes[n - 1].Height) + (first ? 12 : 0);
	}
