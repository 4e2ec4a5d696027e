/*
 * Exercises each tool page of the shell once, on a small tree the test builds itself. TreeAsync
 * creates an empty database in the temporary app's folder. AddAsync enters people, with an
 * optional birth year and links to people added earlier. Open switches the active pane to a
 * section and casts its page. ConfirmAsync waits for the shell to raise a given dialog, fills it
 * in and confirms it. A tool command that opens a dialog is started first and awaited only after
 * ConfirmAsync, because it finishes once the dialog closes. Each test then checks the page's rows
 * or the stored records.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

/// <summary>The tools, each opened in a pane of the shell and used once on a tree the test makes.</summary>
public class ToolsTests
{
    /// <summary>
    /// The Phrase argument that every write in these tests passes.
    /// </summary>
    private static readonly Phrase Said = Phrase.Literal("test");

    /// <summary>
    /// Gives the caller an app holding a new, empty database rather than the sample. The caller
    /// disposes the app with await using.
    /// </summary>
    private static async Task<TempApp> TreeAsync()
    {
        var app = new TempApp();
        await app.Databases.CreateAsync("Tools", app.Paths.Root);
        return app;
    }

    /// <summary>
    /// Adds a person with a birth-type name. Living stays null unless it is given. When born is
    /// given, a BIRT event is added with its date parsed from GEDCOM text and a fixed place. Each
    /// relation names an id returned by an earlier call, so people are added parents first.
    /// </summary>
    private static Task<Guid> AddAsync(TempApp app, string given, string surname, string sex, string? born = null,
        bool? living = null, params RelationInput[] relations) =>
        app.Databases.AddPersonAsync(new PersonInput(sex, living,
            new NameInput(NameTypes.Birth.Type, "", new NameParts(Given: given, Surname: surname)),
            born is null ? null : [new EventInput("BIRT", Date: DateColumns.FromGedcom(born), SetPlace: true, Place: "Ringsaker, Norge")],
            Relations: relations), Said);

    private static T Open<T>(TempApp app, AppSection section)
    {
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        // Setting Section replaces the pane's page. IsType then checks that the section brings up
        // the expected view model.
        pane.Section = section;
        return Assert.IsType<T>(pane.Page);
    }

    /// <summary>
    /// Waits for a dialog of exactly type T, runs fill before confirming, and returns the dialog so
    /// the test can read it afterwards.
    /// </summary>
    private static async Task<T> ConfirmAsync<T>(TempApp app, Action<T>? fill = null) where T : DialogViewModel
    {
        await Headless.Until(() => app.ViewModel.Dialog is T);
        var dialog = (T)app.ViewModel.Dialog!;
        fill?.Invoke(dialog);
        dialog.ConfirmCommand.Execute(null);
        return dialog;
    }

    [Fact]
    public Task RelationshipCalculatorNamesAFather() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var father = await AddAsync(app, "Per", "Lie", "M", "1900");
        var son = await AddAsync(app, "Ola", "Lie", "M", "1930", null, new RelationInput(RelationKind.Father, father));

        var page = Open<RelationshipCalculatorViewModel>(app, AppSection.RelationshipCalculator);
        page.Attach();
        // A is the son and B the father, so the first row names B as seen from A.
        page.PersonA = son;
        page.PersonB = father;
        await Headless.Until(() => page.Rows.Count > 0);

        Assert.Equal("Father", page.Rows[0].Name);

        // Two partners who are not kin by blood are named as partners.
        var wife = await AddAsync(app, "Kari", "Lie", "F", "1902", null, new RelationInput(RelationKind.Partner, father));
        page.PersonA = wife;
        // Rows alone could be empty while the new reading is still under way, so IsLoading is
        // waited on as well.
        await Headless.Until(() => page.Rows.Count == 0 && !page.IsLoading);
        // Partners with no shared blood line get a headline naming them as unrelated partners
        // instead of any rows.
        Assert.Equal(Texts.RelationshipCalculator.PartnersNotRelated("Per Lie", "Kari Lie"), page.Headline);
    });

    [Fact]
    public Task BrickWallsListAnAncestorWithoutParents() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var father = await AddAsync(app, "Per", "Lie", "M", "1900");
        var son = await AddAsync(app, "Ola", "Lie", "M", "1930", null, new RelationInput(RelationKind.Father, father));

        var page = Open<BrickWallsViewModel>(app, AppSection.BrickWalls);
        page.Attach();
        page.Person = son;
        await Headless.Until(() => page.HasRead);

        // The father was entered with no parents, so he is the open end one generation above the
        // son.
        Assert.Contains(page.Rows, r => r.Id == father && r.Generation == 1);
    });

    [Fact]
    public Task CensusGridShowsACensusTheAncestorIsFoundIn() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var kari = await AddAsync(app, "Kari", "Lie", "F", "1880");
        // A census event in a given year is what puts a found cell under that year's column.
        await app.Databases.AddEventAsync(kari, new EventInput("CENS", Date: DateColumns.FromGedcom("1910"),
            SetPlace: true, Place: "Bergen, Norge"), Said);

        var page = Open<CensusGridViewModel>(app, AppSection.CensusGrid);
        page.Attach();
        page.Person = kari;
        await Headless.Until(() => page.HasRead);

        // Columns are headed by census year. The index of the matching column picks the cell in
        // the single person's row.
        var column = page.Columns.ToList().FindIndex(c => c.Header == "1910");
        Assert.True(Assert.Single(page.Rows).Cells[column].IsFound);
    });

    [Fact]
    public Task PedigreeCollapseFindsCousinsWhoMarried() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var grandfather = await AddAsync(app, "Nils", "Berg", "M", "1800");
        var grandmother = await AddAsync(app, "Anne", "Berg", "F", "1802");
        // Passing the same parent pair makes son and daughter siblings.
        RelationInput[] parents = [new(RelationKind.Father, grandfather), new(RelationKind.Mother, grandmother)];
        var son = await AddAsync(app, "Hans", "Berg", "M", "1825", null, parents);
        var daughter = await AddAsync(app, "Siri", "Berg", "F", "1827", null, parents);
        var cousin1 = await AddAsync(app, "Lars", "Berg", "M", "1850", null, new RelationInput(RelationKind.Father, son));
        var cousin2 = await AddAsync(app, "Mari", "Dal", "F", "1852", null, new RelationInput(RelationKind.Mother, daughter));
        // The two parents are first cousins, so the grandparents appear twice in this child's
        // pedigree.
        var child = await AddAsync(app, "Eli", "Berg", "F", "1880", null,
            new RelationInput(RelationKind.Father, cousin1), new RelationInput(RelationKind.Mother, cousin2));

        var page = Open<PedigreeCollapseViewModel>(app, AppSection.PedigreeCollapse);
        page.Attach();
        page.Person = child;
        await Headless.Until(() => page.HasRelatedCouples);

        // The shared grandfather must be listed among the repeated ancestors.
        Assert.Contains(page.Repeated, r => r.Person?.Id == grandfather);
        // The only related couple is the cousins who are parents of the child.
        var couple = Assert.Single(page.RelatedCouples);
        Assert.Equal([cousin1, cousin2], new[] { couple.Person!.Id, couple.Other!.Id }.Order());
    });

    [Fact]
    public Task DateCalculatorWorksOutABirthFromAnAge() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        // No tree is created, because the date calculator works from its own inputs alone.
        var page = Open<DateCalculatorViewModel>(app, AppSection.DateCalculator);

        page.EventDate.Text = "12 Mar 1850";
        page.Years = "42";
        page.Months = "3";
        // Read straight after setting the inputs, so the range is worked out synchronously. The
        // age of 42 years 3 months is taken as under 42 years 4 months. The event date less 42
        // years 3 months ends the range, and one day after the event date less 42 years 4 months
        // starts it.
        Assert.Equal("BET 13 NOV 1807 AND 12 DEC 1807", page.BirthDate);

        page.ConvertDay = "31";
        page.ConvertMonth = "2";
        page.ConvertYear = "1800";
        // Day 31 of month 2 exists in no year, so the conversion text reports that there is no
        // such date.
        Assert.Equal(Texts.DateCalculator.NoSuchDate, page.ConvertText);
    });

    [Fact]
    public Task AnOwnHistoricalEventIsAddedAndEditedKeepingItsDate() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var page = Open<HistoricalEventsViewModel>(app, AppSection.HistoricalEvents);
        page.Attach();

        var adding = page.AddCommand.ExecuteAsync(null);
        // The dialog is filled in and confirmed while the add command is still waiting on it.
        await ConfirmAsync<HistoricalEventDialogViewModel>(app, d => { d.Title_ = "The great storm"; d.Date.Text = "1871"; });
        await adding;
        await Headless.Until(() => page.Rows.Count == 1);

        var editing = page.EditCommand.ExecuteAsync(page.Rows[0]);
        await ConfirmAsync<HistoricalEventDialogViewModel>(app, d => d.Description = "Boats lost at sea.");
        await editing;
        // HasDescription turning true shows the edit reached the listed row.
        await Headless.Until(() => page.Rows[0].HasDescription);

        Assert.Null(page.Notice);
        // No notice was raised, and the stored date is still the one typed on adding, after the
        // description edit.
        Assert.Equal("1871", Assert.Single(await app.Databases.ReadHistoricalEventsAsync()).DateValue);
    });

    [Fact]
    public Task AnOwnOnlineSearchIsAdded() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var page = Open<OnlineSearchesViewModel>(app, AppSection.OnlineSearches);
        page.Attach();

        var adding = page.AddCommand.ExecuteAsync(null);
        await ConfirmAsync<OnlineSearchDialogViewModel>(app, d =>
        {
            d.SearchName = "Bygdebok";
            d.Address = "https://bygdebok.example/search?name=x";
            // Binding the first field to the surname choice turns that field's value in the
            // address into a {surname} placeholder, as the template assert checks.
            d.Fields[0].SelectedChoice = d.Fields[0].Choices.First(c => c.Id == "surname");
        });
        await adding;

        await Headless.Until(() => page.Rows.Any(r => r.Name == "Bygdebok"));
        var row = page.Rows.First(r => r.Name == "Bygdebok");
        // Site is the host part of the entered address.
        Assert.Equal("bygdebok.example", row.Site);
        Assert.Equal("https://bygdebok.example/search?name={surname}", row.Search.Template);
    });

    [Fact]
    public Task ATagIsRenamed() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        await app.Databases.CreateTagAsync("Emigrants", null!, Said);
        var page = Open<TagsViewModel>(app, AppSection.Tags);
        page.Attach();
        // Exactly one tag exists, so Rows[0] is that tag.
        await Headless.Until(() => page.Rows.Count == 1);

        var renaming = page.RenameCommand.ExecuteAsync(page.Rows[0]);
        // The text dialog's text becomes the tag's new name.
        await ConfirmAsync<TextDialogViewModel>(app, d => d.Text = "Went to America");
        await renaming;

        Assert.Equal("Went to America", Assert.Single(await app.Databases.ReadTagsAsync()).Name);
    });

    [Fact]
    public Task APersonEnteredTwiceIsFoundAndMerged() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        await AddAsync(app, "Kari", "Nordby", "F", "5 MAY 1822");
        // Two identical entries give one pair to review, hence the wait for exactly one row.
        await AddAsync(app, "Kari", "Nordby", "F", "5 MAY 1822");
        var page = Open<DuplicatesViewModel>(app, AppSection.Duplicates);
        page.Attach();
        await Headless.Until(() => page.Rows.Count == 1);

        page.StartMergeCommand.Execute(page.Rows[0]);
        // Merge is captured here because the page resets it to null once the merge is done.
        var merge = page.Merge!;
        await Headless.Until(() => merge.CanMerge);
        await merge.MergeCommand.ExecuteAsync(null);
        await Headless.Until(() => page.Merge is null);

        // Only one person remains after the two are merged.
        Assert.Single((await app.Databases.ReadAllPersonsAsync()).Persons);
    });

    [Fact]
    public Task IslandsListAPersonApartFromTheMainTree() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var father = await AddAsync(app, "Per", "Lie", "M", "1900");
        // Father and son form the connected tree, while the third person has no links.
        await AddAsync(app, "Ola", "Lie", "M", "1930", null, new RelationInput(RelationKind.Father, father));
        var alone = await AddAsync(app, "Berte", "Lone", "F", "1790");

        var page = Open<IslandsViewModel>(app, AppSection.Islands);
        page.Attach();
        await Headless.Until(() => page.HasRead);

        // The unlinked person makes up the only island row.
        Assert.Equal(alone, Assert.Single(page.Rows).FirstPerson);
    });

    [Fact]
    public Task AProblemIsFoundAndFixed() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        // A surname in all capitals gives the problems page a row whose command writes it in title
        // case.
        var ola = await AddAsync(app, "Ola", "PETTERSEN", "M", "1850");
        var page = Open<ProblemsViewModel>(app, AppSection.Problems);
        page.Attach();
        await Headless.Until(() => page.Rows.Any(r => r.HasFix));

        await page.FixCommand.ExecuteAsync(page.Rows.First(r => r.HasFix));

        Assert.Equal("Pettersen", (await app.Databases.ReadPersonAsync(ola))!.Names[0].Parts.Surname);
    });

    [Fact]
    public Task LivingStatusOfSomeoneTooOldIsSetToAutomatic() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        // Marked living but born too long ago, which the living check lists.
        var berte = await AddAsync(app, "Berte", "Lone", "F", "1790", living: true);
        var page = Open<LivingCheckViewModel>(app, AppSection.LivingStatus);
        page.Attach();
        await Headless.Until(() => page.Rows.Count == 1);

        await page.FixCommand.ExecuteAsync(page.Rows[0]);

        // The command leaves Living null, which is the automatic state the test name refers to.
        Assert.Null((await app.Databases.ReadPersonAsync(berte))!.Living);
    });

    [Fact]
    public Task SurnameVariantsGroupTwoSpellings() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        await AddAsync(app, "Ragnhild", "Strand", "F", "1771");
        await AddAsync(app, "Sivert", "Straand", "M", "1795");
        var page = Open<SurnameVariantsViewModel>(app, AppSection.SurnameVariants);
        page.Attach();
        await Headless.Until(() => page.HasRead);

        // Both spellings are grouped into one row, so order is set aside before comparing.
        Assert.Equal(["Straand", "Strand"], Assert.Single(page.Rows).Spellings.Select(s => s.Text).Order());
    });

    [Fact]
    public Task AnUnusedSourceIsListedAndDeleted() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        await app.Databases.AddSourceAsync(new SourceInput("Letters never cited"), Said);
        var page = Open<UnusedRecordsViewModel>(app, AppSection.UnusedRecords);
        page.Attach();
        // A source that nothing cites is the single unused record.
        await Headless.Until(() => page.Rows.Count == 1);

        page.Rows[0].IsSelected = true;
        var deleting = page.ArchiveTickedCommand.ExecuteAsync(null);
        // Deleting the ticked rows asks for confirmation in a message dialog first.
        await ConfirmAsync<MessageDialogViewModel>(app);
        await deleting;

        Assert.Empty(await app.Databases.ReadUnusedAsync());
    });

    [Fact]
    public Task ADeletionIsForgottenForGood() => Headless.Run(async () =>
    {
        await using var app = await TreeAsync();
        var kari = await AddAsync(app, "Kari", "Lie", "F", "1900");
        // Deleting leaves a record of the deletion, which the clean-up page lists.
        await app.Databases.DeletePersonAsync(kari, Said);
        var page = Open<CleanUpStorageViewModel>(app, AppSection.CleanUpStorage);
        page.Attach();
        await Headless.Until(() => page.HasDeletions);

        page.Deletions[0].IsSelected = true;
        var forgetting = page.ForgetCommand.ExecuteAsync(null);
        // The first message dialog confirms forgetting the deletion.
        await ConfirmAsync<MessageDialogViewModel>(app);
        // A second message dialog follows, offering KeepOldBackups as its cancel choice, and the
        // test takes that choice.
        await Headless.Until(() => app.ViewModel.Dialog is MessageDialogViewModel { HasCancel: true } d && d.CancelText == Texts.Storage.KeepOldBackups);
        app.ViewModel.Dialog!.CancelCommand.Execute(null);
        await forgetting;

        Assert.Empty(await app.Databases.ReadDeletionsAsync());
        // After forgetting, no deletions remain, and the page shows a message.
        Assert.True(page.HasMessage);
    });
}
