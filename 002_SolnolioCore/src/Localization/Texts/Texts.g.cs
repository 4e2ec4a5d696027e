#pragma warning disable 1591

namespace Solnolio.Core.Localization.Texts
{
    /// <summary>User-visible text of the Places page.</summary>
    public static class Places
    {
        /// <summary>"Search"</summary>
        public static string Search => _area.Text(0);
        /// <summary>"Search places…"</summary>
        public static string SearchPlaceholder => _area.Text(1);
        /// <summary>"Show"</summary>
        public static string Show => _area.Text(2);
        /// <summary>"To link"</summary>
        public static string FilterToLink => _area.Text(3);
        /// <summary>"Same name"</summary>
        public static string FilterSameName => _area.Text(4);
        /// <summary>"Unused"</summary>
        public static string FilterUnused => _area.Text(5);
        /// <summary>"Places ({count})"</summary>
        public static string Heading(object count) => _area.Format(6, new System.ReadOnlySpan<object>(ref count));
        /// <summary>"Places ({shown} of {count})"</summary>
        public static string HeadingFiltered(object shown, object count) => _area.Format(7, [shown, count]);
        /// <summary>"No places yet. Places are made as you type them in events, or brought in with a GEDCOM file."</summary>
        public static string EmptyNone => _area.Text(8);
        /// <summary>"Every place that a reference place has the name of is linked."</summary>
        public static string EmptyToLink => _area.Text(9);
        /// <summary>"No two places have the same name in the same place."</summary>
        public static string EmptySameName => _area.Text(10);
        /// <summary>"Every place has something at it or within it."</summary>
        public static string EmptyUnused => _area.Text(11);
        /// <summary>"Nothing matches the search."</summary>
        public static string EmptySearch => _area.Text(12);
        /// <summary>"Places the place packs have a match for. Link each to the right one."</summary>
        public static string HelpToLink => _area.Text(13);
        /// <summary>"Places written two ways in the same place. Merge them."</summary>
        public static string HelpSameName => _area.Text(14);
        /// <summary>"Places with nothing at or within them."</summary>
        public static string HelpUnused => _area.Text(15);
        /// <summary>"Link the selected place to a reference place of the place packs"</summary>
        public static string LinkTip => _area.Text(16);
        /// <summary>"Link…"</summary>
        public static string LinkEllipsis => _area.Text(17);
        /// <summary>"Merge the selected place into another place"</summary>
        public static string MergeTip => _area.Text(18);
        /// <summary>"Merge…"</summary>
        public static string MergeEllipsis => _area.Text(19);
        /// <summary>"Change the selected place's name, type and coordinates (Enter)"</summary>
        public static string EditTip => _area.Text(20);
        /// <summary>"Linked to a reference place"</summary>
        public static string LinkedTip => _area.Text(21);
        /// <summary>"Collapse all"</summary>
        public static string CollapseAll => _area.Text(22);
        /// <summary>"Close every place, so only the top-level places show"</summary>
        public static string CollapseAllTip => _area.Text(23);
        /// <summary>"Expand all"</summary>
        public static string ExpandAll => _area.Text(24);
        /// <summary>"Open every place, so every place within another shows"</summary>
        public static string ExpandAllTip => _area.Text(25);
        /// <summary>"Show the places within {place}"</summary>
        public static string ShowPlacesWithin(object place) => _area.Format(26, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Hide the places within {place}"</summary>
        public static string HidePlacesWithin(object place) => _area.Format(27, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"written {name}"</summary>
        public static string WrittenAs(object name) => _area.Format(28, new System.ReadOnlySpan<object>(ref name));
        /// <summary>"To link"</summary>
        public static string BadgeToLink => _area.Text(29);
        /// <summary>"The place packs have a place of this name: link it to the right one"</summary>
        public static string BadgeToLinkTip => _area.Text(30);
        /// <summary>"Same name"</summary>
        public static string BadgeSameName => _area.Text(31);
        /// <summary>"Another place of this name is in the same place: merge them if they are one"</summary>
        public static string BadgeSameNameTip => _area.Text(32);
        /// <summary>"{count} event\n{count} events" (plural)</summary>
        public static string Uses(long count) => _area.Format(33, [count]);
        /// <summary>"{count} event, {other} other\n{count} events, {other} other" (plural)</summary>
        public static string UsesAndOther(long count, object other) => _area.Format(34, [count, other]);
        /// <summary>"country"</summary>
        public static string KindCountry => _area.Text(35);
        /// <summary>"Select a place to see its details."</summary>
        public static string SelectPlace => _area.Text(36);
        /// <summary>"Split up since, so shown as written."</summary>
        public static string SplitSince => _area.Text(37);
        /// <summary>"The place packs have a place of this name."</summary>
        public static string HintToLink => _area.Text(38);
        /// <summary>"Another place of this name is in the same place."</summary>
        public static string HintSameName => _area.Text(39);
        /// <summary>"In the tree"</summary>
        public static string InTheTree => _area.Text(40);
        /// <summary>"Coordinates"</summary>
        public static string Coordinates => _area.Text(41);
        /// <summary>"Within it"</summary>
        public static string WithinIt => _area.Text(42);
        /// <summary>"{count} place within it\n{count} places within it" (plural)</summary>
        public static string PlacesWithin(long count) => _area.Format(43, [count]);
        /// <summary>"Reference place"</summary>
        public static string ReferencePlace => _area.Text(44);
        /// <summary>"Make it the tree's own place again, as it is now"</summary>
        public static string UnlinkTip => _area.Text(45);
        /// <summary>"Unlink"</summary>
        public static string Unlink => _area.Text(46);
        /// <summary>"Not linked to a reference place."</summary>
        public static string NotLinked => _area.Text(47);
        /// <summary>"History"</summary>
        public static string HistoryLabel => _area.Text(48);
        /// <summary>"Other names"</summary>
        public static string OtherNames => _area.Text(49);
        /// <summary>"Add an earlier name, a spelling or another language's name"</summary>
        public static string AddNameTip => _area.Text(50);
        /// <summary>"Add…"</summary>
        public static string AddEllipsis => _area.Text(51);
        /// <summary>"Take away this name"</summary>
        public static string TakeAwayNameTip => _area.Text(52);
        /// <summary>"Change this name"</summary>
        public static string ChangeNameTip => _area.Text(53);
        /// <summary>"Change {name}"</summary>
        public static string ChangeOne(object name) => _area.Format(54, new System.ReadOnlySpan<object>(ref name));
        /// <summary>"Take away {name}"</summary>
        public static string TakeAway(object name) => _area.Format(55, new System.ReadOnlySpan<object>(ref name));
        /// <summary>"None."</summary>
        public static string NoOtherNames => _area.Text(56);
        /// <summary>"Lay within, over time"</summary>
        public static string LayWithin => _area.Text(57);
        /// <summary>"Record a place it lay within in a period"</summary>
        public static string AddParentTip => _area.Text(58);
        /// <summary>"Take this away"</summary>
        public static string TakeAwayParentTip => _area.Text(59);
        /// <summary>"Only where it lies now."</summary>
        public static string NoParents => _area.Text(60);
        /// <summary>"As it was"</summary>
        public static string AsItWas => _area.Text(61);
        /// <summary>"In the year"</summary>
        public static string InTheYear => _area.Text(62);
        /// <summary>"Open {name}"</summary>
        public static string OpenPersons(object name) => _area.Format(63, new System.ReadOnlySpan<object>(ref name));
        /// <summary>"at {place}"</summary>
        public static string EventAt(object place) => _area.Format(64, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Events ({count})"</summary>
        public static string EventsHeading(object count) => _area.Format(65, new System.ReadOnlySpan<object>(ref count));
        /// <summary>"Events ({shown} of {count})"</summary>
        public static string EventsHeadingSome(object shown, object count) => _area.Format(66, [shown, count]);
        /// <summary>"No events at this place or within it."</summary>
        public static string NoEvents => _area.Text(67);
        /// <summary>"Delete place…"</summary>
        public static string DeletePlace => _area.Text(68);
        /// <summary>"earlier name"</summary>
        public static string NameKindHistorical => _area.Text(69);
        /// <summary>"other language"</summary>
        public static string NameKindTranslation => _area.Text(70);
        /// <summary>"also written"</summary>
        public static string NameKindVariant => _area.Text(71);
        /// <summary>"{kind}, {period}"</summary>
        public static string NameKindPeriod(object kind, object period) => _area.Format(72, [kind, period]);
        /// <summary>"{place} was made from {places} in {year}. Which was {name} in before that?"</summary>
        public static string LineQuestion(object place, object places, object year, object name) => _area.Format(73, [place, places, year, name]);
        /// <summary>"{place} was made from {places} in {year}. Which was {name} in before that? Its coordinates lie in {suggested} in the boundaries of {boundaries}."</summary>
        public static string LineQuestionHint(object place, object places, object year, object name, object suggested, object boundaries) => _area.Format(74, [place, places, year, name, suggested, boundaries]);
        /// <summary>"Its coordinates lie in {place}, which is not where the tree has it."</summary>
        public static string SuggestMove(object place) => _area.Format(75, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Move under {place}"</summary>
        public static string MoveUnder(object place) => _area.Format(76, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Then part of {places}: say which above."</summary>
        public static string ThenAmbiguous(object places) => _area.Format(77, new System.ReadOnlySpan<object>(ref places));
        /// <summary>"Not known: the place pack's history of {place} starts in {year}."</summary>
        public static string ThenNotKnownFrom(object place, object year) => _area.Format(78, [place, year]);
        /// <summary>"The year spans a change of name or county."</summary>
        public static string ThenSpansChange => _area.Text(79);
        /// <summary>"Not known for that year."</summary>
        public static string ThenNotKnown => _area.Text(80);
        /// <summary>"in union with {countries}"</summary>
        public static string InUnionWith(object countries) => _area.Format(81, new System.ReadOnlySpan<object>(ref countries));
        /// <summary>"{first} and {second}"</summary>
        public static string AndJoin(object first, object second) => _area.Format(82, [first, second]);
        /// <summary>"{first} or {second}"</summary>
        public static string OrJoin(object first, object second) => _area.Format(83, [first, second]);
        /// <summary>"Add a name of {place}"</summary>
        public static string AddNameTitle(object place) => _area.Format(84, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Change a name of {place}"</summary>
        public static string ChangeNameTitle(object place) => _area.Format(85, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Where {place} lay in a period"</summary>
        public static string ParentTitle(object place) => _area.Format(86, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"The place it lay within then, and when. The place as it was at a date follows it, as through a merger or a split."</summary>
        public static string ParentHelp => _area.Text(87);
        /// <summary>"When"</summary>
        public static string When => _area.Text(88);
        /// <summary>"from 1838 to 1963, to 2019 …"</summary>
        public static string ParentPlaceholder => _area.Text(89);
        /// <summary>"The country {country}."</summary>
        public static string LinkedCountry(object country) => _area.Format(90, new System.ReadOnlySpan<object>(ref country));
        /// <summary>"A place of the {country} place pack, which this version of Ættir does not have."</summary>
        public static string LinkedMissingPack(object country) => _area.Format(91, new System.ReadOnlySpan<object>(ref country));
        /// <summary>"{name}, {type} in {around} (place pack {pack} {version})."</summary>
        public static string Linked(object name, object type, object around, object pack, object version) => _area.Format(92, [name, type, around, pack, version]);
        /// <summary>"{name}, {type} in {around} (place pack {pack} {version}). It ended in {year} and is part of {today} today."</summary>
        public static string LinkedEnded(object name, object type, object around, object pack, object version, object year, object today) => _area.Format(93, [name, type, around, pack, version, year, today]);
        /// <summary>"{name}, {type} in {around} (place pack {pack} {version}). It ended in {year}, split between places of today."</summary>
        public static string LinkedSplit(object name, object type, object around, object pack, object version, object year) => _area.Format(94, [name, type, around, pack, version, year]);
        /// <summary>"{type} in {parent}"</summary>
        public static string TypeIn(object type, object parent) => _area.Format(95, [type, parent]);
        /// <summary>"Link {place} to a reference place"</summary>
        public static string LinkTitle(object place) => _area.Format(96, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Choose the reference place it is. What was written is kept."</summary>
        public static string LinkHelp => _area.Text(97);
        /// <summary>"Link"</summary>
        public static string Link => _area.Text(98);
        /// <summary>"{type}, {years}"</summary>
        public static string ChooserHint(object type, object years) => _area.Format(99, [type, years]);
        /// <summary>"{type}, {years}; earlier {names}"</summary>
        public static string ChooserHintEarlier(object type, object years, object names) => _area.Format(100, [type, years, names]);
        /// <summary>"Merge {place} into another place"</summary>
        public static string MergeTitle(object place) => _area.Format(101, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Everything here moves to the place you choose, and this place is deleted."</summary>
        public static string MergeHelp => _area.Text(102);
        /// <summary>"Edit {place}"</summary>
        public static string EditTitle(object place) => _area.Format(103, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Delete {place}?"</summary>
        public static string DeleteTitle(object place) => _area.Format(104, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"The place is deleted with its other names. A place that events or other places are at cannot be deleted: merge it into another instead."</summary>
        public static string DeleteMessage => _area.Text(105);
        /// <summary>"The place could not be changed"</summary>
        public static string NotChanged => _area.Text(106);
        /// <summary>"Name of the place…"</summary>
        public static string ChooserPlaceholder => _area.Text(107);
        /// <summary>"Search places"</summary>
        public static string ChooserSearch => _area.Text(108);
        /// <summary>"Places found"</summary>
        public static string ChooserFound => _area.Text(109);
        /// <summary>"No place of that name."</summary>
        public static string ChooserEmpty => _area.Text(110);
        /// <summary>"Kind of name"</summary>
        public static string KindOfName => _area.Text(111);
        /// <summary>"Earlier name"</summary>
        public static string NameHistorical => _area.Text(112);
        /// <summary>"Also written"</summary>
        public static string NameVariant => _area.Text(113);
        /// <summary>"Other language"</summary>
        public static string NameTranslation => _area.Text(114);
        /// <summary>"to 1927, from 1838 to 1927 …"</summary>
        public static string NamePlaceholder => _area.Text(115);
        /// <summary>"The name it had in a period. The place as it was at a date uses it."</summary>
        public static string HelpHistorical => _area.Text(116);
        /// <summary>"A spelling seen in records. Places written that way are found as this place."</summary>
        public static string HelpVariant => _area.Text(117);
        /// <summary>"Its name in another language, such as Sami or Kven."</summary>
        public static string HelpTranslation => _area.Text(118);
        /// <summary>"The name comes from the reference place it is linked to."</summary>
        public static string NameFromReference => _area.Text(119);
        /// <summary>"Farm, cemetery, church …"</summary>
        public static string TypePlaceholder => _area.Text(120);
        /// <summary>"Write the coordinates as decimal degrees, such as 59.1234."</summary>
        public static string CoordinatesFormat => _area.Text(121);
        /// <summary>"Give both latitude and longitude, or neither."</summary>
        public static string CoordinatesBoth => _area.Text(122);
        /// <summary>"Latitude is between -90 and 90, longitude between -180 and 180."</summary>
        public static string CoordinatesRange => _area.Text(123);
        /// <summary>"as written"</summary>
        public static string ShownAsWritten => _area.Text(124);
        /// <summary>"with today's names"</summary>
        public static string ShownToday => _area.Text(125);
        /// <summary>"No date, so shown {shown}"</summary>
        public static string GapNoDate(object shown) => _area.Format(126, new System.ReadOnlySpan<object>(ref shown));
        /// <summary>"The date spans a change of the place's name or county, so it is shown {shown}"</summary>
        public static string GapSpansChange(object shown) => _area.Format(127, new System.ReadOnlySpan<object>(ref shown));
        /// <summary>"Then part of {places}: say which on the Places page. Shown {shown}"</summary>
        public static string GapAmbiguous(object places, object shown) => _area.Format(128, [places, shown]);
        /// <summary>"Not known for the date: the place pack's history of it starts in {year}. Shown {shown}"</summary>
        public static string GapNotKnownFrom(object year, object shown) => _area.Format(129, [year, shown]);
        /// <summary>"Not known for the date, so shown {shown}"</summary>
        public static string GapNotKnown(object shown) => _area.Format(130, new System.ReadOnlySpan<object>(ref shown));
        /// <summary>"{place} is a reference place: where it lies comes from the place pack."</summary>
        public static string ErrorReferenceParent(object place) => _area.Format(131, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"A place cannot lie within itself or within a place inside it."</summary>
        public static string ErrorWithinItself => _area.Text(132);
        /// <summary>"A place cannot be merged with itself."</summary>
        public static string ErrorMergeItself => _area.Text(133);
        /// <summary>"{place} and {other} are different reference places, so they cannot be merged."</summary>
        public static string ErrorDifferentReferences(object place, object other) => _area.Format(134, [place, other]);
        /// <summary>"{place} lies within {other}. Merge the other way round."</summary>
        public static string ErrorMergeWithin(object place, object other) => _area.Format(135, [place, other]);
        /// <summary>"Give the place a name."</summary>
        public static string ErrorNoName => _area.Text(136);
        /// <summary>"Give the name."</summary>
        public static string ErrorNoNameGiven => _area.Text(137);
        /// <summary>"This name is not in the database. It may have been deleted."</summary>
        public static string ErrorNameGone => _area.Text(138);
        /// <summary>"Say when it lay there (a period, such as \"to 2019\")."</summary>
        public static string ErrorNoPeriod => _area.Text(139);
        /// <summary>"This is not in the database any more. It may have been deleted."</summary>
        public static string ErrorParentGone => _area.Text(140);
        /// <summary>"Events or other records are at {place}. Move them, or merge the place with another."</summary>
        public static string ErrorInUse(object place) => _area.Format(141, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Other places lie within {place}. Delete or move them first."</summary>
        public static string ErrorHasPlacesWithin(object place) => _area.Format(142, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"This place is not in the database. It may have been deleted."</summary>
        public static string ErrorPlaceGone => _area.Text(143);
        /// <summary>"Find the place's coordinates on OpenStreetMap"</summary>
        public static string LookupTip => _area.Text(144);
        /// <summary>"Find {place} on OpenStreetMap"</summary>
        public static string LookupTitle(object place) => _area.Format(145, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"Place to search for"</summary>
        public static string LookupSearchName => _area.Text(146);
        /// <summary>"Name of the place, and the places around it"</summary>
        public static string LookupSearchPlaceholder => _area.Text(147);
        /// <summary>"Search"</summary>
        public static string LookupSearch => _area.Text(148);
        /// <summary>"Only in {country}"</summary>
        public static string LookupOnlyIn(object country) => _area.Format(149, new System.ReadOnlySpan<object>(ref country));
        /// <summary>"Use these coordinates"</summary>
        public static string LookupUse => _area.Text(150);
        /// <summary>"Nothing found. Try another spelling, or leave a part out."</summary>
        public static string LookupNothing => _area.Text(151);
        /// <summary>"Nothing found. Try another spelling, or search outside the country."</summary>
        public static string LookupNothingInCountry => _area.Text(152);
        /// <summary>"Nothing was found for the whole place, so these are places found for {place}."</summary>
        public static string LookupFoundLess(object place) => _area.Format(153, new System.ReadOnlySpan<object>(ref place));
        /// <summary>"OpenStreetMap answered with error {code}. Try again later."</summary>
        public static string LookupRefused(object code) => _area.Format(154, new System.ReadOnlySpan<object>(ref code));
        /// <summary>"Could not reach OpenStreetMap. Check the internet connection."</summary>
        public static string LookupUnreachable => _area.Text(155);
        /// <summary>"OpenStreetMap's answer could not be read. Try again later."</summary>
        public static string LookupUnreadable => _area.Text(156);
        /// <summary>"Search by Nominatim. Data © OpenStreetMap contributors, ODbL."</summary>
        public static string LookupAttribution => _area.Text(157);
        /// <summary>"Country"</summary>
        public static string LookupKindCountry => _area.Text(158);
        /// <summary>"Region"</summary>
        public static string LookupKindRegion => _area.Text(159);
        /// <summary>"County"</summary>
        public static string LookupKindCounty => _area.Text(160);
        /// <summary>"Municipality"</summary>
        public static string LookupKindMunicipality => _area.Text(161);
        /// <summary>"City"</summary>
        public static string LookupKindCity => _area.Text(162);
        /// <summary>"Town"</summary>
        public static string LookupKindTown => _area.Text(163);
        /// <summary>"Village"</summary>
        public static string LookupKindVillage => _area.Text(164);
        /// <summary>"Hamlet"</summary>
        public static string LookupKindHamlet => _area.Text(165);
        /// <summary>"Farm"</summary>
        public static string LookupKindFarm => _area.Text(166);
        /// <summary>"Part of a town"</summary>
        public static string LookupKindDistrict => _area.Text(167);
        /// <summary>"Island"</summary>
        public static string LookupKindIsland => _area.Text(168);
        /// <summary>"Church"</summary>
        public static string LookupKindChurch => _area.Text(169);
        /// <summary>"Cemetery"</summary>
        public static string LookupKindCemetery => _area.Text(170);
        /// <summary>"Add places that come with Ættir, such as the churches of a country, as your own places"</summary>
        public static string ImportTip => _area.Text(171);
        /// <summary>"Churches of {country}: 1 church\nChurches of {country}: {count} churches" (plural)</summary>
        public static string ChurchList(object country, long count) => _area.Format(172, [country, count]);
        /// <summary>"Places added"</summary>
        public static string ListAdded => _area.Text(173);
        /// <summary>"The places could not be added"</summary>
        public static string ListNotAdded => _area.Text(174);
        /// <summary>"1 place was added, under the municipality it lies in.\n{count} places were added, each under the municipality it lies in." (plural)</summary>
        public static string ListPlacesAdded(long count) => _area.Format(175, [count]);
        /// <summary>"No new places were added."</summary>
        public static string ListNoneAdded => _area.Text(176);
        /// <summary>"1 place was in the tree already.\n{count} places were in the tree already." (plural)</summary>
        public static string ListPlacesExisting(long count) => _area.Format(177, [count]);

        internal static readonly TextArea _area = new TextArea(
            "Places",
            new[]
            {
                "Search", "SearchPlaceholder", "Show", "FilterToLink", "FilterSameName", "FilterUnused",
                "Heading", "HeadingFiltered", "EmptyNone", "EmptyToLink", "EmptySameName", "EmptyUnused",
                "EmptySearch", "HelpToLink", "HelpSameName", "HelpUnused", "LinkTip", "LinkEllipsis",
                "MergeTip", "MergeEllipsis", "EditTip", "LinkedTip", "CollapseAll", "CollapseAllTip",
                "ExpandAll", "ExpandAllTip", "ShowPlacesWithin", "HidePlacesWithin", "WrittenAs", "BadgeToLink",
                "BadgeToLinkTip", "BadgeSameName", "BadgeSameNameTip", "Uses", "UsesAndOther", "KindCountry",
                "SelectPlace", "SplitSince", "HintToLink", "HintSameName", "InTheTree", "Coordinates",
                "WithinIt", "PlacesWithin", "ReferencePlace", "UnlinkTip", "Unlink", "NotLinked",
                "HistoryLabel", "OtherNames", "AddNameTip", "AddEllipsis", "TakeAwayNameTip", "ChangeNameTip",
                "ChangeOne", "TakeAway", "NoOtherNames", "LayWithin", "AddParentTip", "TakeAwayParentTip",
                "NoParents", "AsItWas", "InTheYear", "OpenPersons", "EventAt", "EventsHeading",
                "EventsHeadingSome", "NoEvents", "DeletePlace", "NameKindHistorical", "NameKindTranslation", "NameKindVariant",
                "NameKindPeriod", "LineQuestion", "LineQuestionHint", "SuggestMove", "MoveUnder", "ThenAmbiguous",
                "ThenNotKnownFrom", "ThenSpansChange", "ThenNotKnown", "InUnionWith", "AndJoin", "OrJoin",
                "AddNameTitle", "ChangeNameTitle", "ParentTitle", "ParentHelp", "When", "ParentPlaceholder",
                "LinkedCountry", "LinkedMissingPack", "Linked", "LinkedEnded", "LinkedSplit", "TypeIn",
                "LinkTitle", "LinkHelp", "Link", "ChooserHint", "ChooserHintEarlier", "MergeTitle",
                "MergeHelp", "EditTitle", "DeleteTitle", "DeleteMessage", "NotChanged", "ChooserPlaceholder",
                "ChooserSearch", "ChooserFound", "ChooserEmpty", "KindOfName", "NameHistorical", "NameVariant",
                "NameTranslation", "NamePlaceholder", "HelpHistorical", "HelpVariant", "HelpTranslation", "NameFromReference",
                "TypePlaceholder", "CoordinatesFormat", "CoordinatesBoth", "CoordinatesRange", "ShownAsWritten", "ShownToday",
                "GapNoDate", "GapSpansChange", "GapAmbiguous", "GapNotKnownFrom", "GapNotKnown", "ErrorReferenceParent",
                "ErrorWithinItself", "ErrorMergeItself", "ErrorDifferentReferences", "ErrorMergeWithin", "ErrorNoName", "ErrorNoNameGiven",
                "ErrorNameGone", "ErrorNoPeriod", "ErrorParentGone", "ErrorInUse", "ErrorHasPlacesWithin", "ErrorPlaceGone",
                "LookupTip", "LookupTitle", "LookupSearchName", "LookupSearchPlaceholder", "LookupSearch", "LookupOnlyIn",
                "LookupUse", "LookupNothing", "LookupNothingInCountry", "LookupFoundLess", "LookupRefused", "LookupUnreachable",
                "LookupUnreadable", "LookupAttribution", "LookupKindCountry", "LookupKindRegion", "LookupKindCounty", "LookupKindMunicipality",
                "LookupKindCity", "LookupKindTown", "LookupKindVillage", "LookupKindHamlet", "LookupKindFarm", "LookupKindDistrict",
                "LookupKindIsland", "LookupKindChurch", "LookupKindCemetery", "ImportTip", "ChurchList", "ListAdded",
                "ListNotAdded", "ListPlacesAdded", "ListNoneAdded", "ListPlacesExisting",
            },
            new TextEntry[]
            {
                new TextEntry("Search") { Note = "Accessible name of the search box on the Places page." },
                new TextEntry("Search places…"),
                new TextEntry("Show") { Note = "Label of the filter choosing which places the Places page lists (all, to link, same name, unused)." },
                new TextEntry("To link") { Note = "A filter: places to link to a reference place of the place packs." },
                new TextEntry("Same name") { Note = "A filter: places with the same name in the same place." },
                new TextEntry("Unused") { Note = "A filter: places with nothing at them or within them." },
                new TextEntry("Places ({count})", new[] { "count" }) { Note = "Heading of the Places page; count is the number of places." },
                new TextEntry("Places ({shown} of {count})", new[] { "shown", "count" }) { Note = "Heading of the Places page while filtered." },
                new TextEntry("No places yet. Places are made as you type them in events, or brought in with a GEDCOM file."),
                new TextEntry("Every place that a reference place has the name of is linked."),
                new TextEntry("No two places have the same name in the same place."),
                new TextEntry("Every place has something at it or within it."),
                new TextEntry("Nothing matches the search."),
                new TextEntry("Places the place packs have a match for. Link each to the right one."),
                new TextEntry("Places written two ways in the same place. Merge them."),
                new TextEntry("Places with nothing at or within them."),
                new TextEntry("Link the selected place to a reference place of the place packs"),
                new TextEntry("Link…") { Note = "A button that links a place to a reference place of the place packs." },
                new TextEntry("Merge the selected place into another place"),
                new TextEntry("Merge…") { Note = "A button that merges a place into another." },
                new TextEntry("Change the selected place's name, type and coordinates (Enter)"),
                new TextEntry("Linked to a reference place"),
                new TextEntry("Collapse all") { Note = "A button that closes every place in the list, so only the top-level places show." },
                new TextEntry("Close every place, so only the top-level places show"),
                new TextEntry("Expand all") { Note = "A button that opens every place in the list, showing every place within the others." },
                new TextEntry("Open every place, so every place within another shows"),
                new TextEntry("Show the places within {place}", new[] { "place" }) { Note = "The arrow before a closed place in the list (Right arrow key)." },
                new TextEntry("Hide the places within {place}", new[] { "place" }) { Note = "The arrow before an open place in the list (Left arrow key)." },
                new TextEntry("written {name}", new[] { "name" }) { Note = "Under a place shown by its reference place's name: the place's own name in the tree." },
                new TextEntry("To link") { Note = "A mark on a place in the list: the place packs have a place of its name." },
                new TextEntry("The place packs have a place of this name: link it to the right one"),
                new TextEntry("Same name") { Note = "A mark on a place in the list: another place of its name is in the same place." },
                new TextEntry("Another place of this name is in the same place: merge them if they are one"),
                TextEntry.Plural("{count} event", "{count} events", new[] { "count" }, "How many events are at a place."),
                TextEntry.Plural("{count} event, {other} other", "{count} events, {other} other", new[] { "count", "other" }, "Events at a place, and other records (media, sources) at it."),
                new TextEntry("country") { Note = "The kind of a place that is a country, after its name in a list." },
                new TextEntry("Select a place to see its details."),
                new TextEntry("Split up since, so shown as written."),
                new TextEntry("The place packs have a place of this name."),
                new TextEntry("Another place of this name is in the same place."),
                new TextEntry("In the tree") { Note = "Label: the place as the tree's records name it." },
                new TextEntry("Coordinates"),
                new TextEntry("Within it") { Note = "Label: how many places lie within the place." },
                TextEntry.Plural("{count} place within it", "{count} places within it", new[] { "count" }, null),
                new TextEntry("Reference place") { Note = "Heading: the place of the place packs a place is linked to." },
                new TextEntry("Make it the tree's own place again, as it is now"),
                new TextEntry("Unlink"),
                new TextEntry("Not linked to a reference place."),
                new TextEntry("History") { Note = "Label: the history of a reference place (its names, types and parents over time) from the place pack." },
                new TextEntry("Other names"),
                new TextEntry("Add an earlier name, a spelling or another language's name"),
                new TextEntry("Add…") { Note = "A link that opens a dialog to add something to the place." },
                new TextEntry("Take away this name"),
                new TextEntry("Change this name"),
                new TextEntry("Change {name}", new[] { "name" }) { Note = "Accessible name of a button that changes one of a place's other names." },
                new TextEntry("Take away {name}", new[] { "name" }) { Note = "Accessible name of a button that takes a name, or a place it lay within, away from a place." },
                new TextEntry("None.") { Note = "Under Other names: the place has none." },
                new TextEntry("Lay within, over time") { Note = "Heading: the places a place lay within in periods (a parish, a municipality since merged)." },
                new TextEntry("Record a place it lay within in a period"),
                new TextEntry("Take this away"),
                new TextEntry("Only where it lies now."),
                new TextEntry("As it was") { Note = "Heading: try the place as it was in a year." },
                new TextEntry("In the year"),
                new TextEntry("Open {name}", new[] { "name" }) { Note = "Accessible name of a link that opens a person's page; name is the persons an event is about." },
                new TextEntry("at {place}", new[] { "place" }) { Note = "Under an event at a place within the selected place: the place within it." },
                new TextEntry("Events ({count})", new[] { "count" }) { Note = "Heading of the events at a place and within it." },
                new TextEntry("Events ({shown} of {count})", new[] { "shown", "count" }) { Note = "Heading of the events at a place when only the first are shown." },
                new TextEntry("No events at this place or within it."),
                new TextEntry("Delete place…"),
                new TextEntry("earlier name") { Note = "After another name of a place: its kind." },
                new TextEntry("other language") { Note = "After another name of a place: its kind." },
                new TextEntry("also written") { Note = "After another name of a place: its kind." },
                new TextEntry("{kind}, {period}", new[] { "kind", "period" }) { Note = "kind is the kind of name (earlier name), period when it was the name." },
                new TextEntry("{place} was made from {places} in {year}. Which was {name} in before that?", new[] { "place", "places", "year", "name" }) { Note = "place is a municipality made by a merger, places the ones it was made from, name the user's own place within it." },
                new TextEntry("{place} was made from {places} in {year}. Which was {name} in before that? Its coordinates lie in {suggested} in the boundaries of {boundaries}.", new[] { "place", "places", "year", "name", "suggested", "boundaries" }) { Note = "As LineQuestion, when the place's coordinates say which: boundaries is the year of the boundaries used." },
                new TextEntry("Its coordinates lie in {place}, which is not where the tree has it.", new[] { "place" }) { Note = "place is the municipality of today whose area holds the place's coordinates." },
                new TextEntry("Move under {place}", new[] { "place" }) { Note = "A button that moves a place under the municipality its coordinates lie in." },
                new TextEntry("Then part of {places}: say which above.", new[] { "places" }) { Note = "places are the divisions the place may have been in then, joined with or." },
                new TextEntry("Not known: the place pack's history of {place} starts in {year}.", new[] { "place", "year" }),
                new TextEntry("The year spans a change of name or county."),
                new TextEntry("Not known for that year."),
                new TextEntry("in union with {countries}", new[] { "countries" }) { Note = "After a place: the union its country was in then (Sweden and Norway). countries are joined with and." },
                new TextEntry("{first} and {second}", new[] { "first", "second" }) { Note = "Joins two names in a list (persons, countries, places); a longer list is joined again." },
                new TextEntry("{first} or {second}", new[] { "first", "second" }) { Note = "Joins two places that a place may have been part of; a longer list is joined again." },
                new TextEntry("Add a name of {place}", new[] { "place" }),
                new TextEntry("Change a name of {place}", new[] { "place" }),
                new TextEntry("Where {place} lay in a period", new[] { "place" }),
                new TextEntry("The place it lay within then, and when. The place as it was at a date follows it, as through a merger or a split."),
                new TextEntry("When") { Note = "Label of a date field: the period a name was used, or a place lay within another." },
                new TextEntry("from 1838 to 1963, to 2019 …") { Note = "Examples of periods to type; the words are read by the date field." },
                new TextEntry("The country {country}.", new[] { "country" }),
                new TextEntry("A place of the {country} place pack, which this version of Ættir does not have.", new[] { "country" }),
                new TextEntry("{name}, {type} in {around} (place pack {pack} {version}).", new[] { "name", "type", "around", "pack", "version" }) { Note = "A reference place: type is its type (kommune), around the places it lies in, pack the country code of the place pack." },
                new TextEntry("{name}, {type} in {around} (place pack {pack} {version}). It ended in {year} and is part of {today} today.", new[] { "name", "type", "around", "pack", "version", "year", "today" }),
                new TextEntry("{name}, {type} in {around} (place pack {pack} {version}). It ended in {year}, split between places of today.", new[] { "name", "type", "around", "pack", "version", "year" }),
                new TextEntry("{type} in {parent}", new[] { "type", "parent" }) { Note = "In a reference place's history: its type in a period, and the place it lay in." },
                new TextEntry("Link {place} to a reference place", new[] { "place" }),
                new TextEntry("Choose the reference place it is. What was written is kept."),
                new TextEntry("Link") { Note = "Button: link a place to the reference place chosen." },
                new TextEntry("{type}, {years}", new[] { "type", "years" }) { Note = "Under a reference place to link to: its type and the years it existed (1838–1963)." },
                new TextEntry("{type}, {years}; earlier {names}", new[] { "type", "years", "names" }) { Note = "As ChooserHint, with the names it had before." },
                new TextEntry("Merge {place} into another place", new[] { "place" }),
                new TextEntry("Everything here moves to the place you choose, and this place is deleted."),
                new TextEntry("Edit {place}", new[] { "place" }),
                new TextEntry("Delete {place}?", new[] { "place" }),
                new TextEntry("The place is deleted with its other names. A place that events or other places are at cannot be deleted: merge it into another instead."),
                new TextEntry("The place could not be changed"),
                new TextEntry("Name of the place…"),
                new TextEntry("Search places"),
                new TextEntry("Places found"),
                new TextEntry("No place of that name."),
                new TextEntry("Kind of name"),
                new TextEntry("Earlier name") { Note = "A kind of name of a place: one it had in a period." },
                new TextEntry("Also written") { Note = "A kind of name of a place: a spelling seen in records." },
                new TextEntry("Other language") { Note = "A kind of name of a place: its name in another language." },
                new TextEntry("to 1927, from 1838 to 1927 …") { Note = "Examples of periods to type; the words are read by the date field." },
                new TextEntry("The name it had in a period. The place as it was at a date uses it."),
                new TextEntry("A spelling seen in records. Places written that way are found as this place."),
                new TextEntry("Its name in another language, such as Sami or Kven."),
                new TextEntry("The name comes from the reference place it is linked to."),
                new TextEntry("Farm, cemetery, church …"),
                new TextEntry("Write the coordinates as decimal degrees, such as 59.1234."),
                new TextEntry("Give both latitude and longitude, or neither."),
                new TextEntry("Latitude is between -90 and 90, longitude between -180 and 180."),
                new TextEntry("as written") { Note = "Fills shown in the Gap texts: the place is shown as written." },
                new TextEntry("with today's names") { Note = "Fills shown in the Gap texts: the place is shown in today's terms." },
                new TextEntry("No date, so shown {shown}", new[] { "shown" }) { Note = "Why a place is not shown as it was then. shown is as written, or with today's names." },
                new TextEntry("The date spans a change of the place's name or county, so it is shown {shown}", new[] { "shown" }) { Note = "shown is as written, or with today's names." },
                new TextEntry("Then part of {places}: say which on the Places page. Shown {shown}", new[] { "places", "shown" }) { Note = "places are joined with or; shown is as written, or with today's names." },
                new TextEntry("Not known for the date: the place pack's history of it starts in {year}. Shown {shown}", new[] { "year", "shown" }) { Note = "shown is as written, or with today's names." },
                new TextEntry("Not known for the date, so shown {shown}", new[] { "shown" }) { Note = "shown is as written, or with today's names." },
                new TextEntry("{place} is a reference place: where it lies comes from the place pack.", new[] { "place" }),
                new TextEntry("A place cannot lie within itself or within a place inside it."),
                new TextEntry("A place cannot be merged with itself."),
                new TextEntry("{place} and {other} are different reference places, so they cannot be merged.", new[] { "place", "other" }),
                new TextEntry("{place} lies within {other}. Merge the other way round.", new[] { "place", "other" }) { Note = "place is the place to keep, other the place merged into it." },
                new TextEntry("Give the place a name."),
                new TextEntry("Give the name.") { Note = "When another name of a place is added without the name." },
                new TextEntry("This name is not in the database. It may have been deleted."),
                new TextEntry("Say when it lay there (a period, such as \"to 2019\")."),
                new TextEntry("This is not in the database any more. It may have been deleted."),
                new TextEntry("Events or other records are at {place}. Move them, or merge the place with another.", new[] { "place" }),
                new TextEntry("Other places lie within {place}. Delete or move them first.", new[] { "place" }),
                new TextEntry("This place is not in the database. It may have been deleted."),
                new TextEntry("Find the place's coordinates on OpenStreetMap"),
                new TextEntry("Find {place} on OpenStreetMap", new[] { "place" }) { Note = "Title of the dialog that looks a place up online for its coordinates." },
                new TextEntry("Place to search for") { Note = "Accessible name of the search box in the coordinate lookup." },
                new TextEntry("Name of the place, and the places around it") { Note = "Placeholder of the search box in the coordinate lookup." },
                new TextEntry("Search") { Note = "A button in the coordinate lookup that searches OpenStreetMap." },
                new TextEntry("Only in {country}", new[] { "country" }) { Note = "A check box in the coordinate lookup that limits the search to the place's country." },
                new TextEntry("Use these coordinates") { Note = "The confirming button of the coordinate lookup: fills in the coordinates of the place picked." },
                new TextEntry("Nothing found. Try another spelling, or leave a part out."),
                new TextEntry("Nothing found. Try another spelling, or search outside the country."),
                new TextEntry("Nothing was found for the whole place, so these are places found for {place}.", new[] { "place" }) { Note = "In the coordinate lookup, when the first parts of the place were left out to find anything; place is the text that was found." },
                new TextEntry("OpenStreetMap answered with error {code}. Try again later.", new[] { "code" }) { Note = "code is the HTTP status code, such as 429." },
                new TextEntry("Could not reach OpenStreetMap. Check the internet connection."),
                new TextEntry("OpenStreetMap's answer could not be read. Try again later."),
                new TextEntry("Search by Nominatim. Data © OpenStreetMap contributors, ODbL.") { Note = "The credit OpenStreetMap's licence asks for, under the coordinate lookup. Keep the names Nominatim, OpenStreetMap and ODbL." },
                new TextEntry("Country") { Note = "What a place found on OpenStreetMap is, beside its name in the coordinate lookup." },
                new TextEntry("Region") { Note = "What a place found on OpenStreetMap is: a state, region or province." },
                new TextEntry("County") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Municipality") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("City") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Town") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Village") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Hamlet") { Note = "What a place found on OpenStreetMap is: a small settlement or a named locality." },
                new TextEntry("Farm") { Note = "What a place found on OpenStreetMap is: a farm or a lone dwelling." },
                new TextEntry("Part of a town") { Note = "What a place found on OpenStreetMap is: a suburb, quarter or neighbourhood." },
                new TextEntry("Island") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Church") { Note = "What a place found on OpenStreetMap is: a church, chapel or other place of worship." },
                new TextEntry("Cemetery") { Note = "What a place found on OpenStreetMap is." },
                new TextEntry("Add places that come with Ættir, such as the churches of a country, as your own places"),
                TextEntry.Plural("Churches of {country}: 1 church", "Churches of {country}: {count} churches", new[] { "country", "count" }, "A menu item: a country's churches that can be added as places; country is its name."),
                new TextEntry("Places added") { Note = "Title of the message after a list of places (a country's churches) was added." },
                new TextEntry("The places could not be added"),
                TextEntry.Plural("1 place was added, under the municipality it lies in.", "{count} places were added, each under the municipality it lies in.", new[] { "count" }, null),
                new TextEntry("No new places were added."),
                TextEntry.Plural("1 place was in the tree already.", "{count} places were in the tree already.", new[] { "count" }, null),
            });
    }
}

#pragma warning restore 1591
