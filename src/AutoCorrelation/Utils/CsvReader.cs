/*
 * Loads a plain-text table of numbers into a dictionary that maps each given column name to its
 * list of values, reading one row per line. Values on a line are split on single spaces and
 * matched to the names by position.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AutoCorrelation.Utils
{
    public static class CsvReader
    {
        public static Dictionary<string, List<double>> read(string _path, string[] _names)
        {
            Dictionary<string, List<double>> Dict = new Dictionary<string, List<double>>();
            using (StreamReader sr = new StreamReader(_path))
            {
                foreach (string name in _names)
                {
                    Dict[name] = new List<double>();
                }
                string line;
                // Commas become dots before parsing, so a decimal comma such as "3,5" reads as 3.5
                // under the invariant culture.
                while((line = sr.ReadLine()?.Replace(",", ".")) != null)
                {
                    string[] values = line.Split(' ');
                    // Zip stops at the shorter sequence, so extra values on a line are dropped and
                    // a short line leaves later columns shorter.
                    foreach(var (name, value) in _names.Zip(values, (name, value) => (name, value)))
                    {
                        Dict[name].Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                }
                sr.Close();
            }
            return Dict;
        }
    }
}
