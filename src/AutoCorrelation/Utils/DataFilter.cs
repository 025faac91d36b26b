/*
 * Builds a new table holding only the rows whose value in one chosen column falls inside a range,
 * and copies every column for those rows.
 */
using System.Collections.Generic;
using System.Linq;

namespace AutoCorrelation.Utils
{
    public static class DataFilter
    {
        public static Dictionary<string, List<double>> FilterTable(Dictionary<string, List<double>> table, double min, double max, string columnName)
        {
            Dictionary<string, List<double>> filteredTable = new Dictionary<string, List<double>>();
            foreach (var key in table.Keys)
                filteredTable[key] = new List<double>();
            // Each value is paired with its row index, and the bounds are inclusive. For example,
            // column [1, 5, 3] with min 2 and max 4 keeps only index 2 in all columns.
            foreach (var pair in table[columnName].Zip(Enumerable.Range(0, table[columnName].Count), (v, i) => (value: v, index: i)).Where(v => v.value >= min & v.value <= max))
                foreach (var key in table.Keys)
                    filteredTable[key].Add(table[key][pair.index]);

            return filteredTable;
        }
    }
}
