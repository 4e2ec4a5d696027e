namespace Solnolio.Core.Localization.Texts;

// Généré par Phrase d'après HistoricalEvents.xml. Ne pas modifier : lancer \dop text.
public static class HistoricalEvents
{
    public static string BlackDeath => _area.Text(0);
    public static string BlackDeathAbout => _area.Text(1);
    public static string ThirtyYearsWar => _area.Text(2);
    public static string ThirtyYearsWarAbout => _area.Text(3);
    public static string FrenchRevolution => _area.Text(4);
    public static string FrenchRevolutionAbout => _area.Text(5);
    public static string NapoleonicWars => _area.Text(6);
    public static string NapoleonicWarsAbout => _area.Text(7);
    public static string YearWithoutSummer => _area.Text(8);
    public static string YearWithoutSummerAbout => _area.Text(9);
    public static string Revolutions1848 => _area.Text(10);
    public static string Revolutions1848About => _area.Text(11);
    public static string RussianRevolution => _area.Text(12);
    public static string RussianRevolutionAbout => _area.Text(13);
    public static string Ww1 => _area.Text(14);
    public static string Ww1About => _area.Text(15);
    public static string SpanishFlu => _area.Text(16);
    public static string SpanishFluAbout => _area.Text(17);
    public static string GreatDepression => _area.Text(18);
    public static string GreatDepressionAbout => _area.Text(19);
    public static string Ww2 => _area.Text(20);
    public static string Ww2About => _area.Text(21);
    public static string MoonLanding => _area.Text(22);
    public static string MoonLandingAbout => _area.Text(23);
    public static string BerlinWall => _area.Text(24);
    public static string BerlinWallAbout => _area.Text(25);
    public static string September11 => _area.Text(26);
    public static string September11About => _area.Text(27);
    public static string Covid19 => _area.Text(28);
    public static string Covid19About => _area.Text(29);
    public static string KalmarUnion => _area.Text(30);
    public static string KalmarUnionAbout => _area.Text(31);
    public static string GreatNorthernWar => _area.Text(32);
    public static string GreatNorthernWarAbout => _area.Text(33);
    public static string TreatyOfKiel => _area.Text(34);
    public static string TreatyOfKielAbout => _area.Text(35);
    public static string UnionWithSweden => _area.Text(36);
    public static string UnionWithSwedenAbout => _area.Text(37);
    public static string UnionDissolved => _area.Text(38);
    public static string UnionDissolvedAbout => _area.Text(39);
    public static string ReformationNo => _area.Text(40);
    public static string ReformationNoAbout => _area.Text(41);
    public static string ConfirmationCompulsory => _area.Text(42);
    public static string ConfirmationCompulsoryAbout => _area.Text(43);
    public static string GunboatWar => _area.Text(44);
    public static string GunboatWarAbout => _area.Text(45);
    public static string ConstitutionNo => _area.Text(46);
    public static string ConstitutionNoAbout => _area.Text(47);
    public static string Restauration => _area.Text(48);
    public static string RestaurationAbout => _area.Text(49);
    public static string SuffrageNo => _area.Text(50);
    public static string SuffrageNoAbout => _area.Text(51);
    public static string OccupationNo => _area.Text(52);
    public static string OccupationNoAbout => _area.Text(53);
    public static string OilNo => _area.Text(54);
    public static string OilNoAbout => _area.Text(55);
    public static string July22 => _area.Text(56);
    public static string July22About => _area.Text(57);
    public static string GustavVasa => _area.Text(58);
    public static string GustavVasaAbout => _area.Text(59);
    public static string ReformationSe => _area.Text(60);
    public static string ReformationSeAbout => _area.Text(61);
    public static string FinlandLost => _area.Text(62);
    public static string FinlandLostAbout => _area.Text(63);
    public static string FamineSe => _area.Text(64);
    public static string FamineSeAbout => _area.Text(65);
    public static string SuffrageSe => _area.Text(66);
    public static string SuffrageSeAbout => _area.Text(67);
    public static string DagenH => _area.Text(68);
    public static string DagenHAbout => _area.Text(69);
    public static string Palme => _area.Text(70);
    public static string PalmeAbout => _area.Text(71);
    public static string ReformationDk => _area.Text(72);
    public static string ReformationDkAbout => _area.Text(73);
    public static string Stavnsbaand => _area.Text(74);
    public static string StavnsbaandAbout => _area.Text(75);
    public static string FirstSchleswigWar => _area.Text(76);
    public static string FirstSchleswigWarAbout => _area.Text(77);
    public static string ConstitutionDk => _area.Text(78);
    public static string ConstitutionDkAbout => _area.Text(79);
    public static string SecondSchleswigWar => _area.Text(80);
    public static string SecondSchleswigWarAbout => _area.Text(81);
    public static string SuffrageDk => _area.Text(82);
    public static string SuffrageDkAbout => _area.Text(83);
    public static string ReunificationDk => _area.Text(84);
    public static string ReunificationDkAbout => _area.Text(85);
    public static string OccupationDk => _area.Text(86);
    public static string OccupationDkAbout => _area.Text(87);
    public static string EcDk => _area.Text(88);
    public static string EcDkAbout => _area.Text(89);
    public static string RevolutionaryWar => _area.Text(90);
    public static string RevolutionaryWarAbout => _area.Text(91);
    public static string IndependenceUs => _area.Text(92);
    public static string IndependenceUsAbout => _area.Text(93);
    public static string WarOf1812 => _area.Text(94);
    public static string WarOf1812About => _area.Text(95);
    public static string CivilWarUs => _area.Text(96);
    public static string CivilWarUsAbout => _area.Text(97);
    public static string HomesteadAct => _area.Text(98);
    public static string HomesteadActAbout => _area.Text(99);
    public static string SlaveryAbolishedUs => _area.Text(100);
    public static string SlaveryAbolishedUsAbout => _area.Text(101);
    public static string EllisIsland => _area.Text(102);
    public static string EllisIslandAbout => _area.Text(103);
    public static string UsEntersWw1 => _area.Text(104);
    public static string UsEntersWw1About => _area.Text(105);
    public static string SuffrageUs => _area.Text(106);
    public static string SuffrageUsAbout => _area.Text(107);
    public static string ImmigrationAct1924 => _area.Text(108);
    public static string ImmigrationAct1924About => _area.Text(109);
    public static string PearlHarbor => _area.Text(110);
    public static string PearlHarborAbout => _area.Text(111);
    public static string Kennedy => _area.Text(112);
    public static string KennedyAbout => _area.Text(113);
    public static string ConfederationCa => _area.Text(114);
    public static string ConfederationCaAbout => _area.Text(115);
    public static string DominionLandsAct => _area.Text(116);
    public static string DominionLandsActAbout => _area.Text(117);
    public static string LastSpike => _area.Text(118);
    public static string LastSpikeAbout => _area.Text(119);
    public static string Klondike => _area.Text(120);
    public static string KlondikeAbout => _area.Text(121);
    public static string HalifaxExplosion => _area.Text(122);
    public static string HalifaxExplosionAbout => _area.Text(123);
    public static string SuffrageCa => _area.Text(124);
    public static string SuffrageCaAbout => _area.Text(125);
    public static string CanadaEntersWw2 => _area.Text(126);
    public static string CanadaEntersWw2About => _area.Text(127);
    public static string ConstitutionCa => _area.Text(128);
    public static string ConstitutionCaAbout => _area.Text(129);

    internal static readonly TextArea _area = new("HistoricalEvents",
        new string[] { "BlackDeath", "BlackDeathAbout", "ThirtyYearsWar", "ThirtyYearsWarAbout", "FrenchRevolution", "FrenchRevolutionAbout", "NapoleonicWars", "NapoleonicWarsAbout", "YearWithoutSummer", "YearWithoutSummerAbout", "Revolutions1848", "Revolutions1848About", "RussianRevolution", "RussianRevolutionAbout", "Ww1", "Ww1About", "SpanishFlu", "SpanishFluAbout", "GreatDepression", "GreatDepressionAbout", "Ww2", "Ww2About", "MoonLanding", "MoonLandingAbout", "BerlinWall", "BerlinWallAbout", "September11", "September11About", "Covid19", "Covid19About", "KalmarUnion", "KalmarUnionAbout", "GreatNorthernWar", "GreatNorthernWarAbout", "TreatyOfKiel", "TreatyOfKielAbout", "UnionWithSweden", "UnionWithSwedenAbout", "UnionDissolved", "UnionDissolvedAbout", "ReformationNo", "ReformationNoAbout", "ConfirmationCompulsory", "ConfirmationCompulsoryAbout", "GunboatWar", "GunboatWarAbout", "ConstitutionNo", "ConstitutionNoAbout", "Restauration", "RestaurationAbout", "SuffrageNo", "SuffrageNoAbout", "OccupationNo", "OccupationNoAbout", "OilNo", "OilNoAbout", "July22", "July22About", "GustavVasa", "GustavVasaAbout", "ReformationSe", "ReformationSeAbout", "FinlandLost", "FinlandLostAbout", "FamineSe", "FamineSeAbout", "SuffrageSe", "SuffrageSeAbout", "DagenH", "DagenHAbout", "Palme", "PalmeAbout", "ReformationDk", "ReformationDkAbout", "Stavnsbaand", "StavnsbaandAbout", "FirstSchleswigWar", "FirstSchleswigWarAbout", "ConstitutionDk", "ConstitutionDkAbout", "SecondSchleswigWar", "SecondSchleswigWarAbout", "SuffrageDk", "SuffrageDkAbout", "ReunificationDk", "ReunificationDkAbout", "OccupationDk", "OccupationDkAbout", "EcDk", "EcDkAbout", "RevolutionaryWar", "RevolutionaryWarAbout", "IndependenceUs", "IndependenceUsAbout", "WarOf1812", "WarOf1812About", "CivilWarUs", "CivilWarUsAbout", "HomesteadAct", "HomesteadActAbout", "SlaveryAbolishedUs", "SlaveryAbolishedUsAbout", "EllisIsland", "EllisIslandAbout", "UsEntersWw1", "UsEntersWw1About", "SuffrageUs", "SuffrageUsAbout", "ImmigrationAct1924", "ImmigrationAct1924About", "PearlHarbor", "PearlHarborAbout", "Kennedy", "KennedyAbout", "ConfederationCa", "ConfederationCaAbout", "DominionLandsAct", "DominionLandsActAbout", "LastSpike", "LastSpikeAbout", "Klondike", "KlondikeAbout", "HalifaxExplosion", "HalifaxExplosionAbout", "SuffrageCa", "SuffrageCaAbout", "CanadaEntersWw2", "CanadaEntersWw2About", "ConstitutionCa", "ConstitutionCaAbout" },
        new TextEntry("The Black Death"),
        new TextEntry("Plague swept across Europe and killed perhaps a third or more of its people. It reached Norway in 1349."),
        new TextEntry("The Thirty Years' War"),
        new TextEntry("A war over faith and power that laid waste much of central Europe. Denmark and Sweden both took part."),
        new TextEntry("The French Revolution"),
        new TextEntry("France overthrew its monarchy. Its ideas of liberty and equality spread through Europe."),
        new TextEntry("The Napoleonic Wars"),
        new TextEntry("Napoleon's France fought most of Europe. The wars redrew borders and brought blockades and hunger."),
        new TextEntry("The year without a summer"),
        new TextEntry("After the eruption of Mount Tambora in 1815, a cold and wet summer ruined harvests across Europe and North America."),
        new TextEntry("The revolutions of 1848"),
        new TextEntry("Uprisings across Europe demanded constitutions and rights. Workers' movements grew out of them."),
        new TextEntry("The Russian Revolution"),
        new TextEntry("The tsar was overthrown, and the Bolsheviks took power. The Soviet Union grew out of it."),
        new TextEntry("The First World War"),
        new TextEntry("A war between Europe's great powers that spread across the world. Some 15 to 20 million people died."),
        new TextEntry("The Spanish flu"),
        new TextEntry("An influenza pandemic that killed tens of millions worldwide, many of them young adults."),
        new TextEntry("The Great Depression"),
        new TextEntry("After the Wall Street Crash in October 1929, a worldwide slump brought unemployment and hardship."),
        new TextEntry("The Second World War"),
        new TextEntry("The deadliest war in history. Some 70 to 85 million people died, among them six million Jews in the Holocaust."),
        new TextEntry("The first people on the Moon"),
        new TextEntry("Apollo 11: Neil Armstrong and Buzz Aldrin walked on the Moon, watched on television around the world."),
        new TextEntry("The fall of the Berlin Wall"),
        new TextEntry("The Berlin Wall opened. Within two years the Cold War division of Europe had ended."),
        new TextEntry("The September 11 attacks"),
        new TextEntry("Terrorists flew hijacked planes into the World Trade Center and the Pentagon. Nearly 3,000 people died."),
        new TextEntry("The COVID-19 pandemic"),
        new TextEntry("The World Health Organization declared COVID-19 a pandemic. Lockdowns and vaccination followed across the world."),
        new TextEntry("The Kalmar Union"),
        new TextEntry("Denmark, Norway and Sweden were joined under one monarch, until Sweden broke away in 1523."),
        new TextEntry("The Great Northern War"),
        new TextEntry("Sweden fought Russia, Denmark–Norway and their allies, and lost its place as a great power."),
        new TextEntry("The Treaty of Kiel"),
        new TextEntry("Denmark gave up Norway to the king of Sweden, ending more than four hundred years of union between Denmark and Norway."),
        new TextEntry("Norway enters the union with Sweden"),
        new TextEntry("Norway and Sweden were joined under one king. Norway kept its own constitution and parliament."),
        new TextEntry("The union with Sweden is dissolved"),
        new TextEntry("The Storting declared the union with Sweden dissolved. Norway became a fully independent kingdom, with Haakon VII as king."),
        new TextEntry("The Reformation in Norway"),
        new TextEntry("The Lutheran faith replaced the Catholic church. The archbishop fled, and from then on Norway was ruled from Copenhagen."),
        new TextEntry("Confirmation made compulsory"),
        new TextEntry("Every young person had to be confirmed, and so had to be taught to read."),
        new TextEntry("War with Britain and the blockade"),
        new TextEntry("Denmark–Norway fought Britain after the bombardment of Copenhagen. The blockade stopped grain from reaching Norway, bringing years of hunger."),
        new TextEntry("The Norwegian constitution"),
        new TextEntry("The constitution was signed at Eidsvoll, and Norway declared itself an independent kingdom."),
        new TextEntry("The emigration to America begins"),
        new TextEntry("The sloop Restauration sailed from Stavanger with 52 people on board. Some 800,000 Norwegians followed over the next century."),
        new TextEntry("Women get the vote in Norway"),
        new TextEntry("Women got the right to vote in elections to the Storting on the same terms as men."),
        new TextEntry("The German occupation of Norway"),
        new TextEntry("Germany invaded and occupied Norway. The king and the government carried on the fight from London."),
        new TextEntry("Oil found in the North Sea"),
        new TextEntry("Oil was found in the Ekofisk field, and in time it changed Norway's economy."),
        new TextEntry("The 22 July attacks"),
        new TextEntry("A terrorist killed 77 people with a bomb in Oslo's government quarter and on the island of Utøya."),
        new TextEntry("Gustav Vasa becomes king"),
        new TextEntry("Gustav Vasa was chosen king, and Sweden left the Kalmar Union."),
        new TextEntry("The Reformation in Sweden"),
        new TextEntry("At the Diet of Västerås, Gustav Vasa broke with the Catholic church, and Sweden became Lutheran."),
        new TextEntry("Sweden loses Finland"),
        new TextEntry("By the Treaty of Fredrikshamn, Sweden gave up Finland to Russia."),
        new TextEntry("The famine years in Sweden"),
        new TextEntry("Failed harvests brought famine, worst in the north. Emigration to America rose sharply."),
        new TextEntry("Women vote in Sweden"),
        new TextEntry("Women voted for the first time in an election to the Riksdag."),
        new TextEntry("Sweden changes to right-hand traffic"),
        new TextEntry("On Dagen H the whole country switched from driving on the left to driving on the right."),
        new TextEntry("Olof Palme is murdered"),
        new TextEntry("Prime Minister Olof Palme was shot dead in central Stockholm."),
        new TextEntry("The Reformation in Denmark"),
        new TextEntry("The Lutheran faith was introduced, and the church's lands passed to the crown."),
        new TextEntry("The stavnsbånd is abolished"),
        new TextEntry("Peasant men were no longer bound to the estate where they were born, and could move where they wished."),
        new TextEntry("The First Schleswig War"),
        new TextEntry("Denmark fought the Schleswig-Holstein uprising and its German allies over the duchies."),
        new TextEntry("The Danish constitution"),
        new TextEntry("Denmark got its first free constitution, Grundloven, ending absolute monarchy."),
        new TextEntry("The Second Schleswig War"),
        new TextEntry("Denmark lost Schleswig, Holstein and Lauenburg to Prussia and Austria."),
        new TextEntry("Women get the vote in Denmark"),
        new TextEntry("A new constitution gave women the right to vote in elections to the Rigsdag."),
        new TextEntry("Northern Schleswig returns to Denmark"),
        new TextEntry("After a referendum, Northern Schleswig became Danish again."),
        new TextEntry("The German occupation of Denmark"),
        new TextEntry("Germany occupied Denmark until the liberation in May 1945."),
        new TextEntry("Denmark joins the European Communities"),
        new TextEntry("Denmark became a member of the European Communities, later the European Union."),
        new TextEntry("The American Revolutionary War"),
        new TextEntry("The thirteen colonies fought Britain for their independence."),
        new TextEntry("The Declaration of Independence"),
        new TextEntry("The thirteen colonies declared themselves independent of Britain."),
        new TextEntry("The War of 1812"),
        new TextEntry("The United States fought Britain over trade, sailors and the western frontier."),
        new TextEntry("The American Civil War"),
        new TextEntry("War between the Union and the Confederate states over slavery and secession, the deadliest in American history."),
        new TextEntry("The Homestead Act"),
        new TextEntry("Settlers could claim 160 acres of public land by living on it and farming it for five years. It drew many immigrants west."),
        new TextEntry("Slavery is abolished"),
        new TextEntry("The Thirteenth Amendment abolished slavery throughout the United States."),
        new TextEntry("Ellis Island opens"),
        new TextEntry("The immigration station in New York harbor opened. Millions of immigrants passed through it."),
        new TextEntry("The United States enters the First World War"),
        new TextEntry("The United States declared war on Germany."),
        new TextEntry("Women get the vote in the United States"),
        new TextEntry("The Nineteenth Amendment gave women the right to vote."),
        new TextEntry("The Immigration Act of 1924"),
        new TextEntry("Quotas by country of origin sharply limited immigration to the United States."),
        new TextEntry("Pearl Harbor"),
        new TextEntry("Japan attacked Pearl Harbor, and the United States entered the Second World War."),
        new TextEntry("President Kennedy is assassinated"),
        new TextEntry("President John F. Kennedy was shot dead in Dallas."),
        new TextEntry("Canadian Confederation"),
        new TextEntry("The colonies were joined as the Dominion of Canada."),
        new TextEntry("The Dominion Lands Act"),
        new TextEntry("Settlers could claim 160 acres of prairie land to farm. It drew many immigrants west."),
        new TextEntry("The Canadian Pacific Railway is completed"),
        new TextEntry("The last spike was driven, joining Canada from east to west by rail."),
        new TextEntry("The Klondike Gold Rush"),
        new TextEntry("Some hundred thousand people set out for the Yukon in search of gold."),
        new TextEntry("The Halifax Explosion"),
        new TextEntry("A munitions ship exploded in Halifax harbour, killing some 2,000 people."),
        new TextEntry("Women get the vote in Canada"),
        new TextEntry("Most women got the right to vote in federal elections."),
        new TextEntry("Canada enters the Second World War"),
        new TextEntry("Canada declared war on Germany."),
        new TextEntry("The Constitution Act"),
        new TextEntry("Canada's constitution came home from Britain, with a Charter of Rights and Freedoms."));
}
