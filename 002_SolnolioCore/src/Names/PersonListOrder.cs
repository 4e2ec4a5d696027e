using System.Globalization;

namespace Solnolio.Core.Names;

/// <summary>
/// The order a list of people is shown in – the one order everywhere: by the word a person is
/// filed under, then the given name, compared under the given culture without regard to case.
/// </summary>
/// <remarks>
/// Persons without a surname follow those with one, and persons with no name at all come
/// last; equal names are ordered by their edit value, a missing one last.
/// </remarks>
public static class PersonListOrder
{
    /// <summary>
    /// The word a person is filed under.
    /// </summary>
    public static string Lead(NameParts name)
    {
        string surname = Clean(name.Surname);
        // A blank surname means none, and any prefix is then dropped as well.
        if (surname.Length <= 0)
        {
            return "";
        }

        string prefix = Clean(name.SurnamePrefix);
        // The prefix leads the filing word: "van" and "Berg" file under "van Berg".
        return prefix.Length <= 0 ? surname : prefix + " " + surname;
    }

    /// <summary>
    /// A comparer of the lead word and given name (then the edit value within them) –
    /// equal members compare zero.
    /// </summary>
    public static IComparer<(NameParts Name, int? Edited)> Comparer(CultureInfo culture) =>
        new ListComparer(culture.CompareInfo);

    private static string Clean(string? text) => text?.Trim() ?? "";

    private sealed class ListComparer(CompareInfo compare) : IComparer<(NameParts Name, int? Edited)>
    {
        public int Compare((NameParts Name, int? Edited) x, (NameParts Name, int? Edited) y)
        {
            string leadX = Lead(x.Name);
            string leadY = Lead(y.Name);
            string givenX = Clean(x.Name.Given);
            string givenY = Clean(y.Name.Given);

            // Grouping first keeps empty names out of the culture comparison, where an empty
            // string would sort first.
            int group = Group(leadX, givenX).CompareTo(Group(leadY, givenY));
            if (group != 0)
            {
                return group;
            }

            int byLead = compare.Compare(leadX, leadY, CompareOptions.IgnoreCase);
            if (byLead != 0)
            {
                return byLead;
            }

            int byGiven = compare.Compare(givenX, givenY, CompareOptions.IgnoreCase);
            if (byGiven != 0)
            {
                return byGiven;
            }

            // A missing edit value is treated as int.MaxValue, so it sorts last and ties with an
            // actual int.MaxValue.
            return (x.Edited ?? int.MaxValue).CompareTo(y.Edited ?? int.MaxValue);
        }

        private static int Group(string lead, string given) =>
            lead.Length > 0 ? 0 : given.Length > 0 ? 1 : 2;
    }
}
