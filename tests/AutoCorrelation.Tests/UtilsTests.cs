/*
 * Covers the table helpers: reading space-separated numbers into named columns, keeping the rows
 * where one column is within bounds, and rescaling values linearly onto a range.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCorrelation.Utils;
using Xunit;

namespace AutoCorrelation.Tests
{
	public class UtilsTests
	{
		[Fact]
		public void ReadTakesDotAndCommaDecimals()
		{
			var path = Path.GetTempFileName();
			File.WriteAllLines(path, new[] { "1.5 2.25 -3", "4,5 5,75 6" });

			var table = CsvReader.read(path, new[] { "a", "b", "c" });
			File.Delete(path);

			Assert.Equal(new[] { 1.5, 4.5 }, table["a"]);
			Assert.Equal(new[] { 2.25, 5.75 }, table["b"]);
			Assert.Equal(new double[] { -3, 6 }, table["c"]);
		}

		[Fact]
		public void FilterTableKeepsTheRowsWhoseColumnIsWithinBounds()
		{
			var table = new Dictionary<string, List<double>>
			{
				["md"] = new List<double> { 1, 2, 3, 4, 5 },
				["value"] = new List<double> { 10, 20, 30, 40, 50 }
			};

			// Both bounds are inclusive: md 2 and 4 are kept, and the value column keeps the same
			// rows.
			var filtered = DataFilter.FilterTable(table, 2, 4, "md");

			Assert.Equal(new double[] { 2, 3, 4 }, filtered["md"]);
			Assert.Equal(new double[] { 20, 30, 40 }, filtered["value"]);
		}

		[Fact]
		public void FitDoubleMapsTheRangeOntoTheFit()
		{
			// 5 is the minimum and 15 the maximum, so each v maps to (v - 5) / 10, e.g. 7.5 to
			// 0.25.
			var fitted = FitTransform.FitDouble(new double[] { 5, 10, 7.5, 15 }, 0, 1).ToList();

			Assert.Equal(new double[] { 0, 0.5, 0.25, 1 }, fitted);
		}
	}
}
