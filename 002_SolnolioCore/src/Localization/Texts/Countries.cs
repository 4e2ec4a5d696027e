/*
 * Exposes a fixed list of place names as static string properties, each reading one slot of a
 * single shared TextArea by a numeric index written into its getter. The static constructor builds
 * two parallel arrays: a key per slot, and a TextEntry per slot holding an English default text
 * and a note that describes it. It hands both arrays to the TextArea under the area name
 * "Countries". C# runs a static constructor before the first access to any static member, so
 * reading any property first triggers that construction. The index in each getter, the key's
 * position and the entry's position have to stay in step, so adding, removing or reordering a name
 * means editing all three places together.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts
{
    /// <summary>
    /// The class is static, so it cannot be instantiated and holds no per-instance state. Every
    /// property reads through the one _area field, so all callers in the process share the same
    /// TextArea object and see the same result for the same slot at the same moment.
    /// </summary>
    public static class Countries
    {
        /// <summary>
        /// Set only in the static constructor; readonly stops any later code from replacing the
        /// reference. Internal visibility lets other code in this assembly reach the area as a
        /// whole, while code in other assemblies sees only the individual string properties.
        /// </summary>
        internal static readonly TextArea _area;

        /// <summary>
        /// Each getter is an expression-bodied property without a setter, so callers can read a
        /// name but not assign one here. Nothing is cached in this class: every read calls Text
        /// again, so the result is whatever the TextArea returns for that index at the time of the
        /// call. Index 0 is the first slot. In the constructor, keys[0] is "Ad" and texts[0] has
        /// the default "Andorra" with the note code AD.
        /// </summary>
        public static string Ad => _area.Text(0);
        /// <summary>
        /// Indices rise by one per property, in declaration order and without gaps, from 0 on Ad to
        /// 247 on GbNir, which is 248 slots in all. If a number were skipped or typed twice, that
        /// property would read a neighbour's slot instead of its own.
        /// </summary>
        public static string Ae => _area.Text(1);
        public static string Af => _area.Text(2);
        public static string Ag => _area.Text(3);
        public static string Ai => _area.Text(4);
        public static string Al => _area.Text(5);
        public static string Am => _area.Text(6);
        public static string Ao => _area.Text(7);
        public static string Ar => _area.Text(8);
        /// <summary>
        /// As is a legal identifier even though as is a keyword, because C# keywords are lower case
        /// and identifiers are case sensitive. The same holds further down for Do, In, Is and To.
        /// Turning any of these names to lower case would stop the class from compiling unless the
        /// name were prefixed with @.
        /// </summary>
        public static string As => _area.Text(9);
        public static string At => _area.Text(10);
        public static string Au => _area.Text(11);
        public static string Aw => _area.Text(12);
        public static string Ax => _area.Text(13);
        public static string Az => _area.Text(14);
        /// <summary>
        /// A check on the pairing: Ba reads 15, and in the constructor keys[15] is "Ba" and the
        /// sixteenth entry is "Bosnia &amp; Herzegovina" with the note code BA. Positions count
        /// from zero, so the sixteenth item sits at index 15.
        /// </summary>
        public static string Ba => _area.Text(15);
        public static string Bb => _area.Text(16);
        public static string Bd => _area.Text(17);
        public static string Be => _area.Text(18);
        public static string Bf => _area.Text(19);
        public static string Bg => _area.Text(20);
        public static string Bh => _area.Text(21);
        public static string Bi => _area.Text(22);
        public static string Bj => _area.Text(23);
        public static string Bl => _area.Text(24);
        public static string Bm => _area.Text(25);
        public static string Bn => _area.Text(26);
        /// <summary>
        /// Cd at 37 and Cg at 39 have the defaults "Congo (DRC)" and "Congo". Only the bracketed
        /// suffix tells the two texts apart, and each property reaches its own slot by index rather
        /// than by matching text, so the similar names do not interfere with each other.
        /// </summary>
        public static string Bo => _area.Text(27);
        public static string Bq => _area.Text(28);
        public static string Br => _area.Text(29);
        public static string Bs => _area.Text(30);
        public static string Bt => _area.Text(31);
        public static string Bw => _area.Text(32);
        public static string By => _area.Text(33);
        public static string Bz => _area.Text(34);
        /// <summary>
        /// Ca at 35 follows Bz at 34. The properties run in alphabetical order of their two-letter
        /// names, the same order as the keys array. A new name inserted at its alphabetical place
        /// would push every later index, key position and entry position up by one, and all three
        /// would have to change together.
        /// </summary>
        public static string Ca => _area.Text(35);
        public static string Cc => _area.Text(36);
        public static string Cd => _area.Text(37);
        public static string Cf => _area.Text(38);
        public static string Cg => _area.Text(39);
        public static string Ch => _area.Text(40);
        /// <summary>
        /// Ci reads 41, whose default "Côte d’Ivoire" contains an accented letter and a typographic
        /// apostrophe. C# string literals are stored as UTF-16, so these characters are kept as
        /// written and are not replaced with plain ASCII.
        /// </summary>
        public static string Ci => _area.Text(41);
        public static string Ck => _area.Text(42);
        public static string Cl => _area.Text(43);
        public static string Cm => _area.Text(44);
        public static string Cn => _area.Text(45);
        public static string Co => _area.Text(46);
        public static string Cr => _area.Text(47);
        public static string Cu => _area.Text(48);
        public static string Cv => _area.Text(49);
        public static string Cw => _area.Text(50);
        public static string Cx => _area.Text(51);
        public static string Cy => _area.Text(52);
        public static string Cz => _area.Text(53);
        /// <summary>
        /// De reads index 54, which matches the key "De" and the default text "Germany". The
        /// English text need not begin with the key's letters, so the order of slots follows the
        /// two-letter codes, not the alphabetical order of the displayed names.
        /// </summary>
        public static string De => _area.Text(54);
        public static string Dj => _area.Text(55);
        public static string Dk => _area.Text(56);
        public static string Dm => _area.Text(57);
        public static string Do => _area.Text(58);
        public static string Dz => _area.Text(59);
        public static string Ec => _area.Text(60);
        public static string Ee => _area.Text(61);
        public static string Eg => _area.Text(62);
        public static string Er => _area.Text(63);
        public static string Es => _area.Text(64);
        public static string Et => _area.Text(65);
        public static string Fi => _area.Text(66);
        public static string Fj => _area.Text(67);
        public static string Fk => _area.Text(68);
        public static string Fm => _area.Text(69);
        public static string Fo => _area.Text(70);
        public static string Fr => _area.Text(71);
        /// <summary>
        /// Gb at 73 is the plain slot whose default is "United Kingdom". It is separate from the
        /// four slots GbEng to GbNir at the end of the list, so reading Gb returns only its own
        /// slot and none of those four names.
        /// </summary>
        public static string Ga => _area.Text(72);
        public static string Gb => _area.Text(73);
        public static string Gd => _area.Text(74);
        public static string Ge => _area.Text(75);
        public static string Gf => _area.Text(76);
        public static string Gg => _area.Text(77);
        public static string Gh => _area.Text(78);
        public static string Gi => _area.Text(79);
        public static string Gl => _area.Text(80);
        public static string Gm => _area.Text(81);
        public static string Gn => _area.Text(82);
        public static string Gp => _area.Text(83);
        public static string Gq => _area.Text(84);
        public static string Gr => _area.Text(85);
        public static string Gt => _area.Text(86);
        public static string Gu => _area.Text(87);
        public static string Gw => _area.Text(88);
        public static string Gy => _area.Text(89);
        /// <summary>
        /// Hk reads 90, where the default "Hong Kong SAR" includes an abbreviation. Mo at 142 has
        /// the same suffix in "Macao SAR". The default strings are passed to TextEntry exactly as
        /// written, abbreviations and ampersands included, with no formatting applied in this
        /// class.
        /// </summary>
        public static string Hk => _area.Text(90);
        public static string Hn => _area.Text(91);
        public static string Hr => _area.Text(92);
        public static string Ht => _area.Text(93);
        public static string Hu => _area.Text(94);
        public static string Id => _area.Text(95);
        public static string Ie => _area.Text(96);
        public static string Il => _area.Text(97);
        public static string Im => _area.Text(98);
        /// <summary>
        /// In reads 99, whose entry is "India". Like Is at 103 and Do at 58, the name matches a
        /// keyword apart from case. Callers write Countries.In with the capital letter, and that
        /// compiles without any escape prefix.
        /// </summary>
        public static string In => _area.Text(99);
        public static string Io => _area.Text(100);
        public static string Iq => _area.Text(101);
        public static string Ir => _area.Text(102);
        public static string Is => _area.Text(103);
        public static string It => _area.Text(104);
        public static string Je => _area.Text(105);
        public static string Jm => _area.Text(106);
        public static string Jo => _area.Text(107);
        public static string Jp => _area.Text(108);
        public static string Ke => _area.Text(109);
        public static string Kg => _area.Text(110);
        public static string Kh => _area.Text(111);
        public static string Ki => _area.Text(112);
        public static string Km => _area.Text(113);
        public static string Kn => _area.Text(114);
        /// <summary>
        /// Kp at 115 has the default "North Korea" and Kr at 116 has "Korea". Because adjacent
        /// indices hold related names, an off-by-one index in either getter would silently show the
        /// other country rather than fail, so check both sides after editing nearby lines.
        /// </summary>
        public static string Kp => _area.Text(115);
        public static string Kr => _area.Text(116);
        public static string Kw => _area.Text(117);
        public static string Ky => _area.Text(118);
        public static string Kz => _area.Text(119);
        public static string La => _area.Text(120);
        public static string Lb => _area.Text(121);
        public static string Lc => _area.Text(122);
        public static string Li => _area.Text(123);
        public static string Lk => _area.Text(124);
        public static string Lr => _area.Text(125);
        public static string Ls => _area.Text(126);
        public static string Lt => _area.Text(127);
        public static string Lu => _area.Text(128);
        public static string Lv => _area.Text(129);
        public static string Ly => _area.Text(130);
        /// <summary>
        /// Ma at 131 through Mz at 153 is a run of 23 consecutive slots sharing one initial letter.
        /// An insertion anywhere inside it shifts the indices of every later M property and of
        /// everything from Na onward.
        /// </summary>
        public static string Ma => _area.Text(131);
        public static string Mc => _area.Text(132);
        public static string Md => _area.Text(133);
        public static string Me => _area.Text(134);
        public static string Mf => _area.Text(135);
        public static string Mg => _area.Text(136);
        public static string Mh => _area.Text(137);
        public static string Mk => _area.Text(138);
        public static string Ml => _area.Text(139);
        public static string Mm => _area.Text(140);
        public static string Mn => _area.Text(141);
        public static string Mo => _area.Text(142);
        public static string Mp => _area.Text(143);
        public static string Mq => _area.Text(144);
        public static string Mr => _area.Text(145);
        public static string Ms => _area.Text(146);
        public static string Mt => _area.Text(147);
        public static string Mu => _area.Text(148);
        public static string Mv => _area.Text(149);
        public static string Mw => _area.Text(150);
        public static string Mx => _area.Text(151);
        public static string My => _area.Text(152);
        public static string Mz => _area.Text(153);
        /// <summary>
        /// Na reads 154, and keys[154] is "Na", spelled in the same case as the property name. Each
        /// key string equals its property's name exactly, so a renamed property whose key is left
        /// unchanged would leave the two out of step.
        /// </summary>
        public static string Na => _area.Text(154);
        public static string Nc => _area.Text(155);
        public static string Ne => _area.Text(156);
        public static string Nf => _area.Text(157);
        public static string Ng => _area.Text(158);
        public static string Ni => _area.Text(159);
        public static string Nl => _area.Text(160);
        /// <summary>
        /// No reads 161, with the default "Norway". The name No is a plain identifier here and
        /// carries no boolean meaning; it is just the two-letter name given to this slot.
        /// </summary>
        public static string No => _area.Text(161);
        public static string Np => _area.Text(162);
        public static string Nr => _area.Text(163);
        public static string Nu => _area.Text(164);
        public static string Nz => _area.Text(165);
        public static string Om => _area.Text(166);
        public static string Pa => _area.Text(167);
        public static string Pe => _area.Text(168);
        public static string Pf => _area.Text(169);
        public static string Pg => _area.Text(170);
        public static string Ph => _area.Text(171);
        public static string Pk => _area.Text(172);
        public static string Pl => _area.Text(173);
        public static string Pm => _area.Text(174);
        public static string Pn => _area.Text(175);
        public static string Pr => _area.Text(176);
        /// <summary>
        /// Ps reads 177, whose default is "Palestinian Authority". The class does not choose or
        /// vary a display name by itself; it passes on whatever Text returns for slot 177.
        /// </summary>
        public static string Ps => _area.Text(177);
        public static string Pt => _area.Text(178);
        public static string Pw => _area.Text(179);
        public static string Py => _area.Text(180);
        public static string Qa => _area.Text(181);
        /// <summary>
        /// Re reads 182, where "Réunion" holds an accented letter. The default texts mix plain
        /// ASCII with characters such as é, ç, ü and Å, all stored unchanged in the string
        /// literals.
        /// </summary>
        public static string Re => _area.Text(182);
        public static string Ro => _area.Text(183);
        public static string Rs => _area.Text(184);
        public static string Ru => _area.Text(185);
        public static string Rw => _area.Text(186);
        public static string Sa => _area.Text(187);
        public static string Sb => _area.Text(188);
        public static string Sc => _area.Text(189);
        public static string Sd => _area.Text(190);
        public static string Se => _area.Text(191);
        public static string Sg => _area.Text(192);
        /// <summary>
        /// Sh reads 193. Its default "St Helena, Ascension, Tristan da Cunha" contains commas, but
        /// it is a single C# string literal, so the commas belong to one text and do not split it
        /// into several entries. It also writes "St" without the period used in names such as "St.
        /// Lucia".
        /// </summary>
        public static string Sh => _area.Text(193);
        public static string Si => _area.Text(194);
        public static string Sj => _area.Text(195);
        public static string Sk => _area.Text(196);
        public static string Sl => _area.Text(197);
        public static string Sm => _area.Text(198);
        public static string Sn => _area.Text(199);
        public static string So => _area.Text(200);
        public static string Sr => _area.Text(201);
        public static string Ss => _area.Text(202);
        public static string St => _area.Text(203);
        public static string Sv => _area.Text(204);
        public static string Sx => _area.Text(205);
        public static string Sy => _area.Text(206);
        public static string Sz => _area.Text(207);
        /// <summary>
        /// Tc at 208 starts the T run, which goes up to Tz at 222. Within it, To at 217 is another
        /// property whose name differs from a keyword only by its capital letter.
        /// </summary>
        public static string Tc => _area.Text(208);
        public static string Td => _area.Text(209);
        public static string Tg => _area.Text(210);
        public static string Th => _area.Text(211);
        public static string Tj => _area.Text(212);
        public static string Tk => _area.Text(213);
        public static string Tl => _area.Text(214);
        public static string Tm => _area.Text(215);
        public static string Tn => _area.Text(216);
        public static string To => _area.Text(217);
        /// <summary>
        /// Tr reads 218, whose default text is "Türkiye". The note for that entry names the code
        /// TR, which matches the property name when written in upper case.
        /// </summary>
        public static string Tr => _area.Text(218);
        public static string Tt => _area.Text(219);
        public static string Tv => _area.Text(220);
        public static string Tw => _area.Text(221);
        public static string Tz => _area.Text(222);
        public static string Ua => _area.Text(223);
        public static string Ug => _area.Text(224);
        public static string Um => _area.Text(225);
        /// <summary>
        /// Us reads 226. In the constructor, the 227th entry has the default "United States" with
        /// the note code US, and keys[226] is "Us", which confirms the three-way alignment at this
        /// point in the list.
        /// </summary>
        public static string Us => _area.Text(226);
        public static string Uy => _area.Text(227);
        public static string Uz => _area.Text(228);
        public static string Va => _area.Text(229);
        public static string Vc => _area.Text(230);
        public static string Ve => _area.Text(231);
        public static string Vg => _area.Text(232);
        public static string Vi => _area.Text(233);
        public static string Vn => _area.Text(234);
        public static string Vu => _area.Text(235);
        public static string Wf => _area.Text(236);
        public static string Ws => _area.Text(237);
        /// <summary>
        /// Xk reads 238 and gets the same treatment as every other two-letter slot. Its note gives
        /// the code XK in the same form as the rest, and it sits in alphabetical order between Ws
        /// and Ye.
        /// </summary>
        public static string Xk => _area.Text(238);
        public static string Ye => _area.Text(239);
        public static string Yt => _area.Text(240);
        public static string Za => _area.Text(241);
        public static string Zm => _area.Text(242);
        /// <summary>
        /// Zw at 243 is the last of the alphabetically ordered two-letter names. Everything after
        /// it is appended rather than sorted, so slots 244 to 247 do not follow the alphabetical
        /// rule of the earlier list.
        /// </summary>
        public static string Zw => _area.Text(243);
        /// <summary>
        /// GbEng, GbSct, GbWls and GbNir are appended after Zw rather than sorted next to Gb, which
        /// keeps the two-letter run in order. Their notes give codes with a hyphen, such as GB-ENG,
        /// while the keys and property names drop the hyphen and use Pascal case.
        /// </summary>
        public static string GbEng => _area.Text(244);
        public static string GbSct => _area.Text(245);
        public static string GbWls => _area.Text(246);
        /// <summary>
        /// GbNir at 247 is the final slot. Indices start at 0, so there are 248 slots, and both
        /// arrays built in the constructor need 248 items in the same order for each property to
        /// reach its own entry.
        /// </summary>
        public static string GbNir => _area.Text(247);

        /// <summary>
        /// The runtime runs this static constructor at most once, before the first access to any
        /// static member, so _area is set before any getter executes. If anything inside it throws,
        /// the type cannot be initialised, and later accesses to its members throw
        /// TypeInitializationException instead of returning a name.
        /// </summary>
        static Countries()
        {
            // keys has one string per slot, in property order, and each string equals its
            // property's name; keys[244], for example, is "GbEng". Each position here is the same
            // number the matching getter passes to Text. Moving a key without also moving its
            // property index and its entry would pair names with the wrong slots.
            string[] keys = new string[] { "Ad", "Ae", "Af", "Ag", "Ai", "Al", "Am", "Ao", "Ar", "As", "At", "Au", "Aw", "Ax", "Az", "Ba", "Bb", "Bd", "Be", "Bf", "Bg", "Bh", "Bi", "Bj", "Bl", "Bm", "Bn", "Bo", "Bq", "Br", "Bs", "Bt", "Bw", "By", "Bz", "Ca", "Cc", "Cd", "Cf", "Cg", "Ch", "Ci", "Ck", "Cl", "Cm", "Cn", "Co", "Cr", "Cu", "Cv", "Cw", "Cx", "Cy", "Cz", "De", "Dj", "Dk", "Dm", "Do", "Dz", "Ec", "Ee", "Eg", "Er", "Es", "Et", "Fi", "Fj", "Fk", "Fm", "Fo", "Fr", "Ga", "Gb", "Gd", "Ge", "Gf", "Gg", "Gh", "Gi", "Gl", "Gm", "Gn", "Gp", "Gq", "Gr", "Gt", "Gu", "Gw", "Gy", "Hk", "Hn", "Hr", "Ht", "Hu", "Id", "Ie", "Il", "Im", "In", "Io", "Iq", "Ir", "Is", "It", "Je", "Jm", "Jo", "Jp", "Ke", "Kg", "Kh", "Ki", "Km", "Kn", "Kp", "Kr", "Kw", "Ky", "Kz", "La", "Lb", "Lc", "Li", "Lk", "Lr", "Ls", "Lt", "Lu", "Lv", "Ly", "Ma", "Mc", "Md", "Me", "Mf", "Mg", "Mh", "Mk", "Ml", "Mm", "Mn", "Mo", "Mp", "Mq", "Mr", "Ms", "Mt", "Mu", "Mv", "Mw", "Mx", "My", "Mz", "Na", "Nc", "Ne", "Nf", "Ng", "Ni", "Nl", "No", "Np", "Nr", "Nu", "Nz", "Om", "Pa", "Pe", "Pf", "Pg", "Ph", "Pk", "Pl", "Pm", "Pn", "Pr", "Ps", "Pt", "Pw", "Py", "Qa", "Re", "Ro", "Rs", "Ru", "Rw", "Sa", "Sb", "Sc", "Sd", "Se", "Sg", "Sh", "Si", "Sj", "Sk", "Sl", "Sm", "Sn", "So", "Sr", "Ss", "St", "Sv", "Sx", "Sy", "Sz", "Tc", "Td", "Tg", "Th", "Tj", "Tk", "Tl", "Tm", "Tn", "To", "Tr", "Tt", "Tv", "Tw", "Tz", "Ua", "Ug", "Um", "Us", "Uy", "Uz", "Va", "Vc", "Ve", "Vg", "Vi", "Vn", "Vu", "Wf", "Ws", "Xk", "Ye", "Yt", "Za", "Zm", "Zw", "GbEng", "GbSct", "GbWls", "GbNir" };
            // texts is the array parallel to keys. Each TextEntry takes the English default text
            // as its constructor argument, and its Note describes the context, naming the code in
            // upper case. Entry n goes with keys[n]: entry 244 is "England" with note code GB-ENG,
            // matching GbEng => Text(244).
            TextEntry[] texts = new TextEntry[]
            {
                new TextEntry("Andorra") { Note = "Country (AD), when places are shown in the app's language." },
                new TextEntry("United Arab Emirates") { Note = "Country (AE), when places are shown in the app's language." },
                new TextEntry("Afghanistan") { Note = "Country (AF), when places are shown in the app's language." },
                new TextEntry("Antigua & Barbuda") { Note = "Country (AG), when places are shown in the app's language." },
                new TextEntry("Anguilla") { Note = "Country (AI), when places are shown in the app's language." },
                new TextEntry("Albania") { Note = "Country (AL), when places are shown in the app's language." },
                new TextEntry("Armenia") { Note = "Country (AM), when places are shown in the app's language." },
                new TextEntry("Angola") { Note = "Country (AO), when places are shown in the app's language." },
                new TextEntry("Argentina") { Note = "Country (AR), when places are shown in the app's language." },
                new TextEntry("American Samoa") { Note = "Country (AS), when places are shown in the app's language." },
                new TextEntry("Austria") { Note = "Country (AT), when places are shown in the app's language." },
                new TextEntry("Australia") { Note = "Country (AU), when places are shown in the app's language." },
                new TextEntry("Aruba") { Note = "Country (AW), when places are shown in the app's language." },
                new TextEntry("Åland Islands") { Note = "Country (AX), when places are shown in the app's language." },
                new TextEntry("Azerbaijan") { Note = "Country (AZ), when places are shown in the app's language." },
                new TextEntry("Bosnia & Herzegovina") { Note = "Country (BA), when places are shown in the app's language." },
                new TextEntry("Barbados") { Note = "Country (BB), when places are shown in the app's language." },
                new TextEntry("Bangladesh") { Note = "Country (BD), when places are shown in the app's language." },
                new TextEntry("Belgium") { Note = "Country (BE), when places are shown in the app's language." },
                new TextEntry("Burkina Faso") { Note = "Country (BF), when places are shown in the app's language." },
                new TextEntry("Bulgaria") { Note = "Country (BG), when places are shown in the app's language." },
                new TextEntry("Bahrain") { Note = "Country (BH), when places are shown in the app's language." },
                new TextEntry("Burundi") { Note = "Country (BI), when places are shown in the app's language." },
                new TextEntry("Benin") { Note = "Country (BJ), when places are shown in the app's language." },
                new TextEntry("St. Barthélemy") { Note = "Country (BL), when places are shown in the app's language." },
                new TextEntry("Bermuda") { Note = "Country (BM), when places are shown in the app's language." },
                new TextEntry("Brunei") { Note = "Country (BN), when places are shown in the app's language." },
                new TextEntry("Bolivia") { Note = "Country (BO), when places are shown in the app's language." },
                new TextEntry("Bonaire, Sint Eustatius and Saba") { Note = "Country (BQ), when places are shown in the app's language." },
                new TextEntry("Brazil") { Note = "Country (BR), when places are shown in the app's language." },
                new TextEntry("Bahamas") { Note = "Country (BS), when places are shown in the app's language." },
                new TextEntry("Bhutan") { Note = "Country (BT), when places are shown in the app's language." },
                new TextEntry("Botswana") { Note = "Country (BW), when places are shown in the app's language." },
                new TextEntry("Belarus") { Note = "Country (BY), when places are shown in the app's language." },
                new TextEntry("Belize") { Note = "Country (BZ), when places are shown in the app's language." },
                new TextEntry("Canada") { Note = "Country (CA), when places are shown in the app's language." },
                new TextEntry("Cocos (Keeling) Islands") { Note = "Country (CC), when places are shown in the app's language." },
                new TextEntry("Congo (DRC)") { Note = "Country (CD), when places are shown in the app's language." },
                new TextEntry("Central African Republic") { Note = "Country (CF), when places are shown in the app's language." },
                new TextEntry("Congo") { Note = "Country (CG), when places are shown in the app's language." },
                new TextEntry("Switzerland") { Note = "Country (CH), when places are shown in the app's language." },
                new TextEntry("Côte d’Ivoire") { Note = "Country (CI), when places are shown in the app's language." },
                new TextEntry("Cook Islands") { Note = "Country (CK), when places are shown in the app's language." },
                new TextEntry("Chile") { Note = "Country (CL), when places are shown in the app's language." },
                new TextEntry("Cameroon") { Note = "Country (CM), when places are shown in the app's language." },
                new TextEntry("China") { Note = "Country (CN), when places are shown in the app's language." },
                new TextEntry("Colombia") { Note = "Country (CO), when places are shown in the app's language." },
                new TextEntry("Costa Rica") { Note = "Country (CR), when places are shown in the app's language." },
                new TextEntry("Cuba") { Note = "Country (CU), when places are shown in the app's language." },
                new TextEntry("Cabo Verde") { Note = "Country (CV), when places are shown in the app's language." },
                new TextEntry("Curaçao") { Note = "Country (CW), when places are shown in the app's language." },
                new TextEntry("Christmas Island") { Note = "Country (CX), when places are shown in the app's language." },
                new TextEntry("Cyprus") { Note = "Country (CY), when places are shown in the app's language." },
                new TextEntry("Czechia") { Note = "Country (CZ), when places are shown in the app's language." },
                new TextEntry("Germany") { Note = "Country (DE), when places are shown in the app's language." },
                new TextEntry("Djibouti") { Note = "Country (DJ), when places are shown in the app's language." },
                new TextEntry("Denmark") { Note = "Country (DK), when places are shown in the app's language." },
                new TextEntry("Dominica") { Note = "Country (DM), when places are shown in the app's language." },
                new TextEntry("Dominican Republic") { Note = "Country (DO), when places are shown in the app's language." },
                new TextEntry("Algeria") { Note = "Country (DZ), when places are shown in the app's language." },
                new TextEntry("Ecuador") { Note = "Country (EC), when places are shown in the app's language." },
                new TextEntry("Estonia") { Note = "Country (EE), when places are shown in the app's language." },
                new TextEntry("Egypt") { Note = "Country (EG), when places are shown in the app's language." },
                new TextEntry("Eritrea") { Note = "Country (ER), when places are shown in the app's language." },
                new TextEntry("Spain") { Note = "Country (ES), when places are shown in the app's language." },
                new TextEntry("Ethiopia") { Note = "Country (ET), when places are shown in the app's language." },
                new TextEntry("Finland") { Note = "Country (FI), when places are shown in the app's language." },
                new TextEntry("Fiji") { Note = "Country (FJ), when places are shown in the app's language." },
                new TextEntry("Falkland Islands") { Note = "Country (FK), when places are shown in the app's language." },
                new TextEntry("Micronesia") { Note = "Country (FM), when places are shown in the app's language." },
                new TextEntry("Faroe Islands") { Note = "Country (FO), when places are shown in the app's language." },
                new TextEntry("France") { Note = "Country (FR), when places are shown in the app's language." },
                new TextEntry("Gabon") { Note = "Country (GA), when places are shown in the app's language." },
                new TextEntry("United Kingdom") { Note = "Country (GB), when places are shown in the app's language." },
                new TextEntry("Grenada") { Note = "Country (GD), when places are shown in the app's language." },
                new TextEntry("Georgia") { Note = "Country (GE), when places are shown in the app's language." },
                new TextEntry("French Guiana") { Note = "Country (GF), when places are shown in the app's language." },
                new TextEntry("Guernsey") { Note = "Country (GG), when places are shown in the app's language." },
                new TextEntry("Ghana") { Note = "Country (GH), when places are shown in the app's language." },
                new TextEntry("Gibraltar") { Note = "Country (GI), when places are shown in the app's language." },
                new TextEntry("Greenland") { Note = "Country (GL), when places are shown in the app's language." },
                new TextEntry("Gambia") { Note = "Country (GM), when places are shown in the app's language." },
                new TextEntry("Guinea") { Note = "Country (GN), when places are shown in the app's language." },
                new TextEntry("Guadeloupe") { Note = "Country (GP), when places are shown in the app's language." },
                new TextEntry("Equatorial Guinea") { Note = "Country (GQ), when places are shown in the app's language." },
                new TextEntry("Greece") { Note = "Country (GR), when places are shown in the app's language." },
                new TextEntry("Guatemala") { Note = "Country (GT), when places are shown in the app's language." },
                new TextEntry("Guam") { Note = "Country (GU), when places are shown in the app's language." },
                new TextEntry("Guinea-Bissau") { Note = "Country (GW), when places are shown in the app's language." },
                new TextEntry("Guyana") { Note = "Country (GY), when places are shown in the app's language." },
                new TextEntry("Hong Kong SAR") { Note = "Country (HK), when places are shown in the app's language." },
                new TextEntry("Honduras") { Note = "Country (HN), when places are shown in the app's language." },
                new TextEntry("Croatia") { Note = "Country (HR), when places are shown in the app's language." },
                new TextEntry("Haiti") { Note = "Country (HT), when places are shown in the app's language." },
                new TextEntry("Hungary") { Note = "Country (HU), when places are shown in the app's language." },
                new TextEntry("Indonesia") { Note = "Country (ID), when places are shown in the app's language." },
                new TextEntry("Ireland") { Note = "Country (IE), when places are shown in the app's language." },
                new TextEntry("Israel") { Note = "Country (IL), when places are shown in the app's language." },
                new TextEntry("Isle of Man") { Note = "Country (IM), when places are shown in the app's language." },
                new TextEntry("India") { Note = "Country (IN), when places are shown in the app's language." },
                new TextEntry("British Indian Ocean Territory") { Note = "Country (IO), when places are shown in the app's language." },
                new TextEntry("Iraq") { Note = "Country (IQ), when places are shown in the app's language." },
                new TextEntry("Iran") { Note = "Country (IR), when places are shown in the app's language." },
                new TextEntry("Iceland") { Note = "Country (IS), when places are shown in the app's language." },
                new TextEntry("Italy") { Note = "Country (IT), when places are shown in the app's language." },
                new TextEntry("Jersey") { Note = "Country (JE), when places are shown in the app's language." },
                new TextEntry("Jamaica") { Note = "Country (JM), when places are shown in the app's language." },
                new TextEntry("Jordan") { Note = "Country (JO), when places are shown in the app's language." },
                new TextEntry("Japan") { Note = "Country (JP), when places are shown in the app's language." },
                new TextEntry("Kenya") { Note = "Country (KE), when places are shown in the app's language." },
                new TextEntry("Kyrgyzstan") { Note = "Country (KG), when places are shown in the app's language." },
                new TextEntry("Cambodia") { Note = "Country (KH), when places are shown in the app's language." },
                new TextEntry("Kiribati") { Note = "Country (KI), when places are shown in the app's language." },
                new TextEntry("Comoros") { Note = "Country (KM), when places are shown in the app's language." },
                new TextEntry("St. Kitts & Nevis") { Note = "Country (KN), when places are shown in the app's language." },
                new TextEntry("North Korea") { Note = "Country (KP), when places are shown in the app's language." },
                new TextEntry("Korea") { Note = "Country (KR), when places are shown in the app's language." },
                new TextEntry("Kuwait") { Note = "Country (KW), when places are shown in the app's language." },
                new TextEntry("Cayman Islands") { Note = "Country (KY), when places are shown in the app's language." },
                new TextEntry("Kazakhstan") { Note = "Country (KZ), when places are shown in the app's language." },
                new TextEntry("Laos") { Note = "Country (LA), when places are shown in the app's language." },
                new TextEntry("Lebanon") { Note = "Country (LB), when places are shown in the app's language." },
                new TextEntry("St. Lucia") { Note = "Country (LC), when places are shown in the app's language." },
                new TextEntry("Liechtenstein") { Note = "Country (LI), when places are shown in the app's language." },
                new TextEntry("Sri Lanka") { Note = "Country (LK), when places are shown in the app's language." },
                new TextEntry("Liberia") { Note = "Country (LR), when places are shown in the app's language." },
                new TextEntry("Lesotho") { Note = "Country (LS), when places are shown in the app's language." },
                new TextEntry("Lithuania") { Note = "Country (LT), when places are shown in the app's language." },
                new TextEntry("Luxembourg") { Note = "Country (LU), when places are shown in the app's language." },
                new TextEntry("Latvia") { Note = "Country (LV), when places are shown in the app's language." },
                new TextEntry("Libya") { Note = "Country (LY), when places are shown in the app's language." },
                new TextEntry("Morocco") { Note = "Country (MA), when places are shown in the app's language." },
                new TextEntry("Monaco") { Note = "Country (MC), when places are shown in the app's language." },
                new TextEntry("Moldova") { Note = "Country (MD), when places are shown in the app's language." },
                new TextEntry("Montenegro") { Note = "Country (ME), when places are shown in the app's language." },
                new TextEntry("St. Martin") { Note = "Country (MF), when places are shown in the app's language." },
                new TextEntry("Madagascar") { Note = "Country (MG), when places are shown in the app's language." },
                new TextEntry("Marshall Islands") { Note = "Country (MH), when places are shown in the app's language." },
                new TextEntry("North Macedonia") { Note = "Country (MK), when places are shown in the app's language." },
                new TextEntry("Mali") { Note = "Country (ML), when places are shown in the app's language." },
                new TextEntry("Myanmar") { Note = "Country (MM), when places are shown in the app's language." },
                new TextEntry("Mongolia") { Note = "Country (MN), when places are shown in the app's language." },
                new TextEntry("Macao SAR") { Note = "Country (MO), when places are shown in the app's language." },
                new TextEntry("Northern Mariana Islands") { Note = "Country (MP), when places are shown in the app's language." },
                new TextEntry("Martinique") { Note = "Country (MQ), when places are shown in the app's language." },
                new TextEntry("Mauritania") { Note = "Country (MR), when places are shown in the app's language." },
                new TextEntry("Montserrat") { Note = "Country (MS), when places are shown in the app's language." },
                new TextEntry("Malta") { Note = "Country (MT), when places are shown in the app's language." },
                new TextEntry("Mauritius") { Note = "Country (MU), when places are shown in the app's language." },
                new TextEntry("Maldives") { Note = "Country (MV), when places are shown in the app's language." },
                new TextEntry("Malawi") { Note = "Country (MW), when places are shown in the app's language." },
                new TextEntry("Mexico") { Note = "Country (MX), when places are shown in the app's language." },
                new TextEntry("Malaysia") { Note = "Country (MY), when places are shown in the app's language." },
                new TextEntry("Mozambique") { Note = "Country (MZ), when places are shown in the app's language." },
                new TextEntry("Namibia") { Note = "Country (NA), when places are shown in the app's language." },
                new TextEntry("New Caledonia") { Note = "Country (NC), when places are shown in the app's language." },
                new TextEntry("Niger") { Note = "Country (NE), when places are shown in the app's language." },
                new TextEntry("Norfolk Island") { Note = "Country (NF), when places are shown in the app's language." },
                new TextEntry("Nigeria") { Note = "Country (NG), when places are shown in the app's language." },
                new TextEntry("Nicaragua") { Note = "Country (NI), when places are shown in the app's language." },
                new TextEntry("Netherlands") { Note = "Country (NL), when places are shown in the app's language." },
                new TextEntry("Norway") { Note = "Country (NO), when places are shown in the app's language." },
                new TextEntry("Nepal") { Note = "Country (NP), when places are shown in the app's language." },
                new TextEntry("Nauru") { Note = "Country (NR), when places are shown in the app's language." },
                new TextEntry("Niue") { Note = "Country (NU), when places are shown in the app's language." },
                new TextEntry("New Zealand") { Note = "Country (NZ), when places are shown in the app's language." },
                new TextEntry("Oman") { Note = "Country (OM), when places are shown in the app's language." },
                new TextEntry("Panama") { Note = "Country (PA), when places are shown in the app's language." },
                new TextEntry("Peru") { Note = "Country (PE), when places are shown in the app's language." },
                new TextEntry("French Polynesia") { Note = "Country (PF), when places are shown in the app's language." },
                new TextEntry("Papua New Guinea") { Note = "Country (PG), when places are shown in the app's language." },
                new TextEntry("Philippines") { Note = "Country (PH), when places are shown in the app's language." },
                new TextEntry("Pakistan") { Note = "Country (PK), when places are shown in the app's language." },
                new TextEntry("Poland") { Note = "Country (PL), when places are shown in the app's language." },
                new TextEntry("St. Pierre & Miquelon") { Note = "Country (PM), when places are shown in the app's language." },
                new TextEntry("Pitcairn Islands") { Note = "Country (PN), when places are shown in the app's language." },
                new TextEntry("Puerto Rico") { Note = "Country (PR), when places are shown in the app's language." },
                new TextEntry("Palestinian Authority") { Note = "Country (PS), when places are shown in the app's language." },
                new TextEntry("Portugal") { Note = "Country (PT), when places are shown in the app's language." },
                new TextEntry("Palau") { Note = "Country (PW), when places are shown in the app's language." },
                new TextEntry("Paraguay") { Note = "Country (PY), when places are shown in the app's language." },
                new TextEntry("Qatar") { Note = "Country (QA), when places are shown in the app's language." },
                new TextEntry("Réunion") { Note = "Country (RE), when places are shown in the app's language." },
                new TextEntry("Romania") { Note = "Country (RO), when places are shown in the app's language." },
                new TextEntry("Serbia") { Note = "Country (RS), when places are shown in the app's language." },
                new TextEntry("Russia") { Note = "Country (RU), when places are shown in the app's language." },
                new TextEntry("Rwanda") { Note = "Country (RW), when places are shown in the app's language." },
                new TextEntry("Saudi Arabia") { Note = "Country (SA), when places are shown in the app's language." },
                new TextEntry("Solomon Islands") { Note = "Country (SB), when places are shown in the app's language." },
                new TextEntry("Seychelles") { Note = "Country (SC), when places are shown in the app's language." },
                new TextEntry("Sudan") { Note = "Country (SD), when places are shown in the app's language." },
                new TextEntry("Sweden") { Note = "Country (SE), when places are shown in the app's language." },
                new TextEntry("Singapore") { Note = "Country (SG), when places are shown in the app's language." },
                new TextEntry("St Helena, Ascension, Tristan da Cunha") { Note = "Country (SH), when places are shown in the app's language." },
                new TextEntry("Slovenia") { Note = "Country (SI), when places are shown in the app's language." },
                new TextEntry("Svalbard & Jan Mayen") { Note = "Country (SJ), when places are shown in the app's language." },
                new TextEntry("Slovakia") { Note = "Country (SK), when places are shown in the app's language." },
                new TextEntry("Sierra Leone") { Note = "Country (SL), when places are shown in the app's language." },
                new TextEntry("San Marino") { Note = "Country (SM), when places are shown in the app's language." },
                new TextEntry("Senegal") { Note = "Country (SN), when places are shown in the app's language." },
                new TextEntry("Somalia") { Note = "Country (SO), when places are shown in the app's language." },
                new TextEntry("Suriname") { Note = "Country (SR), when places are shown in the app's language." },
                new TextEntry("South Sudan") { Note = "Country (SS), when places are shown in the app's language." },
                new TextEntry("São Tomé & Príncipe") { Note = "Country (ST), when places are shown in the app's language." },
                new TextEntry("El Salvador") { Note = "Country (SV), when places are shown in the app's language." },
                new TextEntry("Sint Maarten") { Note = "Country (SX), when places are shown in the app's language." },
                new TextEntry("Syria") { Note = "Country (SY), when places are shown in the app's language." },
                new TextEntry("Eswatini") { Note = "Country (SZ), when places are shown in the app's language." },
                new TextEntry("Turks & Caicos Islands") { Note = "Country (TC), when places are shown in the app's language." },
                new TextEntry("Chad") { Note = "Country (TD), when places are shown in the app's language." },
                new TextEntry("Togo") { Note = "Country (TG), when places are shown in the app's language." },
                new TextEntry("Thailand") { Note = "Country (TH), when places are shown in the app's language." },
                new TextEntry("Tajikistan") { Note = "Country (TJ), when places are shown in the app's language." },
                new TextEntry("Tokelau") { Note = "Country (TK), when places are shown in the app's language." },
                new TextEntry("Timor-Leste") { Note = "Country (TL), when places are shown in the app's language." },
                new TextEntry("Turkmenistan") { Note = "Country (TM), when places are shown in the app's language." },
                new TextEntry("Tunisia") { Note = "Country (TN), when places are shown in the app's language." },
                new TextEntry("Tonga") { Note = "Country (TO), when places are shown in the app's language." },
                new TextEntry("Türkiye") { Note = "Country (TR), when places are shown in the app's language." },
                new TextEntry("Trinidad & Tobago") { Note = "Country (TT), when places are shown in the app's language." },
                new TextEntry("Tuvalu") { Note = "Country (TV), when places are shown in the app's language." },
                new TextEntry("Taiwan") { Note = "Country (TW), when places are shown in the app's language." },
                new TextEntry("Tanzania") { Note = "Country (TZ), when places are shown in the app's language." },
                new TextEntry("Ukraine") { Note = "Country (UA), when places are shown in the app's language." },
                new TextEntry("Uganda") { Note = "Country (UG), when places are shown in the app's language." },
                new TextEntry("U.S. Outlying Islands") { Note = "Country (UM), when places are shown in the app's language." },
                new TextEntry("United States") { Note = "Country (US), when places are shown in the app's language." },
                new TextEntry("Uruguay") { Note = "Country (UY), when places are shown in the app's language." },
                new TextEntry("Uzbekistan") { Note = "Country (UZ), when places are shown in the app's language." },
                new TextEntry("Vatican City") { Note = "Country (VA), when places are shown in the app's language." },
                new TextEntry("St. Vincent & Grenadines") { Note = "Country (VC), when places are shown in the app's language." },
                new TextEntry("Venezuela") { Note = "Country (VE), when places are shown in the app's language." },
                new TextEntry("British Virgin Islands") { Note = "Country (VG), when places are shown in the app's language." },
                new TextEntry("U.S. Virgin Islands") { Note = "Country (VI), when places are shown in the app's language." },
                new TextEntry("Vietnam") { Note = "Country (VN), when places are shown in the app's language." },
                new TextEntry("Vanuatu") { Note = "Country (VU), when places are shown in the app's language." },
                new TextEntry("Wallis & Futuna") { Note = "Country (WF), when places are shown in the app's language." },
                new TextEntry("Samoa") { Note = "Country (WS), when places are shown in the app's language." },
                new TextEntry("Kosovo") { Note = "Country (XK), when places are shown in the app's language." },
                new TextEntry("Yemen") { Note = "Country (YE), when places are shown in the app's language." },
                new TextEntry("Mayotte") { Note = "Country (YT), when places are shown in the app's language." },
                new TextEntry("South Africa") { Note = "Country (ZA), when places are shown in the app's language." },
                new TextEntry("Zambia") { Note = "Country (ZM), when places are shown in the app's language." },
                new TextEntry("Zimbabwe") { Note = "Country (ZW), when places are shown in the app's language." },
                new TextEntry("England") { Note = "Country (GB-ENG), when places are shown in the app's language." },
                new TextEntry("Scotland") { Note = "Country (GB-SCT), when places are shown in the app's language." },
                new TextEntry("Wales") { Note = "Country (GB-WLS), when places are shown in the app's language." },
                new TextEntry("Northern Ireland") { Note = "Country (GB-NIR), when places are shown in the app's language." },
            };

            // Passes the area name "Countries" together with the two arrays. A static readonly
            // field can be assigned only in its initializer or in the static constructor, which is
            // why all of the setup lives here. After this line, every getter reads through this
            // one TextArea instance.
            _area = new TextArea("Countries", keys, texts);
        }
    }
}
