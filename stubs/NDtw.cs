// Stand-in for the parts of NDtw (dynamic time warping) that AutoCorrelation calls; no registry here serves it.
using System;

namespace NDtw
{
	public enum DistanceMeasure
	{
		Euclidean
	}

	public class Dtw
	{
		private readonly double[] x;
		private readonly double[] y;

		public Dtw(double[] x, double[] y, DistanceMeasure distanceMeasure)
		{
			this.x = x;
			this.y = y;
		}

		// The least sum of |x[i] - y[j]| along a warping path from the first pair to the last.
		public double GetCost()
		{
			var cost = new double[x.Length, y.Length];
			for (int i = 0; i < x.Length; i++)
			{
				for (int j = 0; j < y.Length; j++)
				{
					var before = i == 0 && j == 0 ? 0
						: Math.Min(i > 0 ? cost[i - 1, j] : double.PositiveInfinity,
							Math.Min(j > 0 ? cost[i, j - 1] : double.PositiveInfinity,
								i > 0 && j > 0 ? cost[i - 1, j - 1] : double.PositiveInfinity));
					cost[i, j] = before + Math.Abs(x[i] - y[j]);
				}
			}
			return cost[x.Length - 1, y.Length - 1];
		}
	}
}
