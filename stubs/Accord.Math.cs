// Stand-in for the parts of Accord.Math (Accord.NET) that AutoCorrelation calls; no registry here serves it.
// The losses pair the values up to the shorter length: the correlator hands them curves that differ by a sample or two.
using System;
using System.Linq;

namespace Accord.Math
{
	public static class Matrix
	{
		public static int IndexOf<T>(T[] data, T value) => Array.IndexOf(data, value);
	}
}

namespace Accord.Math.Optimization.Losses
{
	public class SquareLoss
	{
		private readonly double[] expected;

		public SquareLoss(double[] expected)
		{
			this.expected = expected;
		}

		// Mean of the squared differences.
		public double Loss(double[] actual) => expected.Zip(actual, (e, a) => (e - a) * (e - a)).Average();
	}

	public class RSquaredLoss
	{
		private readonly double[] expected;

		public RSquaredLoss(int numberOfInputs, double[] expected)
		{
			this.expected = expected;
		}

		// Coefficient of determination: 1 - sum((e - a)^2) / sum((e - mean(e))^2).
		public double Loss(double[] actual)
		{
			var pairs = expected.Zip(actual, (e, a) => (e, a)).ToList();
			var mean = pairs.Average(p => p.e);
			return 1 - pairs.Sum(p => (p.e - p.a) * (p.e - p.a)) / pairs.Sum(p => (p.e - mean) * (p.e - mean));
		}
	}
}
