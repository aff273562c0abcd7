using System.Collections.Generic;

namespace DataEntityLayer
{
    public static class Constants
    {
        /// <summary>Narrator IDs merged into another record: old ID to the ID that holds its data.</summary>
        public static readonly IDictionary<string, string> ReplacedIDs = new Dictionary<string, string> { { "9005", "5" } };

        /// <summary>Placeholder narrators (unnamed, "a man", ...) never listed as a sheikh or student.</summary>
        public static readonly string[] ForbiddenRawyIDs = { "30000", "30001", "30002", "999999" };

        /// <summary>Ordinal words that number the pages of one commentary.</summary>
        public static readonly string[] Shroo7_Count = { "الأول", "الثاني", "الثالث", "الرابع", "الخامس", "السادس", "السابع", "الثامن", "التاسع", "العاشر" };
    }
}
