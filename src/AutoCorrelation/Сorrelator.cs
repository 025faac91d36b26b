/*
 * Extends a two-surface section along a trajectory one window at a time, choosing at each step the
 * slope whose synthetic curve best matches the real property values. Run finds where the top
 * surface crosses the trajectory and collapses both surfaces to a start point and a point one
 * thickness further in Y. It then advances a window of Step along X. For each window, Geosteering
 * fans candidates from the surfaces' last points and scores them with the chosen metric, and Run
 * appends the winner's end points. The window travels through the scenario's BeginMd and EndMd,
 * which Run sets and clears.
 */
using Accord.Math;
using Accord.Math.Optimization.Losses;
using GeosteeringOffice.Autocorrelation.Api;
using NDtw;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace AutoCorrelation
{
    public class Сorrelator : IAutocorrelator
    {
		public enum Metrics
		{
			mse,
			dtw,
			r2,
			mae
		}

		public int Step { get; set; } = 40;
		public int SyntheticCountOnStep { get; set; } = 120;
		public double Angle { get; set; } = 40;
		public Metrics Metric { get; set; } = Metrics.mse;
		 
		private Func<IEnumerable<double>, IEnumerable<double>, double> GetMetric(Metrics metric) => metric switch
		{
			Metrics.mse => MeanSquaredError,
			Metrics.mae => MeanAbsoluteError,
			Metrics.r2 => R2Score,
			Metrics.dtw => DTW,
			_ => null,
		};

		/// <summary>
		/// Error and DTW costs are better when lower, so the index of the minimum is picked; R² is
		/// better when higher, so the maximum is used.
		/// </summary>
		private Func<IEnumerable<double>, int> GetBestByMetric(Metrics metric) => metric switch
		{
			Metrics.mse => curveMetrics => Matrix.IndexOf(curveMetrics.ToArray(), curveMetrics.Min()),
			Metrics.mae => curveMetrics => Matrix.IndexOf(curveMetrics.ToArray(), curveMetrics.Min()),
			Metrics.r2 => curveMetrics => Matrix.IndexOf(curveMetrics.ToArray(), curveMetrics.Max()),
			Metrics.dtw => curveMetrics => Matrix.IndexOf(curveMetrics.ToArray(), curveMetrics.Min()),
			_ => null,
		};

		public IEnumerable<SyntheticSection> GenerateSynthetics(Scenario scenario)
		{
			var sections = new List<SyntheticSection>();
			Synthetic synthetics = new();

			// Same fan as GenerateSynthetics.Generate, but over a fixed horizontal Step: Step 40
			// and Angle 40 give breaking ≈ 33.6, so with 120 candidates the end points rise by
			// about 0.28 each, starting 16.8 below the last points.
			var breaking = Step * Math.Tan(Angle * Math.PI / 180);

			// Starts from the last point of each surface, so it relies on Run having seeded both
			// surfaces.
			var beginTop = scenario.Section.Surfaces![0].Points!.Last();
			var beginBottom = scenario.Section.Surfaces![1].Points!.Last();
			var nextPointTop = new Point(beginTop.X + Step, beginTop.Y - breaking / 2);
			var nextPointBottom = new Point(beginBottom.X + Step, beginBottom.Y - breaking / 2);
			
			var step = breaking / SyntheticCountOnStep;

			var surfaceTop = new Surface { Points = new List<Point> { beginTop, nextPointTop } };
			var surfaceBottom = new Surface { Points = new List<Point> { beginBottom, nextPointBottom } };
			Section section = new ()
			{
				Surfaces = new List<Surface> { surfaceTop, surfaceBottom }
			};

			for (int i = 0; i < SyntheticCountOnStep; i++)
			{
				var syntheticCurve = synthetics.Calculate(section, scenario.Trajectory!, scenario.Properties![0].Offset);
				if (syntheticCurve.Points!.Select(p => p.Value).Any())
				{
					sections.Add(new SyntheticSection(section, syntheticCurve));
				}

				nextPointBottom.Y += step;
				nextPointTop.Y += step;
				section = new Section
				{
					Surfaces = new List<Surface>
					{
						new Surface(),
						new Surface()
					}
				};
				section.Surfaces[0].Points = new List<Point> { beginTop, nextPointTop };
				section.Surfaces[1].Points = new List<Point> { beginBottom, nextPointBottom };
			}

			return sections;

		}

		private Section Geosteering(Scenario mainScenario)
		{
			var distCalculation = GetMetric(Metric);
			var bestMetric = GetBestByMetric(Metric);

			// The trajectory is cut to points with X in [BeginMd, EndMd); the section and property
			// list are the same objects as the input's.
			var scenario = new Scenario
			{
				Trajectory = new Trajectory
				{
					Points = mainScenario.Trajectory!.Points
						.Where(p => mainScenario.BeginMd <= p.SectionPoint.X && p.SectionPoint.X < mainScenario.EndMd).ToList()
				},
				Section = mainScenario.Section,
				Properties = mainScenario.Properties
			};

			// The window is turned into Md bounds from the trajectory points. Min and Max throw
			// unless at least one point lies on each side of the window.
			var startByMd = mainScenario.Trajectory!.Points
				.Where(p => p.SectionPoint.X > mainScenario.BeginMd).Min(p => p.Md);
			var endByMd = mainScenario.Trajectory!.Points.Where(p => p.SectionPoint.X < mainScenario.EndMd)
				.Max(p => p.Md);
			var realCurveGis = scenario.Properties![0].Real!.Points!
				.Where(p => startByMd <= p.Position && p.Position < endByMd)!.Select(p => p.Value);

			var synthetics = GenerateSynthetics(scenario).ToArray();
			if (synthetics.Length == 0) return null;
			

			// Every synthetic curve is scored against the same real values, synthetic curve first;
			// the best score's index picks the section that is returned.
			var distance = synthetics.Select(s =>
				distCalculation(s.Curve.Points!.Select(p => p.Value), realCurveGis)).ToList();
			return synthetics[bestMetric(distance)].Section;
		}

		private static Point? GetStartPoint(Scenario scenario)
		{
			// NaN points are dropped from the top surface and the trajectory, and the first
			// crossing in top-surface order becomes the start.
			var firstSurface = scenario.Section.Surfaces![0].Points!
				.Where(p => !double.IsNaN(p.X) & !double.IsNaN(p.Y)).Select(p => (p.X, p.Y));
			var trajectory = scenario.Trajectory!.Points!.Where(p => !double.IsNaN(p.SectionPoint.X) & !double.IsNaN(p.SectionPoint.Y))
				.Select(p => (x: p.SectionPoint!.X, y: p.SectionPoint!.Y));
			return Line.Intersection(firstSurface, trajectory);
		}

		private static double GetThickness(Surface surface1, Surface surface2)
		{
			var firstSurface = surface1.Points.Where(p => !double.IsNaN(p.X) & !double.IsNaN(p.Y)).Select(p => p.Y);
			var secondSurface = surface2.Points.Where(p => !double.IsNaN(p.X) & !double.IsNaN(p.Y)).Select(p => p.Y);
			// Each surface needs at least one non-NaN point, or Average throws.
			return Math.Abs(secondSurface.Average() - firstSurface.Average());
		}

		public void Run(Scenario scenario)
		{
			Debug.WriteLine("start");
			var vector = GetStartPoint(scenario);
			if (vector is null) Debug.WriteLine("exit");
			if (vector is null) return;

			var startPoint = vector.Value;
			var endPoint = scenario.Trajectory!.Points.Max(p => p.SectionPoint.X);
			var thickness = GetThickness(scenario.Section.Surfaces![0], scenario.Section.Surfaces![1]);
			scenario.BeginMd = startPoint.X;
			scenario.EndMd = startPoint.X + Step;
			// Both surfaces are replaced by single starting points, and every accepted window
			// appends one more point to each.
			scenario.Section.Surfaces![0].Points = new List<Point> { startPoint };
			scenario.Section.Surfaces![1].Points = new List<Point> { new (startPoint.X, startPoint.Y + thickness) };
			// The last window is clamped to endPoint; once it is accepted, EndMd clamps to BeginMd
			// and the loop stops. With start 0, Step 40 and endPoint 100, the windows are 0–40,
			// 40–80 and 80–100. If the first window already passes endPoint, the loop never runs.
			while (scenario.EndMd <= endPoint && scenario.EndMd != scenario.BeginMd)
			{
				Debug.WriteLine(scenario.EndMd);
				// When a window has no candidate, stepping ends and the surfaces keep the points
				// found so far.
				if (Geosteering(scenario) is Section bestSection)
				{
					scenario.Section.Surfaces[0].Points!.Add(bestSection.Surfaces![0].Points.Last());
					scenario.Section.Surfaces[1].Points!.Add(bestSection.Surfaces[1].Points.Last());
					scenario.BeginMd = scenario.EndMd;
				}
				else break;

				scenario.EndMd = scenario.BeginMd + Step;
				scenario.EndMd = scenario.EndMd < endPoint ? scenario.EndMd : endPoint;
			}

			scenario.BeginMd = null;
			scenario.EndMd = null;
		}

		private static double MeanSquaredError(IEnumerable<double> curve1, IEnumerable<double> curve2) =>
			new SquareLoss(curve1.ToArray()).Loss(curve2.ToArray());


		private static double MeanAbsoluteError(IEnumerable<double> curve1, IEnumerable<double> curve2) =>
			curve1.Zip(curve2, (d, d1) => (d, d1)).Sum(v => Math.Abs(v.d - v.d1)) / curve1.ToArray().Length;

		/// <summary>
		/// Dynamic time warping with Euclidean distance can compare curves of different lengths.
		/// </summary>
		private static double DTW(IEnumerable<double> curve1, IEnumerable<double> curve2)
		{
			var dtw = new Dtw(curve1.ToArray(), curve2.ToArray(), DistanceMeasure.Euclidean);
			return dtw.GetCost();
		}

		private static double R2Score(IEnumerable<double> curve1, IEnumerable<double> curve2) =>
			new RSquaredLoss(1, curve1.ToArray()).Loss(curve2.ToArray());
    }
}
