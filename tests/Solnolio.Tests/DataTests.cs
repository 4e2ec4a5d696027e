/*
 * Exercises the database session end to end on real files in a temporary folder: edits with undo
 * and redo, GEDCOM import and export, tree packages, website export, backups, check and repair,
 * media location, merges, problem fixes, name search and the tree chart layout. Each test builds
 * its own database, most from the bundled sample family, and disposing the class removes the
 * folder.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Gedcom;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Core.Website;
using Solnolio.Data.Library;
using Solnolio.Data.Samples;
using Solnolio.Desktop.Website;
using Solnolio.Graph.Layout;
using Xunit;

namespace Solnolio.Tests;

public sealed class DataTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so every test gets its own folder and
    /// no files are shared.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("solnolio-data-").FullName;
    /// <summary>
    /// A fresh device id per instance, passed to every session created or opened in the test.
    /// </summary>
    private readonly Guid _device = Guid.NewGuid();

    public void Dispose()
    {
        // Pooled SQLite connections can keep database files open after the sessions are disposed,
        // and the folder delete below would then fail.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_folder, recursive: true);
    }

    private string At(string name) => Path.Combine(_folder, name);

    private static Phrase Said(string text) => Phrase.Literal(text);

    /// <summary>
    /// Builds a person input with sex F, a birth-type name from the given and surname parts, and
    /// whatever events are passed.
    /// </summary>
    private static PersonInput Person(string given, string surname, params EventInput[] events) =>
        new("F", false, new NameInput(NameTypes.Birth.Type, "", new NameParts(Given: given, Surname: surname)), events);

    /// <summary>
    /// Full names of every person sorted ordinally, so assertions can compare exact sequences;
    /// ordinal order puts a name beginning with Å after those beginning with plain Latin letters.
    /// </summary>
    private static IEnumerable<string> Names(DatabaseSession session) =>
        session.ReadAllPersons().Persons.Values.Select(p => $"{p.Name.Given} {p.Name.Surname}").Order(StringComparer.Ordinal);

    /// <summary>
    /// Creates a new database from the sample family's GEDCOM document and keeps only the session,
    /// dropping the import report.
    /// </summary>
    private async Task<DatabaseSession> SampleAsync() =>
        (await DatabaseSession.CreateFromGedcomAsync(At("Sample.solnolio"), "Sample", _device, SampleFamily.Document(), Said("sample"))).Session;

    [Fact]
    public async Task AddedPersonWithEventIsUndoneAndRedone()
    {
        using var session = await DatabaseSession.CreateAsync(At("Mine.solnolio"), "Mine", _device);
        var id = session.AddPerson(Person("Kari", "Lunde", new EventInput("BIRT", Date: DateColumns.FromGedcom("3 MAR 1901"))), Said("add"));
        Assert.Equal("3 MAR 1901", Assert.Single(session.ReadPerson(id)!.Events).DateValue);

        // Undo takes back the whole addition, person and event together, and redo brings the
        // person back under the same id.
        Assert.True(session.Undo.Undo().Applied);
        Assert.Null(session.ReadPerson(id));
        Assert.True(session.Undo.Redo().Applied);
        Assert.Equal("Kari", session.ReadPerson(id)!.Names[0].Parts.Given);
        Assert.Equal("Mine", session.Name);
    }

    [Fact]
    public async Task SampleFamilyOpens()
    {
        // Disposed at once so the file is closed before it is opened again from disk.
        using (await SampleAsync()) { }
        using var session = await DatabaseSession.OpenAsync(At("Sample.solnolio"), _device);
        // The sample family holds 73 people, the count the package and website tests also expect.
        Assert.Equal(73, session.ReadStats().Persons);
        Assert.Contains("Kari Haugen", Names(session));
    }

    [Fact]
    public async Task GedcomImportedThenExportedKeepsThePeople()
    {
        File.WriteAllText(At("in.ged"), string.Join("\n", "0 HEAD", "1 GEDC", "2 VERS 5.5.1", "1 CHAR UTF-8",
            "0 @I1@ INDI", "1 NAME Ola /Bø/", "1 SEX M", "1 BIRT", "2 DATE 1880", "1 FAMS @F1@",
            "0 @I2@ INDI", "1 NAME Åse /Dal/", "1 SEX F", "1 FAMS @F1@",
            "0 @I3@ INDI", "1 NAME Per /Bø/", "1 FAMC @F1@",
            "0 @F1@ FAM", "1 HUSB @I1@", "1 WIFE @I2@", "1 CHIL @I3@", "0 TRLR", ""));
        var (first, report) = await DatabaseSession.CreateFromGedcomAsync(At("In.solnolio"), "In", _device,
            GedcomReader.Read(At("in.ged")), Said("import"), gedcomPath: At("in.ged"));
        using (first)
        {
            Assert.Equal(3, report.Persons);
            // Living people are not protected in this export, so all three leave under their own
            // names and the reimport can find them.
            first.ExportGedcom(new GedcomExportOptions(ProtectLiving: false), At("out.ged"), "test");
            var (second, _) = await DatabaseSession.CreateFromGedcomAsync(At("Out.solnolio"), "Out", _device,
                GedcomReader.Read(At("out.ged")), Said("import"));
            using (second)
            {
                Assert.Equal(["Ola Bø", "Per Bø", "Åse Dal"], Names(second));
                var per = second.ReadAllPersons().Persons.Single(p => p.Value.Name.Given == "Per").Key;
                // The family link survives the round trip: the child still has both parents.
                Assert.Equal(2, second.Graph.Parents(per).Count);
            }
        }
    }

    [Fact]
    public async Task TreePackageOpensAsTheSameTree()
    {
        using (var sample = await SampleAsync())
            sample.ExportTreePackage(At("sample.solnolio-tree"), "test");
        // The callback answers yes to whatever the package open asks.
        var (session, opened) = await DatabaseSession.CreateFromPackageAsync(At("sample.solnolio-tree"), At("Copy.solnolio"), _device, _ => true);
        using (session)
        {
            Assert.True(opened.MadeOwnTree);
            Assert.Equal("Sample", session.Name);
            Assert.Equal(73, session.ReadStats().Persons);
        }
    }

    [Fact]
    public async Task WebsiteHasItsPageAndData()
    {
        using var session = await SampleAsync();
        // Living people are not protected here either, so all 73 are published.
        var result = session.ExportWebsite(new WebsiteOptions("Our family", ProtectLiving: false), _folder, new DesktopWebsiteWords(new DateFormatter()), new DesktopWebsitePictures(null), "test");

        Assert.Equal(73, result.Persons);
        var page = File.ReadAllText(Path.Combine(result.Folder, "index.html"));
        Assert.Contains("<title>Our family</title>", page);
        // No template placeholder in double braces is left unfilled in the page.
        Assert.DoesNotContain("{{", page);
        Assert.Contains("Haugen", File.ReadAllText(Path.Combine(result.Folder, "data", "surnames.js")));
        Assert.True(File.Exists(Path.Combine(result.Folder, "data", "persons.js")));
    }

    [Fact]
    public async Task BackupIsRestored()
    {
        var path = At("Mine.solnolio");
        var backups = new DatabaseBackups(At("backups"));
        DatabaseBackup backup;
        using (var session = await DatabaseSession.CreateAsync(path, "Mine", _device))
        {
            var id = session.AddPerson(Person("Kari", "Lunde"), Said("add"));
            // The backup is taken after the person is added and before the rename, so restoring it
            // must bring back the first name.
            backup = await session.BackUpAsync(backups, keep: 3);
            Assert.Single(backups.List(session.TreeId));
            session.UpdateName(session.ReadPerson(id)!.Names[0].Id,
                new NameInput(NameTypes.Birth.Type, "", new NameParts(Given: "Other", Surname: "Lunde")), Said("rename"));
        }
        // Restore writes over the database file only after the session above is disposed and the
        // file closed.
        DatabaseBackups.Restore(backup, path);
        using var restored = await DatabaseSession.OpenAsync(path, _device);
        Assert.Equal(["Kari Lunde"], Names(restored));
    }

    [Fact]
    public async Task CheckFindsAFaultThatRepairMends()
    {
        using var session = await DatabaseSession.CreateAsync(At("Mine.solnolio"), "Mine", _device);
        session.AddPerson(Person("Kari", "Lunde"), Said("add"));
        using (var connection = session.Database.OpenConnection())
        using (var command = connection.CreateCommand())
        {
            // Breaks the stored name order directly in SQL, outside the session, so the check has
            // a fault to find.
            command.CommandText = "UPDATE person_name SET sort_order = 4;";
            command.ExecuteNonQuery();
        }

        var report = session.CheckDatabase(checkMediaContent: true);
        // The single person's single name is the one fault counted under name order.
        Assert.Equal(1, report.Results.Single(r => r.Kind == DatabaseCheckKind.NameOrder).Count);
        // Repair reports how many faults it mended, and a second check afterwards must find every
        // check passing.
        Assert.Equal(1, session.RepairDatabase(Said("repair")));
        Assert.True(session.CheckDatabase(checkMediaContent: true).AllOk);
    }

    [Fact]
    public async Task LocatingMediaSkipsAFileThatCannotBeOpened()
    {
        using var session = await DatabaseSession.CreateAsync(At("Mine.solnolio"), "Mine", _device);
        // The base64 text is written as a .png file and imported into the session's media store.
        File.WriteAllBytes(At("kari.png"), Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC"));
        session.ImportMedia([At("kari.png")]);
        Directory.CreateDirectory(At(Path.Combine("moved", "deeper")));
        // Moving the stored file out of the store leaves the media record without its file, which
        // locating must find again under the moved folder.
        File.Move(session.MediaFiles.ListStored().Single().Path, At(Path.Combine("moved", "deeper", "kept.png")));
        // Held open by another, and met before the moved file: the files of a folder come before its subfolders'.
        using var held = new FileStream(At(Path.Combine("moved", "held.txt")), FileMode.Create, FileAccess.Write, FileShare.None);

        // The count is of files found again; the file that cannot be opened is skipped instead of
        // ending the search.
        Assert.Equal(1, session.LocateMediaFiles(At("moved")));
    }

    [Fact]
    public async Task CheckFindsTheSearchIndexSoundAfterMergesAndADelete()
    {
        using var session = await SampleAsync();
        // Waits for the search index to be ready before the first check.
        await session.SearchReady;
        // Counts the faults reported by the integrity check, expected to be zero before and after
        // the changes.
        int Damage() => session.CheckDatabase(checkMediaContent: false).Results.Single(r => r.Kind == DatabaseCheckKind.Integrity).Count;
        Assert.Equal(0, Damage());

        foreach (var match in session.ReadDuplicates().Matches.Take(2))
        {
            var facts = session.ReadMerge(match.First, match.Second)!;
            // Each merge keeps the planner's default person and takes its default choice for every
            // fact.
            session.MergePersons(PersonMergePlanner.Plan(facts, PersonMergePlanner.DefaultKeep(facts)).DefaultChoices(), Said("merge"));
        }
        // Deletes whichever person comes first by key; the index must stay sound whoever it is.
        session.DeletePerson(session.ReadAllPersons().Persons.Keys.First(), Said("delete"));

        Assert.Equal(0, Damage());
    }

    [Fact]
    public async Task RoleFixedTwiceKeepsThePersonAsPrincipal()
    {
        // A census event whose associate has the role WIFE, which the import reports as a
        // relationship role used in a group event.
        File.WriteAllText(At("in.ged"), string.Join("\n", "0 HEAD", "1 GEDC", "2 VERS 5.5.1", "1 CHAR UTF-8",
            "0 @I1@ INDI", "1 NAME Ola /Bø/", "1 CENS", "2 DATE 1900", "2 ASSO @I2@", "3 ROLE WIFE",
            "0 @I2@ INDI", "1 NAME Åse /Dal/", "0 TRLR", ""));
        var (session, _) = await DatabaseSession.CreateFromGedcomAsync(At("In.solnolio"), "In", _device,
            GedcomReader.Read(At("in.ged")), Said("import"));
        using (session)
        {
            var problem = session.ReadProblems().Single(p => p.Kind == ProblemKind.RelationshipRoleInGroup);
            var fix = ProblemFixes.Proposed(problem)!;
            // The same fix a second time, as from a list not yet read again.
            session.FixProblems([fix], Said("fix"));
            // Applying the same fix again must leave the result of the first application in place.
            session.FixProblems([fix], Said("fix"));

            var census = Assert.Single(session.ReadPerson(problem.Other!.Value)!.Events).Id;
            // The census, read from the other person, lists the problem's person as principal with
            // role _PRIN.
            Assert.Contains(session.ReadEventParticipants(census), p => p.PersonId == problem.PersonId && p.Role == "_PRIN");
        }
    }

    [Fact]
    public void MergePlanPairsOneOtherCoupleWithTwoCouplesOfTheSamePartner()
    {
        var partner = Guid.NewGuid();
        // A merge side with a bare person record and no attachments; only its couples matter to
        // this test.
        MergeSide Side(params MergeCouple[] couples) => new(new PersonRecord(Guid.NewGuid(), "F", false, "default", false, [], [], [], [], [], []),
            [], [], couples, null, 0, new MergeAttachments(0, 0, 0, 0, 0, 0));
        MergeCouple Couple() => new(Guid.NewGuid(), partner, "MARR");
        var facts = new PersonMergeFacts(Side(Couple(), Couple()), Side(Couple()), new Dictionary<Guid, DuplicatePersonFacts>(), new Dictionary<Guid, DuplicatePerson>(), [], false);

        // Both couples of the first side share the partner with the other side's one couple, so
        // that one couple pairs with each of them and two same-couple pairs result.
        Assert.Equal(2, PersonMergePlanner.Plan(facts, facts.First.Id).SameCouples.Count);
    }

    [Fact]
    public async Task PersonIsFoundByName()
    {
        using var session = await DatabaseSession.CreateAsync(At("Mine.solnolio"), "Mine", _device);
        var kari = session.AddPerson(Person("Kari", "Lunde"), Said("add"));
        session.AddPerson(Person("Ola", "Bø"), Said("add"));

        // The search ignores case in the surname and returns at most 10 ids; only the matching
        // person comes back.
        Assert.Equal([kari], session.FindPersons("lunde", 10));
    }

    [Fact]
    public async Task SampleTreeChartIsLaidOut()
    {
        using var session = await SampleAsync();
        var focus = session.ReadAllPersons().Persons.Single(p => p.Value.Name is { Given: "Kari", Surname: "Haugen" }).Key;
        var options = new TreeLayoutOptions();
        // Collect names what the layout will need, ReadTreeDetails loads it from the database, and
        // Build takes those details; both chart tests follow this order.
        var details = session.ReadTreeDetails(TreeLayoutBuilder.Collect(session.Graph, focus, options));

        var layout = TreeLayoutBuilder.Build(session.Graph, focus, options, details);

        // Placeholder cards stand for missing parents and carry no real person, so they are left
        // out of the shown set.
        var shown = layout.Cards.Where(c => !c.IsPlaceholder).Select(c => c.PersonId).ToHashSet();
        Assert.Contains(focus, shown);
        // With default options every parent and child of the focus is drawn as a real card.
        Assert.Subset(shown, session.Graph.Parents(focus).Concat(session.Graph.Children(focus)).ToHashSet());
        Assert.NotEmpty(layout.Connectors);
    }

    [Fact]
    public async Task SampleTreeChartMarksDescendantsAsDirectLine()
    {
        using var session = await SampleAsync();
        var focus = session.ReadAllPersons().Persons.Single(p => p.Value.Name is { Given: "Kari", Surname: "Haugen" }).Key;
        var options = new TreeLayoutOptions();
        var layout = TreeLayoutBuilder.Build(session.Graph, focus, options, session.ReadTreeDetails(TreeLayoutBuilder.Collect(session.Graph, focus, options)));

        var children = session.Graph.Children(focus).ToHashSet();
        Assert.NotEmpty(children);
        // Every card of a child of the focus, repeated cards included, is marked as direct line.
        Assert.All(layout.Cards.Where(c => children.Contains(c.PersonId)), c => Assert.True(c.IsDirectLine));
    }
}
