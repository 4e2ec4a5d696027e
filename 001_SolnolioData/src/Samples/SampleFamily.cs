/*
 * Holds a genealogy file as GEDCOM 7.0 text in a single constant and turns it into a parsed
 * document on demand. Document() normalizes the text's line breaks, encodes it as UTF-8 and hands
 * the bytes to GedcomReader.Read, so the constant is the only source of the sample's content. No
 * state is kept between calls; each call goes through the same steps on the same text.
 */
using Solnolio.Core.Gedcom;

namespace Solnolio.Data.Samples;

/// <summary>
/// A small made-up family in which many people have something interesting in their record: alternate names, an
/// occupation with dates, sources with page citations, uncertain and free-text dates, challenged, fostered and adopted
/// family ties, and so on.
/// </summary>
public static class SampleFamily
{
    /// <summary>
    /// Parses the embedded text again on every call rather than keeping a result, so each call
    /// returns whatever GedcomReader.Read builds from the same input.
    /// </summary>
    public static GedcomDocument Document()
    {
        // The raw string's line breaks come from the source file's own line endings. A checkout
        // that stores this file with CRLF would otherwise feed carriage returns into every line,
        // and the Replace with an ordinal, culture-free match folds them to plain LF. UTF-8 is the
        // encoding GEDCOM 7 uses, and the text needs it for letters such as æ and ø in names and
        // places.
        return GedcomReader.Read(System.Text.Encoding.UTF8.GetBytes(Group5Src.Replace("\r\n", "\n", StringComparison.Ordinal)));
    }

    /// <summary>
    /// In this raw string literal the closing delimiter's indentation is stripped from every line,
    /// so each level-0 record starts at column zero, as the level numbers require. The records run
    /// in a fixed order: header, repositories, sources, individuals, families, then
    /// underscore-prefixed extension records and the trailer. People and families point at each
    /// other through @…@ cross-references, with family ties written from both ends (FAMC/FAMS on
    /// the person, HUSB/WIFE/CHIL on the family). The literal has no $ prefix, so the {…}
    /// placeholders in the _TMPL values stay as literal text rather than becoming interpolation
    /// holes. Some entries stretch the format on purpose: a DATE carrying only a PHRASE, a dotted
    /// date, a free-text date, a name repeated with different capitalization, and near-identical
    /// people under variant surname spellings.
    /// </summary>
    private const string Group5Src = """
        0 HEAD
        1 GEDC
        2 VERS 7.0
        1 SOUR SOLNOLIO
        2 NAME Ættir sample family
        0 @R1@ REPO
        1 NAME Testvik regional archive (made up)
        1 ADDR Archive Street 1, Testvik
        0 @R2@ REPO
        1 NAME Online census archive (made up)
        1 WWW https://example.org/census
        0 @S1@ SOUR
        1 TITL Parish register for Testvik 1860-1900 (made up)
        1 ABBR PR Testvik 1860-1900
        1 DATA
        2 EVEN BIRT, BAPM, CONF, MARR, BURI
        3 DATE FROM 1860 TO 1900
        3 PLAC Testvik, Vestland, Norway
        2 AGNC Testvik parish (made up)
        1 REPO @R1@
        2 CALN PR-0001
        3 MEDI BOOK
        0 @S2@ SOUR
        1 TITL Census 1900 for Testvik (made up)
        1 DATA
        2 EVEN CENS
        3 DATE 3 DEC 1900
        3 PLAC Testvik, Vestland, Norway
        1 REPO @R2@
        2 CALN Testvik household list
        3 MEDI ELECTRONIC
        0 @S3@ SOUR
        1 TITL Letters from the Haugen family (made up)
        1 AUTH Anders Haugen
        1 NOTE Kept by the family. Not yet cited.
        0 @I1@ INDI
        1 NAME Ole /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 12 MAR 1842
        2 PLAC Testvik, Vestland, Norway
        3 MAP
        4 LATI N60.9124
        4 LONG E5.1873
        1 DEAT
        2 DATE 3 FEB 1910
        2 PLAC Testvik, Vestland, Norway
        1 NOTE Everyone in this sample family is made up, and so are the places.
        1 FAMS @F1@
        0 @I2@ INDI
        1 NAME Marit /Berg/
        1 SEX F
        1 BIRT
        2 DATE 1846
        2 PLAC Fjellstad, Vestland, Norway
        3 MAP
        4 LATI N61.0512
        4 LONG E5.4630
        1 DEAT
        2 DATE 1921
        2 PLAC Testvik, Vestland, Norway
        1 FAMC @F20@
        1 FAMS @F1@
        0 @I3@ INDI
        1 NAME Johan /Lund/
        1 SEX M
        1 BIRT
        2 DATE 1840
        1 DEAT
        2 DATE ABT 1900
        1 FAMS @F2@
        0 @I4@ INDI
        1 NAME Ingeborg /Moen/
        1 SEX F
        1 BAPM
        2 DATE 6 MAY 1844
        2 PLAC Nordbø, Vestland, Norway
        3 MAP
        4 LATI N60.7480
        4 LONG E5.6025
        1 BURI
        2 DATE 1919
        2 PLAC Nordbø, Vestland, Norway
        1 FAMS @F2@
        0 @I5@ INDI
        1 NAME Anders /Haugen/
        1 NAME Andreas /Haugen/
        2 TYPE AKA
        1 SEX M
        1 BIRT
        2 DATE 2 JUN 1867
        2 PLAC Testvik, Vestland, Norway
        2 SOUR @S1@
        3 PAGE Page 12, no. 31
        1 BAPM
        2 DATE 30 JUN 1867
        2 PLAC Testvik church, Testvik, Vestland, Norway
        2 SOUR @S1@
        3 PAGE Page 12, no. 31
        1 CONF
        2 DATE 1882
        2 PLAC Testvik church, Testvik, Vestland, Norway
        1 OCCU Farmer
        2 DATE FROM 1895 TO 1935
        1 CENS
        2 DATE 1900
        2 PLAC Haugen, Testvik, Vestland, Norway
        2 _POSITION Husfader
        2 ASSO @I8@
        3 ROLE WIFE
        2 SOUR @S2@
        3 PAGE Testvik, household 12
        1 DEAT
        2 DATE 1940
        1 BURI
        2 PLAC Testvik churchyard, Testvik, Vestland, Norway
        1 NOTE Took over the Haugen farm from his father in 1895. Like everyone here, he is made up.
        1 FAMC @F1@
        1 FAMS @F3@
        0 @I6@ INDI
        1 NAME Kari /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1870
        2 PLAC Testvik, Vestland, Norway
        2 SOUR @S1@
        3 PAGE Page 30, no. 4
        1 DEAT
        2 DATE 1955
        1 FAMC @F1@
        1 FAMS @F4@
        0 @I7@ INDI
        1 NAME Nils /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1873
        1 DEAT
        2 DATE the winter after the flood
        1 FAMC @F1@
        0 @I8@ INDI
        1 NAME Berit /Lund/
        1 SEX F
        1 BIRT
        2 DATE 1865
        1 DEAT
        2 DATE 1945
        1 FAMC @F2@
        1 FAMS @F3@
        0 @I9@ INDI
        1 NAME Hans /Lund/
        1 SEX M
        1 BIRT
        2 DATE BET 1868 AND 1870
        1 DEAT
        2 DATE 1931
        1 FAMC @F2@
        2 STAT CHALLENGED
        0 @I10@ INDI
        1 NAME Erik /Bakke/
        1 SEX M
        1 BIRT
        2 DATE 1865
        1 DEAT
        2 DATE 1930
        1 FAMC @F13@
        1 FAMS @F4@
        0 @I11@ INDI
        1 NAME Torvald /Bakke/
        1 SEX M
        1 BIRT
        2 DATE ABT 1862
        1 DEAT
        2 DATE AFT 1920
        1 FAMC @F13@
        0 @I12@ INDI
        1 NAME Olav /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1891
        1 DEAT
        2 DATE 1960
        1 FAMC @F3@
        1 FAMS @F5@
        0 @I13@ INDI
        1 NAME Sigrid /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1894
        1 DEAT
        2 DATE 1980
        1 FAMC @F3@
        1 FAMS @F6@
        0 @I14@ INDI
        1 NAME Kristian /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1897
        1 DEAT
        2 DATE 15 JUL 1915
        1 FAMC @F3@
        1 FAMC @F4@
        2 STAT DISPROVEN
        0 @I15@ INDI
        1 NAME Ragnhild /Bakke/
        1 SEX F
        1 BIRT
        2 DATE 1895
        1 DEAT
        2 DATE 1975
        1 FAMC @F4@
        1 FAMS @F5@
        0 @I16@ INDI
        1 NAME Jon /Bakke/
        1 SEX M
        1 BIRT
        2 DATE 1898
        1 DEAT
        2 DATE 1970
        1 FAMC @F4@
        1 FAMS @F22@
        0 @I17@ INDI
        1 NAME Bernt /Solberg/
        1 SEX M
        1 BIRT
        2 DATE 1890
        1 DEAT
        2 DATE 1965
        1 FAMS @F6@
        0 @I18@ INDI
        1 NAME Aud /Solberg/
        1 SEX F
        1 BIRT
        2 DATE 1921
        1 DEAT
        2 DATE 2005
        1 FAMC @F6@
        0 @I19@ INDI
        1 NAME Knut /Vik/
        1 SEX M
        1 BIRT
        2 DATE 1930
        1 DEAT
        2 DATE 2001
        1 FAMC @F6@
        2 PEDI FOSTER
        0 @I20@ INDI
        1 NAME Arne /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1920
        1 DEAT
        2 DATE 1999
        1 FAMC @F5@
        1 FAMS @F7@
        1 FAMS @F8@
        1 FAMS @F9@
        0 @I21@ INDI
        1 NAME Liv /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1923
        1 DEAT
        2 DATE 2010
        1 FAMC @F5@
        1 FAMS @F21@
        0 @I22@ INDI
        1 NAME Solveig /Strand/
        1 SEX F
        1 BIRT
        2 DATE 1922
        1 DEAT
        2 DATE 1950
        1 FAMS @F7@
        0 @I23@ INDI
        1 NAME Gunn /Aas/
        1 SEX F
        1 BIRT
        2 DATE 1925
        1 DEAT
        2 DATE 2015
        1 FAMC @F19@
        1 FAMS @F10@
        1 FAMS @F8@
        0 @I24@ INDI
        1 NAME Randi /Nygaard/
        1 SEX F
        1 BIRT
        2 DATE 1930
        1 FAMS @F9@
        0 @I25@ INDI
        1 NAME Leif /Moe/
        1 SEX M
        1 BIRT
        2 DATE 1920
        1 DEAT
        2 DATE 1951
        1 FAMS @F10@
        0 @I26@ INDI
        1 NAME Tor /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1946
        1 FAMC @F7@
        1 FAMS @F24@
        0 @I27@ INDI
        1 NAME Eva /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1948
        1 FAMC @F7@
        1 FAMS @F26@
        1 FAMS @F27@
        0 @I28@ INDI
        1 NAME Per /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 4 SEP 1953
        2 PLAC Testvik, Vestland, Norway
        1 RESI
        2 DATE 1974
        2 PLAC Sjøby, Vestland, Norway
        3 MAP
        4 LATI N60.3913
        4 LONG E5.3221
        1 EMIG
        2 DATE MAY 1981
        2 PLAC Sjøby, Vestland, Norway
        1 IMMI
        2 DATE JUN 1981
        2 PLAC Prairie Falls, Minnesota, USA
        3 MAP
        4 LATI N44.9778
        4 LONG W93.2650
        1 FAMC @F8@
        1 FAMS @F11@
        1 FAMS @F12@
        0 @I29@ INDI
        1 NAME Lise /Nygaard/
        1 SEX F
        1 BIRT
        2 DATE 1960
        1 FAMC @F9@
        0 @I30@ INDI
        1 NAME Bjørn /Moe/
        1 SEX M
        1 BIRT
        2 DATE 1947
        1 FAMC @F10@
        0 @I31@ INDI
        1 NAME Hilde /Berg/
        1 SEX F
        1 BIRT
        2 DATE 1955
        1 FAMS @F11@
        0 @I32@ INDI
        1 NAME Tone /Lie/
        1 SEX F
        1 BIRT
        2 DATE 1960
        1 FAMS @F12@
        0 @I33@ INDI
        1 NAME Emma /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1980
        1 FAMC @F11@
        1 FAMS @F15@
        1 FAMS @F16@
        0 @I34@ INDI
        1 NAME Martin /Lie/
        1 SEX M
        1 BIRT
        2 DATE 1988
        1 FAMC @F12@
        0 @I35@ INDI
        1 NAME Jonas /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1983
        1 FAMC @F11@
        1 FAMS @F17@
        0 @I36@ INDI
        1 NAME Sara /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 1997
        1 FAMC @F12@
        0 @I37@ INDI
        1 NAME Mina /Haugen/
        1 SEX F
        1 BIRT
        2 DATE 2001
        1 FAMC @F18@
        2 PEDI BIRTH
        1 FAMC @F12@
        2 PEDI ADOPTED
        0 @I38@ INDI
        1 NAME Kari /Vik/
        1 SEX F
        1 BIRT
        2 DATE 1982
        1 FAMS @F18@
        0 @I39@ INDI
        1 NAME Sindre /Dale/
        1 SEX M
        1 BIRT
        2 DATE 1979
        1 FAMS @F15@
        0 @I40@ INDI
        1 NAME Nora /Dale/
        1 SEX F
        1 BIRT
        2 DATE 2004
        1 FAMC @F15@
        0 @I41@ INDI
        1 NAME Even /Bakken/
        1 SEX M
        1 BIRT
        2 DATE 1978
        1 FAMS @F16@
        0 @I42@ INDI
        1 NAME Ida /Bakken/
        1 SEX F
        1 BIRT
        2 DATE 2010
        1 FAMC @F16@
        0 @I43@ INDI
        1 NAME Ola /Bakken/
        1 SEX M
        1 BIRT
        2 DATE 2013
        1 FAMC @F16@
        0 @I44@ INDI
        1 NAME Silje /Moen/
        1 SEX F
        1 BIRT
        2 DATE 1985
        1 FAMS @F17@
        0 @I45@ INDI
        1 NAME Theo /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 2015
        1 FAMC @F17@
        0 @I46@ INDI
        1 NAME Ivar /Aas/
        1 SEX M
        1 BIRT
        2 DATE 1895
        1 DEAT
        2 DATE 1970
        1 FAMS @F19@
        0 @I47@ INDI
        1 NAME Elin /Lunde/
        1 SEX F
        1 BIRT
        2 DATE 1898
        1 DEAT
        2 DATE 1985
        1 FAMS @F19@
        0 @I48@ INDI
        1 NAME Rolf /Aas/
        1 SEX M
        1 BIRT
        2 DATE 1922
        1 DEAT
        2 DATE 1994
        1 FAMC @F19@
        1 FAMS @F23@
        0 @I49@ INDI
        1 NAME Siri /Aas/
        1 SEX F
        1 BIRT
        2 DATE 1928
        1 FAMC @F19@
        0 @I50@ INDI
        1 NAME Magnus /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1926
        1 DEAT
        2 DATE 2003
        1 FAMC @F5@
        0 @I51@ INDI
        1 NAME Synnøve /Berg/
        1 SEX F
        1 BIRT
        2 DATE 1848
        1 DEAT
        2 DATE 1930
        1 FAMC @F20@
        0 @I52@ INDI
        1 NAME Lars /Berg/
        1 SEX M
        1 BIRT
        2 DATE 1850
        1 DEAT
        2 DATE 1912
        1 FAMC @F20@
        0 @I53@ INDI
        1 NAME Odd /Kvam/
        1 SEX M
        1 BIRT
        2 DATE 1921
        1 DEAT
        2 DATE 1990
        1 FAMS @F21@
        0 @I54@ INDI
        1 NAME Anne /Kvam/
        1 SEX F
        1 BIRT
        2 DATE 1950
        1 FAMC @F21@
        1 FAMS @F25@
        0 @I55@ INDI
        1 NAME Geir /Kvam/
        1 SEX M
        1 BIRT
        2 DATE 1953
        1 FAMC @F21@
        0 @I56@ INDI
        1 NAME Marie /Sand/
        1 SEX F
        1 BIRT
        2 DATE 1900
        1 DEAT
        2 DATE 1970
        1 FAMS @F22@
        0 @I57@ INDI
        1 NAME Eirik /Bakke/
        1 SEX M
        1 BIRT
        2 DATE 1926
        1 DEAT
        2 DATE 2000
        1 FAMC @F22@
        0 @I58@ INDI
        1 NAME Ingrid /Bakke/
        1 SEX F
        1 BIRT
        2 DATE 1929
        1 FAMC @F22@
        0 @I59@ INDI
        1 NAME Berit /Nes/
        1 SEX F
        1 BIRT
        2 DATE 1925
        1 FAMS @F23@
        0 @I60@ INDI
        1 NAME Hege /Aas/
        1 SEX F
        1 BIRT
        2 DATE 1952
        1 FAMC @F23@
        0 @I61@ INDI
        1 NAME Anita /Ruud/
        1 SEX F
        1 BIRT
        2 DATE 1948
        1 FAMS @F24@
        0 @I62@ INDI
        1 NAME Kim /Haugen/
        1 SEX M
        1 BIRT
        2 DATE 1975
        1 FAMC @F24@
        0 @I63@ INDI
        1 NAME Trond /Moen/
        1 SEX M
        1 BIRT
        2 DATE 1947
        1 FAMS @F25@
        0 @I64@ INDI
        1 NAME Sara /Moen/
        1 SEX F
        1 BIRT
        2 DATE 1976
        1 FAMC @F25@
        0 @I65@ INDI
        1 NAME Johan Fredrik Christian /Løvenskiold-Wedel/
        1 SEX M
        1 BIRT
        2 DATE 1944
        1 FAMS @F26@
        0 @I66@ INDI
        1 NAME Marie /Løvenskiold-Wedel/
        1 SEX F
        1 BIRT
        2 DATE 1970
        1 FAMC @F26@
        0 @I67@ INDI
        1 NAME Ola /Bø/
        1 SEX M
        1 BIRT
        2 DATE 1940
        1 FAMS @F27@
        0 @I68@ INDI
        1 NAME Mikkel /Strand/
        1 SEX M
        1 BIRT
        2 DATE 1768
        2 PLAC Testvik, Vestland, Norway
        1 FAMS @F28@
        0 @I69@ INDI
        1 NAME Ragnhild /Strand/
        1 SEX F
        1 BIRT
        2 DATE 1771
        1 FAMS @F28@
        0 @I70@ INDI
        1 NAME Sivert /Strand/
        1 SEX M
        1 BIRT
        2 DATE 1795
        2 PLAC Testvik, Vestland, Norway
        1 FAMC @F28@
        0 @I71@ INDI
        1 NAME Elen /Lid/
        1 NAME Elen /LID/
        1 SEX F
        1 BIRT
        2 DATE ABT 1802
        1 BAPM
        2 DATE
        3 PHRASE 12 mars 1802
        1 CONF
        2 DATE 03.04.1818
        0 @I72@ INDI
        1 NAME Ragnhild /Straand/
        1 SEX F
        1 BIRT
        2 DATE ABT 1771
        1 DEAT
        2 DATE 1840
        2 PLAC Testvik, Vestland, Norway
        1 FAMS @F29@
        0 @I73@ INDI
        1 NAME Sivert /Straand/
        1 SEX M
        1 BIRT
        2 DATE 12 MAR 1795
        2 PLAC Testvik, Vestland, Norway
        1 FAMC @F29@
        0 @F1@ FAM
        1 HUSB @I1@
        1 WIFE @I2@
        1 MARR
        2 DATE 1866
        2 PLAC Testvik, Vestland, Norway
        1 CHIL @I5@
        1 CHIL @I6@
        1 CHIL @I7@
        0 @F2@ FAM
        1 HUSB @I3@
        1 WIFE @I4@
        1 MARR
        2 DATE 1863
        1 CHIL @I8@
        1 CHIL @I9@
        0 @F3@ FAM
        1 HUSB @I5@
        1 WIFE @I8@
        1 MARR
        2 DATE 1890
        1 CHIL @I12@
        1 CHIL @I13@
        1 CHIL @I14@
        0 @F4@ FAM
        1 HUSB @I10@
        1 WIFE @I6@
        1 MARR
        2 DATE 1892
        1 CHIL @I15@
        1 CHIL @I16@
        1 CHIL @I14@
        0 @F5@ FAM
        1 HUSB @I12@
        1 WIFE @I15@
        1 MARR
        2 DATE 1919
        1 CHIL @I20@
        1 CHIL @I21@
        1 CHIL @I50@
        0 @F6@ FAM
        1 HUSB @I17@
        1 WIFE @I13@
        1 MARR
        2 DATE 1920
        1 CHIL @I18@
        1 CHIL @I19@
        0 @F7@ FAM
        1 HUSB @I20@
        1 WIFE @I22@
        1 MARR
        2 DATE 1945
        1 CHIL @I26@
        1 CHIL @I27@
        0 @F8@ FAM
        1 HUSB @I20@
        1 WIFE @I23@
        1 MARR
        2 DATE 1952
        1 CHIL @I28@
        0 @F9@ FAM
        1 HUSB @I20@
        1 WIFE @I24@
        1 CHIL @I29@
        0 @F10@ FAM
        1 HUSB @I25@
        1 WIFE @I23@
        1 MARR
        2 DATE 1946
        1 CHIL @I30@
        0 @F11@ FAM
        1 HUSB @I28@
        1 WIFE @I31@
        1 MARR
        2 DATE 1978
        1 DIV
        2 DATE 1990
        1 CHIL @I33@
        1 CHIL @I35@
        0 @F12@ FAM
        1 HUSB @I28@
        1 WIFE @I32@
        1 MARR
        2 DATE 1995
        1 CHIL @I34@
        2 _FREL Step
        2 _MREL Natural
        1 CHIL @I36@
        1 CHIL @I37@
        0 @F13@ FAM
        1 CHIL @I11@
        1 CHIL @I10@
        0 @F15@ FAM
        1 HUSB @I39@
        1 WIFE @I33@
        1 CHIL @I40@
        0 @F16@ FAM
        1 HUSB @I41@
        1 WIFE @I33@
        1 MARR
        2 DATE 2008
        1 CHIL @I42@
        1 CHIL @I43@
        0 @F17@ FAM
        1 HUSB @I35@
        1 WIFE @I44@
        1 MARR
        2 DATE 2012
        1 CHIL @I45@
        0 @F18@ FAM
        1 WIFE @I38@
        1 CHIL @I37@
        0 @F19@ FAM
        1 HUSB @I46@
        1 WIFE @I47@
        1 MARR
        2 DATE 1921
        1 CHIL @I48@
        1 CHIL @I23@
        1 CHIL @I49@
        0 @F20@ FAM
        1 CHIL @I2@
        1 CHIL @I51@
        1 CHIL @I52@
        0 @F21@ FAM
        1 HUSB @I53@
        1 WIFE @I21@
        1 MARR
        2 DATE 1948
        1 CHIL @I54@
        1 CHIL @I55@
        0 @F22@ FAM
        1 HUSB @I16@
        1 WIFE @I56@
        1 MARR
        2 DATE 1925
        1 CHIL @I57@
        1 CHIL @I58@
        0 @F23@ FAM
        1 HUSB @I48@
        1 WIFE @I59@
        1 MARR
        2 DATE 1950
        1 CHIL @I60@
        0 @F24@ FAM
        1 HUSB @I26@
        1 WIFE @I61@
        1 MARR
        2 DATE 1972
        1 CHIL @I62@
        0 @F25@ FAM
        1 HUSB @I63@
        1 WIFE @I54@
        1 MARR
        2 DATE 1974
        1 CHIL @I64@
        0 @F26@ FAM
        1 HUSB @I65@
        1 WIFE @I27@
        1 MARR
        2 DATE 1968
        1 CHIL @I66@
        0 @F27@ FAM
        1 HUSB @I67@
        1 WIFE @I27@
        1 MARR
        2 DATE 1980
        0 @F28@ FAM
        1 HUSB @I68@
        1 WIFE @I69@
        1 MARR
        2 DATE 1793
        1 CHIL @I70@
        0 @F29@ FAM
        1 WIFE @I72@
        1 CHIL @I73@
        0 @H1@ _HIST
        1 TITL The Testvik flood
        1 DATE FROM 1860 TO 1861
        1 PLAC Testvik, Vestland, Norway
        1 _DESC The river took two farms below the church.
        0 @H2@ _HIST
        1 TITL The famine years
        1 DATE FROM 1866 TO 1868
        1 _REGION nordic
        1 _DESC Failed harvests across the north.
        0 @W1@ _SRCH
        1 NAME Testvik bygdebok
        1 _TMPL https://bygdebok.example/testvik/search?surname={surname}&given={given1}&born={birth.year}&farm={birth.place:part1}
        1 _MARGIN 3
        1 _ENC iso-8859-1
        0 @W2@ _SRCH
        1 NAME Digitalarkivet (Testvik)
        1 _TMPL https://www.digitalarkivet.no/search/persons/advanced?firstname={given}&lastname={surname}&birth_year_from={birth.from}&birth_year_to={birth.to}&birth_place=Testvik
        1 _MARGIN 5
        1 _SHIPPED digitalarkivet-persons
        0 TRLR
        """;
}
