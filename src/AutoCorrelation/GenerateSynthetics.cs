/*
 * Builds a fan of trial two-surface sections between two fixed end positions and keeps those that
 * produce a synthetic curve. The far-end top and bottom points start half a breaking height below
 * their set Y values and rise in equal steps, one section per step. Each section goes to
 * Synthetic.Calculate with the scenario's trajectory and first property offset, and each non-empty
 * result is returned paired with its section.
 */
using System.Collections.Generic;
using System.Linq;
using GeosteeringOffice.Autocorrelation.Api;
using System;

namespace AutoCorrelation
{
	public class GenerateSynthetics
	{
		public int SyntheticCountOnStep { get; set; } = 120;
		public double Angle { get; set; } = 40;
		public double FirstPointTopX = 0;
		public double FirstPointTopY = 0;
		public double SecondPointTopX = 0;
		public double SecondPointTopY = 0;
		public double FirstPointBottomX = 0; 
		public double FirstPointBottomY = 0; 
		public double SecondPointBottomX = 0; 
		public double SecondPointBottomY = 0;

		public IEnumerable<SyntheticSection> Generate(Scenario scenario)
		{
			var sections = new List<SyntheticSection>();
			Synthetic synthetics = new();
			
			var firstMiddleX = (FirstPointTopX + FirstPointBottomX) / 2;
			var secondMiddleX = (SecondPointTopX + SecondPointBottomX) / 2;
			var firstMiddleY = (FirstPointTopY + FirstPointBottomY) / 2;
			var secondMiddleY = (SecondPointTopY + SecondPointBottomY) / 2;
			// Distance between the midpoints of the two end positions. Together with Angle it sets
			// the vertical span of the fan: a distance of 100 and an Angle of 40 give breaking ≈
			// 100 × 0.839 ≈ 83.9.
			var hypothenuse = Math.Sqrt(Math.Pow(firstMiddleX - secondMiddleX, 2) + Math.Pow(firstMiddleY - secondMiddleY, 2));
			var breaking = hypothenuse * Math.Tan(Angle * Math.PI / 180);
			
			var firstPointTop = new Point (FirstPointTopX, FirstPointTopY);
			var firstPointBottom = new Point (FirstPointBottomX, FirstPointBottomY);
			var secondPointTop = new Point (SecondPointTopX, SecondPointTopY - breaking / 2);
			var secondPointBottom = new Point (SecondPointBottomX, SecondPointBottomY - breaking / 2); 
			
			// With 120 steps of 83.9 / 120 ≈ 0.70, the far end moves from Y − 41.95 up to about Y
			// + 41.25. A count of zero skips the loop and returns an empty list.
			var step = breaking / SyntheticCountOnStep;

			var surfaceTop = new Surface{Points = new List<Point> { firstPointTop, secondPointTop }};
			var surfaceBottom = new Surface{Points = new List<Point> { firstPointBottom, secondPointBottom }};
			var section = new Section
			{
				Surfaces = new List<Surface> { surfaceTop, surfaceBottom }
			};

			for (int i = 0; i < SyntheticCountOnStep; i++)
			{
				var syntheticCurve = synthetics.Calculate(section, scenario.Trajectory!, scenario.Properties![0].Offset);
				
				// Only sections whose synthetic curve has at least one point are kept.
				if (syntheticCurve.Points!.Select(p => p.Value).Any())
				{
					sections.Add(new SyntheticSection(section, syntheticCurve));
				}

				// Point is a value type, so the lists already stored hold copies and shifting
				// these locals leaves that section unchanged; that is why a fresh Section is built
				// below.
				secondPointBottom.Y += step;
				secondPointTop.Y += step;
				
				section = new Section
				{
					Surfaces = new List<Surface>
					{
						new Surface(),
						new Surface()
					}
				};
				section.Surfaces[0].Points = new List<Point> { firstPointTop, secondPointTop };
				section.Surfaces[1].Points = new List<Point> { firstPointBottom, secondPointBottom };
			}

			return sections;
		}

	}
}
