/*
 * Checks Сorrelator against a scenario whose measured log is computed from a known section, so a
 * fit can be scored against that section's top. MakeScenario builds the well, the offset log and
 * the measured log. Each test picks a starting section or trims the trajectory, runs the
 * correlator and asserts on the section left in the scenario. Runs that may search long go through
 * Task.Run with a 30-second WaitAsync, so a stall fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoCorrelation;
using GeosteeringOffice.Autocorrelation.Api;
using Xunit;

namespace AutoCorrelation.Tests
{
	public class CorrelatorTests
	{
		// The known top: flat up to where the well enters it, then a dip that changes once; the bottom lies 10 below.
		private static double KnownTop(double x) => x < 9.5 ? 100 : x < 49.5 ? 100 + 0.1 * (x - 9.5) : 104 - 0.06 * (x - 49.5);

		private static Section FlatSection(double top) => new Section
		{
			Surfaces = new List<Surface>
			{
				new Surface { Points = new List<Point> { new Point(0, top), new Point(200, top) } },
				new Surface { Points = new List<Point> { new Point(0, top + 10), new Point(200, top + 10) } }
			}
		};

		// A well of 101 points that enters the layer at x = 9.5 and stays inside, its measured log computed for the known section.
		private static Scenario MakeScenario(Section start)
		{
			var points = new List<TrajectoryPoint>();
			for (int x = 0; x <= 100; x++)
			{
				// The well climbs 0.5 per unit x until x = 20, then 0.05. It reaches y = 100 at x
				// = 9.5, and at x = 100 it is at 109.25, between the known top (100.97) and bottom
				// (110.97).
				var y = x < 20 ? 95.25 + 0.5 * x : 105.25 + 0.05 * (x - 20);
				// Measured depth is the running path length: each step is 1 in x, so it adds
				// sqrt(1 + dy^2).
				var md = x == 0 ? 0 : points[^1].Md + Math.Sqrt(1 + Math.Pow(y - points[^1].SectionPoint.Y, 2));
				points.Add(new TrajectoryPoint { Md = md, SectionPoint = new Point(x, y) });
			}
			var trajectory = new Trajectory { Points = points };
			var offset = new Curve { Points = Enumerable.Range(0, 21).Select(i => new CurvePoint { Position = i, Value = 50 + 30 * Math.Sin(i * 0.7) + i }).ToList() };
			var knownXs = new double[] { 0, 9.5, 49.5, 100 };
			var known = new Section
			{
				Surfaces = new List<Surface>
				{
					new Surface { Points = knownXs.Select(x => new Point(x, KnownTop(x))).ToList() },
					new Surface { Points = knownXs.Select(x => new Point(x, KnownTop(x) + 10)).ToList() }
				}
			};
			// The measured log is the synthetic along the known section, so fitting that section
			// reproduces it exactly.
			var real = new Synthetic().Calculate(known, trajectory, offset);
			return new Scenario
			{
				Trajectory = trajectory,
				Section = start,
				Properties = new List<Property> { new Property { Offset = offset, Real = real } }
			};
		}

		[Theory]
		[InlineData(Сorrelator.Metrics.mse)]
		[InlineData(Сorrelator.Metrics.mae)]
		[InlineData(Сorrelator.Metrics.r2)]
		[InlineData(Сorrelator.Metrics.dtw)]
		public async Task RunFitsTheSurfacesToTheKnownDip(Сorrelator.Metrics metric)
		{
			var scenario = MakeScenario(FlatSection(100));
			IAutocorrelator correlator = new Сorrelator { Metric = metric };

			await Task.Run(() => correlator.Run(scenario)).WaitAsync(TimeSpan.FromSeconds(30));

			var top = scenario.Section.Surfaces[0].Points;
			var bottom = scenario.Section.Surfaces[1].Points;
			Assert.True(top.Count > 2);
			// The tolerance is 1.5 around the known top, checked only over the well's x range
			// 0..100.
			Assert.All(top.Where(p => p.X <= 100), p => Assert.InRange(p.Y, KnownTop(p.X) - 1.5, KnownTop(p.X) + 1.5));
			Assert.All(top.Zip(bottom), pair => Assert.Equal(pair.First.Y + 10, pair.Second.Y, 9));
			Assert.Null(scenario.BeginMd);
			Assert.Null(scenario.EndMd);
		}

		[Fact]
		public async Task RunStopsWhereAWindowHasNoSynthetic()
		{
			var scenario = MakeScenario(FlatSection(100));
			// Dropping x = 41..99 leaves no well points between 49.5 and 100, so the step after
			// 49.5 has nothing to build a synthetic from.
			scenario.Trajectory.Points = scenario.Trajectory.Points.Where(p => p.SectionPoint.X <= 40 || p.SectionPoint.X == 100).ToList();

			await Task.Run(() => new Сorrelator().Run(scenario)).WaitAsync(TimeSpan.FromSeconds(30));

			// The fit starts at 9.5, where the well meets the flat top at 100, and ends one
			// 40-unit step later at 49.5.
			Assert.Equal(new[] { 9.5, 49.5 }, scenario.Section.Surfaces[0].Points.Select(p => p.X));
			Assert.Null(scenario.EndMd);
		}

		[Fact]
		public void RunLeavesTheSectionWhenTheTopNeverCrossesTheWell()
		{
			// At 200 the top never meets the well, whose y stays at or below 109.25.
			var scenario = MakeScenario(FlatSection(200));
			var top = scenario.Section.Surfaces[0].Points;

			new Сorrelator().Run(scenario);

			Assert.Same(top, scenario.Section.Surfaces[0].Points);
			Assert.Equal(new[] { new Point(0, 200), new Point(200, 200) }, top);
		}

		[Fact]
		public void GenerateSyntheticsStartsAtTheSurfacesLastPoints()
		{
			var start = FlatSection(100);
			start.Surfaces[0].Points = new List<Point> { new Point(0, 100), new Point(40, 102), new Point(80, 101) };
			start.Surfaces[1].Points = start.Surfaces[0].Points.Select(p => new Point(p.X, p.Y + 10)).ToList();
			var correlator = new Сorrelator { SyntheticCountOnStep = 10 };

			var sections = correlator.GenerateSynthetics(MakeScenario(start)).ToList();

			// tan 40° is about 0.839, so the band is about 33.6 wide, centred on the last top Y of
			// 101.
			var breaking = 40 * Math.Tan(40 * Math.PI / 180);
			Assert.Equal(10, sections.Count);
			for (int i = 0; i < sections.Count; i++)
			{
				var top = sections[i].Section.Surfaces[0].Points;
				Assert.Equal(new Point(80, 101), top[0]);
				Assert.Equal(new Point(80, 111), sections[i].Section.Surfaces[1].Points[0]);
				Assert.Equal(120, top[1].X);
				Assert.Equal(101 - breaking / 2 + i * breaking / 10, top[1].Y, 9);
			}
		}
	}
}
