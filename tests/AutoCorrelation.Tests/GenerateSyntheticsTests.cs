/*
 * Checks that GenerateSynthetics, given one step's first and second surface points, yields
 * SyntheticCountOnStep sections. Their second points fan across a band set by a 40-degree angle,
 * and each section comes with a synthetic curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoCorrelation;
using GeosteeringOffice.Autocorrelation.Api;
using Xunit;

namespace AutoCorrelation.Tests
{
	public class GenerateSyntheticsTests
	{
		[Fact]
		public void GenerateSpreadsTheSecondPointsAcrossTheBreaking()
		{
			var generator = new GenerateSynthetics
			{
				SyntheticCountOnStep = 10,
				FirstPointTopX = 0, FirstPointTopY = 100, SecondPointTopX = 40, SecondPointTopY = 100,
				FirstPointBottomX = 0, FirstPointBottomY = 110, SecondPointBottomX = 40, SecondPointBottomY = 110
			};
			// A horizontal well at y = 105 inside the 100..110 layer over x 0..40, with md equal
			// to x, so every candidate section has well points to build a curve from.
			var scenario = new Scenario
			{
				Trajectory = new Trajectory { Points = Enumerable.Range(0, 41).Select(x => new TrajectoryPoint { Md = x, SectionPoint = new Point(x, 105) }).ToList() },
				Properties = new List<Property> { new Property { Offset = new Curve { Points = Enumerable.Range(0, 11).Select(i => new CurvePoint { Position = i, Value = i * i }).ToList() } } }
			};

			var sections = generator.Generate(scenario).ToList();

			var breaking = 40 * Math.Tan(40 * Math.PI / 180);
			Assert.Equal(10, sections.Count);
			for (int i = 0; i < sections.Count; i++)
			{
				var top = sections[i].Section.Surfaces[0].Points;
				var bottom = sections[i].Section.Surfaces[1].Points;
				Assert.Equal(new Point(0, 100), top[0]);
				Assert.Equal(new Point(0, 110), bottom[0]);
				Assert.Equal(40, top[1].X);
				// The band is about 33.56 wide, so for i = 0 the Y is about 100 - 16.78 = 83.22,
				// and each further section adds about 3.36.
				Assert.Equal(100 - breaking / 2 + i * breaking / 10, top[1].Y, 9);
				Assert.Equal(top[1].Y + 10, bottom[1].Y, 9);
				Assert.NotEmpty(sections[i].Curve.Points);
			}
		}
	}
}
