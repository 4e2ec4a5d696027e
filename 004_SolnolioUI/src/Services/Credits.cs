using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Solnolio.Core.Localization;
using Solnolio.Core.Updates;

namespace Solnolio.UI.Services;

/// <summary>A licence text shipped as a resource, with its title and copyright line.</summary>
public sealed record LicenceText(string Title, string Resource, string? Copyright = null);

/// <summary>One credited part: what it is used for, its licence and where it comes from.</summary>
public sealed record Credit(string Name, string UsedFor, string Licence, string Notice,
                            string Website, string LicenceUrl,
                            IReadOnlyList<LicenceText> Texts, bool DesktopOnly = false);

/// <summary>A titled group of credits.</summary>
public sealed record CreditGroup(string Title, string Description, IReadOnlyList<Credit> Credits);

/// <summary>The app's acknowledgements: the libraries it is built on, the fonts it ships, the data it uses,
///  and version information. Where a licence text is bundled, it is reproduced rather than merely linked to.</summary>
public static class Credits
{
    /// <summary>The app's version.</summary>
    public static string AppVersion => AppBuild.Version;

    /// <summary>The version line shown in About. A beta release is marked as such.</summary>
    public static string VersionText => AppBuild.Channel == "beta"
        ? Texts.About.VersionBeta(AppBuild.Version) : Texts.About.Version(AppBuild.Version);

    /// <summary>The .NET version the app is built on.</summary>
    private const string DotNetVersion = ".NET 10.0.15";

    /// <summary>The .NET and operating-system description, such as <c>.NET 10.0.15 · macOS 12.3.1 (Arm64)</c>.</summary>
    public static string Platform => $"{DotNetVersion} · {RuntimeInformation.OSDescription} "
                                     + $"({RuntimeInformation.OSArchitecture})";

    /// <summary>Reads a bundled licence text, a resource of the UI assembly, with its copyright line first
    ///  when it has one.</summary>
    public static string ReadText(LicenceText text)
    {
        // Resources are looked up in the assembly that holds Credits, by the full manifest name
        // stored in LicenceText.Resource, for example "Solnolio.UI.Licenses.MIT.txt". A name that
        // matches no embedded resource does not come back as null. It throws
        // InvalidOperationException with that name, so a misspelt entry in Groups only shows up
        // when its text is opened. The stream and reader are both disposed when the method
        // returns.
        var assembly = typeof(Credits).Assembly;
        using Stream? stream = assembly.GetManifestResourceStream(text.Resource)
                               ?? throw new InvalidOperationException($"The licence text {text.Resource} is not in the app.");
        using StreamReader reader = new(stream);
        var body = reader.ReadToEnd().Replace("\r\n", "\n").TrimEnd();
        return text.Copyright == null ? body : text.Copyright + "\n\n" + body;
    }

    /// <summary>A bundled licence text whose whole content is the notice.</summary>
    private static LicenceText Own(string title, string file)
        => new(title, "Solnolio.UI.Licenses." + file, null);

    /// <summary>A shared licence text, with the copyright line that is put before it.</summary>
    private static LicenceText Template(string title, string file, string copyright)
        => new(title, "Solnolio.UI.Licenses." + file, copyright);

    /// <summary>
    /// Builds the name of an OFL text kept beside a font's files. For example, "NotoSans" gives
    /// "Solnolio.UI.Assets.Fonts.NotoSans.OFL.txt". The folder must match the name the resource is
    /// embedded under, or ReadText throws when that licence is opened. Inter does not use this
    /// helper; its entry passes a name under Solnolio.UI.Licenses directly.
    /// </summary>
    private static string FontLicence(string folder) => "Solnolio.UI.Assets.Fonts." + folder + ".OFL.txt";

    /// <summary>A typeface the app ships. Every one is under the SIL Open Font License 1.1, whose text is
    ///  included.</summary>
    private static Credit Font(string name, string website, string notice, string resource)
        => new(name, Texts.Credits.FontUse, "SIL Open Font License 1.1", notice, website, "https://openfontlicense.org",
            [new LicenceText("Open Font License", resource, null)], false);

    /// <summary>Everything the app acknowledges: the software it is built on, the fonts it ships and the data
    ///  it uses.</summary>
    public static IReadOnlyList<CreditGroup> Groups { get; } =
    [
        new(Texts.Credits.Software, Texts.Credits.SoftwareDescription,
        [
            new Credit("Avalonia", Texts.Credits.AvaloniaUse, "MIT", "Copyright 2013-2026 © The AvaloniaUI Project",
                "https://avaloniaui.net", "https://github.com/AvaloniaUI/Avalonia/blob/master/licence.md",
                [Template("MIT License", "MIT.txt", "Copyright 2013-2026 © The AvaloniaUI Project")], false),
            new Credit(Texts.Credits.SkiaSharpName, Texts.Credits.SkiaSharpUse, Texts.Credits.MitAndLibraries,
                "Copyright (c) 2015-2016 Xamarin, Inc. Copyright (c) 2017-2018 Microsoft Corporation.",
                "https://github.com/mono/SkiaSharp", "https://github.com/mono/SkiaSharp/blob/main/LICENSE.md",
                [Own("MIT License", "SkiaSharp.txt"), Own(Texts.Credits.ThirdPartyNotices, "SkiaSharp-notices.txt")], false),
            new Credit("ANGLE", Texts.Credits.AngleUse, "BSD-3-Clause", "Copyright 2018 The ANGLE Project Authors",
                "https://chromium.googlesource.com/angle/angle",
                "https://chromium.googlesource.com/angle/angle/+/main/LICENSE",
                [Own("BSD License", "ANGLE.txt")], true),
            new Credit("MicroCom.Runtime", Texts.Credits.MicroComUse, "MIT", "Copyright 2021 © Nikita Tsukanov",
                "https://github.com/kekekeks/MicroCom", null,
                [Template("MIT License", "MIT.txt", "Copyright 2021 © Nikita Tsukanov")],
                true),
            new Credit("Tmds.DBus.Protocol", Texts.Credits.DBusUse, "MIT", "Copyright Tom Deseyn",
                "https://github.com/tmds/Tmds.DBus", "https://github.com/tmds/Tmds.DBus/blob/main/LICENSE",
                [Template("MIT License", "MIT.txt", "Copyright Tom Deseyn")],
                true),
            new Credit("CommunityToolkit.Mvvm", Texts.Credits.MvvmUse, "MIT", "Copyright © .NET Foundation and Contributors",
                "https://github.com/CommunityToolkit/dotnet",
                "https://github.com/CommunityToolkit/dotnet/blob/main/License.md",
                [Own("MIT License", "CommunityToolkit.txt"), Own(Texts.Credits.ThirdPartyNotices, "CommunityToolkit-notices.txt")], false),
            new Credit(".NET", Texts.Credits.DotNetUse, Texts.Credits.MitAndParts,
                "Copyright (c) .NET Foundation and Contributors", "https://dotnet.microsoft.com",
                "https://github.com/dotnet/runtime/blob/main/LICENSE.TXT",
                [Own("MIT License", "DotNet.txt"), Own(Texts.Credits.ThirdPartyNotices, "DotNet-notices.txt")], false),
            new Credit("Microsoft.Data.Sqlite", Texts.Credits.DataSqliteUse, "MIT",
                "Copyright (c) .NET Foundation and Contributors", "https://github.com/dotnet/efcore",
                "https://github.com/dotnet/efcore/blob/main/LICENSE.txt",
                [Template("MIT License", "MIT.txt", "Copyright (c) .NET Foundation and Contributors")], false),
            new Credit("SQLitePCLRaw", Texts.Credits.SqlitePclUse, "Apache-2.0",
                "Copyright 2014-2024 SourceGear, LLC", "https://github.com/ericsink/SQLitePCL.raw",
                "https://www.apache.org/licenses/LICENSE-2.0",
                [Template("Apache License 2.0", "Apache-2.0.txt", "Copyright 2014-2024 SourceGear, LLC")], false),
            new Credit("SQLite", Texts.Credits.SqliteUse, Texts.Credits.PublicDomain, Texts.Credits.SqliteNotice,
                "https://sqlite.org", "https://sqlite.org/copyright.html", [], false),
            new Credit("PDFium", Texts.Credits.PdfiumUse, Texts.Credits.BsdAndApache,
                "Copyright 2014 The PDFium Authors", "https://pdfium.googlesource.com/pdfium/",
                "https://pdfium.googlesource.com/pdfium/+/refs/heads/main/LICENSE",
                [Own("PDFium License", "PDFium.txt")], true),
            new Credit(Texts.Credits.PdfiumLibrariesName, Texts.Credits.PdfiumLibrariesUse,
                Texts.Credits.PdfiumLibraryLicences, "Portions of this software are copyright © The FreeType Project (www.freetype.org). All rights reserved.",
                "https://pdfium.googlesource.com/pdfium/+/refs/heads/main/third_party/", null,
                [Own(Texts.Credits.TheirLicences, "PDFium-notices.txt")], true),
            new Credit(Texts.Credits.PdfiumBinariesName, Texts.Credits.PdfiumBinariesUse, "MIT",
                "Copyright 2014-2025 Benoit Blanchon", "https://github.com/bblanchon/pdfium-binaries",
                "https://github.com/bblanchon/pdfium-binaries/blob/master/LICENSE",
                [Own("MIT License", "PDFium-binaries.txt")], true),
            new Credit("QR Code Generator for .NET", Texts.Credits.QrCodeUse, "MIT",
                "Copyright (c) 2018 Manuel Bleichenbacher", "https://github.com/manuelbl/QrCodeGenerator",
                "https://github.com/manuelbl/QrCodeGenerator/blob/master/LICENSE",
                [Template("MIT License", "MIT.txt", "Copyright (c) 2018 Manuel Bleichenbacher")], false),
            new Credit("LibTiff.Net", Texts.Credits.LibTiffUse, "BSD-3-Clause",
                "Copyright (c) 2008-2019, Bit Miracle", "https://github.com/BitMiracle/libtiff.net",
                "https://bitmiracle.github.io/libtiff.net/help/articles/license.html",
                [Own("BSD License", "LibTiff.Net.txt")], true),
        ]),
        new(Texts.Credits.Fonts, Texts.Credits.FontsDescription,
        [
            Font("Inter", "https://rsms.me/inter/",
                "Copyright (c) 2016 The Inter Project Authors",
                "Solnolio.UI.Licenses.Inter.txt"),
            Font("Noto Sans", "https://notofonts.github.io",
                "Copyright 2022 The Noto Project Authors", FontLicence("NotoSans")),
            Font("Source Sans 3", "https://github.com/adobe-fonts/source-sans",
                "Copyright 2010-2020 Adobe, with Reserved Font Name 'Source'", FontLicence("SourceSans3")),
            Font("IBM Plex Sans", "https://github.com/IBM/plex",
                "Copyright © 2017 IBM Corp. with Reserved Font Name \"Plex\"", FontLicence("IBMPlexSans")),
            Font("Atkinson Hyperlegible Next", "https://github.com/googlefonts/atkinson-hyperlegible-next",
                "Copyright 2020-2024 The Atkinson Hyperlegible Next Project Authors", FontLicence("AtkinsonHyperlegibleNext")),
            Font("Source Serif 4", "https://github.com/adobe-fonts/source-serif",
                "Copyright 2014 The Source Serif 4 Project Authors", FontLicence("SourceSerif4")),
            Font("Newsreader", "https://github.com/productiontype/Newsreader",
                "Copyright 2020 The Newsreader Project Authors", FontLicence("Newsreader")),
            Font("Noto Serif", "https://notofonts.github.io",
                "Copyright 2022 The Noto Project Authors", FontLicence("NotoSerif"))
        ]),
        new(Texts.Credits.Data, Texts.Credits.DataDescription,
        [
            new Credit(Texts.Credits.SsbName, Texts.Credits.SsbUse, "CC BY 4.0", Texts.Credits.SsbName,
                "https://www.ssb.no", "https://creativecommons.org/licenses/by/4.0/", [], false),
            new Credit("Kartverket", Texts.Credits.KartverketUse, "CC BY 4.0", "© Kartverket",
                "https://www.kartverket.no", "https://creativecommons.org/licenses/by/4.0/", [], false),
            new Credit(Texts.Credits.WikidataName, Texts.Credits.WikidataUse, "CC0", Texts.Credits.WikidataNotice,
                "https://www.wikidata.org", "https://creativecommons.org/publicdomain/zero/1.0/", [], false),
            new Credit("Natural Earth", Texts.Credits.NaturalEarthUse, Texts.Credits.PublicDomain,
                "Made with Natural Earth.", "https://www.naturalearthdata.com",
                "https://www.naturalearthdata.com/about/terms-of-use/", [], false)
        ])
    ];
}
