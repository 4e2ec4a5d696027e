/*
 * Holds the texts of Settings > About in one TextArea named "Credits": group headings with their
 * descriptions, licence summaries, display names of libraries and data sources, two notices, and
 * one line for each item saying what it is used for. Every member is a read-only property that
 * returns _area.Text at the position of its name in the key list, which is also the position of
 * its default entry in the second list. None of the entries holds a placeholder, so the class has
 * no formatting methods. When a credit is added or removed, the names, the entries and the indexes
 * must be kept in step.
 */
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts for the group headings, and the used libraries' uses, of Settings > About.</summary>
public static class Credits
{
	/// <summary>
	/// The two lists line up by position, so the name at position n and the entry at position n
	/// form one text, read back through index n. Entries whose note says to keep a licence or
	/// library name mark words that translators should leave as they are. Notes also place a text,
	/// such as a group heading in Settings &gt; About.
	/// </summary>
	internal static readonly TextArea _area = new("Credits",
		[nameof(Software),
	nameof(SoftwareDescription),
	nameof(Fonts),
	nameof(FontsDescription),
	nameof(Data),
	nameof(DataDescription),
	nameof(ThirdPartyNotices),
	nameof(TheirLicences),
	nameof(PublicDomain),
	nameof(MitAndLibraries),
	nameof(MitAndParts),
	nameof(BsdAndApache),
	nameof(PdfiumLibraryLicences),
	nameof(SkiaSharpName),
	nameof(PdfiumLibrariesName),
	nameof(PdfiumBinariesName),
	nameof(SsbName),
	nameof(WikidataName),
	nameof(SqliteNotice),
	nameof(WikidataNotice),
	nameof(AvaloniaUse),
	nameof(SkiaSharpUse),
	nameof(AngleUse),
	nameof(MicroComUse),
	nameof(DBusUse),
	nameof(MvvmUse),
	nameof(DotNetUse),
	nameof(DataSqliteUse),
	nameof(SqlitePclUse),
	nameof(SqliteUse),
	nameof(PdfiumUse),
	nameof(PdfiumLibrariesUse),
	nameof(PdfiumBinariesUse),
	nameof(LibTiffUse),
	nameof(QrCodeUse),
	nameof(FontUse),
	nameof(SsbUse),
	nameof(KartverketUse),
	nameof(WikidataUse),
	nameof(NaturalEarthUse)]
,
		[new TextEntry("Software") { Note = "Group heading in Settings > About." },
	new TextEntry("Programs and libraries that are part of Ættir."),
	new TextEntry("Fonts") { Note = "Group heading in Settings > About." },
	new TextEntry("The fonts offered in Settings > Appearance, all under the SIL Open Font License 1.1."),
	new TextEntry("Data") { Note = "Group heading in Settings > About: reference data such as the place packs." },
	new TextEntry("Reference data shipped with the app: the place packs and the built-in world map."),
	new TextEntry("Third-party notices") { Note = "A licence text: the licences of the parts a library includes." },
	new TextEntry("Their licences") { Note = "A licence text: the licences of the libraries inside PDFium." },
	new TextEntry("Public domain") { Note = "In place of a licence: free of copyright." },
	new TextEntry("MIT; the libraries inside under their own licences") { Note = "MIT is a licence name; keep it." },
	new TextEntry("MIT; the parts inside under their own licences") { Note = "MIT is a licence name; keep it." },
	new TextEntry("BSD-3-Clause and Apache-2.0") { Note = "Licence names; keep them." },
	new TextEntry("FreeType License; IJG and BSD-3-Clause; zlib; libpng; MIT; BSD-2-Clause; Apache-2.0; Boost; Unicode License V3") { Note = "Licence names; keep them." },
	new TextEntry("SkiaSharp and HarfBuzzSharp") { Note = "Two libraries; keep their names." },
	new TextEntry("Libraries inside PDFium"),
	new TextEntry("PDFium binaries"),
	new TextEntry("Statistics Norway (SSB)") { Note = "Norway's statistics office, Statistisk sentralbyrå." },
	new TextEntry("Wikidata and Statistics Sweden (SCB)") { Note = "Statistics Sweden is Sweden's statistics office, Statistiska centralbyrån." },
	new TextEntry("SQLite is in the public domain; no licence is needed."),
	new TextEntry("No credit required; given as thanks."),
	new TextEntry("The user interface"),
	new TextEntry("Drawing and text shaping, with Skia, HarfBuzz, FreeType, libpng, libjpeg-turbo, zlib and others"),
	new TextEntry("Graphics on Windows"),
	new TextEntry("Talking to Windows and macOS"),
	new TextEntry("Talking to the Linux desktop"),
	new TextEntry("The app's view models"),
	new TextEntry("The runtime the app is built on"),
	new TextEntry("Database access"),
	new TextEntry("Connecting .NET to SQLite"),
	new TextEntry("The database"),
	new TextEntry("PDF previews in Media (desktop app)"),
	new TextEntry("Fonts, images, color and text in PDFs: FreeType, libjpeg-turbo, zlib, libpng, Little CMS, OpenJPEG, Abseil, Anti-Grain Geometry, Dragonbox, fast_float, HarfBuzz, Highway, ICU, LLVM libc and simdutf"),
	new TextEntry("The build of PDFium the app ships (desktop app)"),
	new TextEntry("TIFF previews in Media (desktop app)"),
	new TextEntry("The QR code for pairing a phone"),
	new TextEntry("Text and headings") { Note = "What a bundled font is used for." },
	new TextEntry("Norway's municipalities, counties and church divisions over time, edited for Ættir"),
	new TextEntry("Norway's municipality and county boundaries, today's and 2019's, simplified"),
	new TextEntry("Sweden's and Denmark's divisions over time, and the churches of Norway, Sweden and Denmark, edited for Ættir"),
	new TextEntry("The built-in world map under the maps of events")]
	);

	/// <summary>
	/// Indexes 0 to 5 come in pairs of a heading followed by its description: Software with 1,
	/// Fonts with 3 and Data with 5. Each property calls _area.Text on every read and keeps no
	/// copy.
	/// </summary>
	public static string Software => _area.Text(0);
	public static string SoftwareDescription => _area.Text(1);
	public static string Fonts => _area.Text(2);
	public static string FontsDescription => _area.Text(3);
	public static string Data => _area.Text(4);
	public static string DataDescription => _area.Text(5);
	public static string ThirdPartyNotices => _area.Text(6);
	public static string TheirLicences => _area.Text(7);
	public static string PublicDomain => _area.Text(8);
	public static string MitAndLibraries => _area.Text(9);
	public static string MitAndParts => _area.Text(10);
	public static string BsdAndApache => _area.Text(11);
	public static string PdfiumLibraryLicences => _area.Text(12);
	/// <summary>
	/// Indexes 13 to 17 are display names for items that are given a localized name, and 18 and 19
	/// are notices that stand in place of a licence text.
	/// </summary>
	public static string SkiaSharpName => _area.Text(13);
	public static string PdfiumLibrariesName => _area.Text(14);
	public static string PdfiumBinariesName => _area.Text(15);
	public static string SsbName => _area.Text(16);
	public static string WikidataName => _area.Text(17);
	public static string SqliteNotice => _area.Text(18);
	public static string WikidataNotice => _area.Text(19);
	/// <summary>
	/// Indexes 20 to 39 are the uses, one line for each library, font or data source, and they end
	/// with NaturalEarthUse at 39. A new credit adds its names and entries at the ends of the two
	/// lists and takes index 40 and upward, so no existing index shifts.
	/// </summary>
	public static string AvaloniaUse => _area.Text(20);
	public static string SkiaSharpUse => _area.Text(21);
	public static string AngleUse => _area.Text(22);
	public static string MicroComUse => _area.Text(23);
	public static string DBusUse => _area.Text(24);
	public static string MvvmUse => _area.Text(25);
	public static string DotNetUse => _area.Text(26);
	public static string DataSqliteUse => _area.Text(27);
	public static string SqlitePclUse => _area.Text(28);
	public static string SqliteUse => _area.Text(29);
	public static string PdfiumUse => _area.Text(30);
	public static string PdfiumLibrariesUse => _area.Text(31);
	public static string PdfiumBinariesUse => _area.Text(32);
	public static string LibTiffUse => _area.Text(33);
	public static string QrCodeUse => _area.Text(34);
	public static string FontUse => _area.Text(35);
	public static string SsbUse => _area.Text(36);
	public static string KartverketUse => _area.Text(37);
	public static string WikidataUse => _area.Text(38);
	public static string NaturalEarthUse => _area.Text(39);
}
