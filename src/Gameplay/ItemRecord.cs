using System.Collections.Generic;

namespace Gameplay
{
    /// <summary>
    /// Holds one record's values in public, writable fields, and the constructor accepts whatever
    /// it is given without checks.
    /// </summary>
    public class ItemRecord
    {
        public string Label;

        public int Level;

        public int Score;

        public int Rank;

        public List<int> Items;

        public List<int> Tags;

        public List<int> Links;

        public int Offset;

        public int Limit;

        public ItemRecord(string label, int level, int score, int rank, List<int> items, List<int> tags, List<int> links, int offset, int limit)
        {
            Label = label;
            Level = level;
            Score = score;
            Rank = rank;
            // The three lists are stored by reference, not copied, so later changes made through
            // the caller's lists appear here and vice versa; a null argument is stored as null.
            Items = items;
            Tags = tags;
            Links = links;
            Offset = offset;
            Limit = limit;
        }
    }
}
