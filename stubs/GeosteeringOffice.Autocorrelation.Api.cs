// Stand-in for GeosteeringOffice.Autocorrelation.Api, the API of the geosteering program that loads this plug-in.
// No registry serves it; only the members that AutoCorrelation calls are here.
using System.Collections.Generic;
using System.Linq;

namespace GeosteeringOffice.Autocorrelation.Api
{
	public struct Point
	{
		public double X { get; set; }
		public double Y { get; set; }

		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}
	}

	public class Surface
	{
		public List<Point> Points { get; set; }
	}

	public class Section
	{
		public List<Surface> Surfaces { get; set; }
	}

	public class CurvePoint
	{
		public double Position { get; set; }
		public double Value { get; set; }
	}

	public class Curve
	{
		public List<CurvePoint> Points { get; set; }
	}

	public class TrajectoryPoint
	{
		public double Md { get; set; }
		public Point SectionPoint { get; set; }
	}

	public class Trajectory
	{
		public List<TrajectoryPoint> Points { get; set; }
	}

	public class Property
	{
		public Curve Offset { get; set; }
		public Curve Real { get; set; }
	}

	public class Scenario
	{
		public Trajectory Trajectory { get; set; }
		public Section Section { get; set; }
		public List<Property> Properties { get; set; }
		public double? BeginMd { get; set; }
		public double? EndMd { get; set; }
	}

	public interface IAutocorrelator
	{
		void Run(Scenario scenario);
	}

	public class Synthetic
	{
		// The synthetic log along the trajectory: each point inside the surfaces' X range takes the offset curve's
		// value at its place in the layer, the offset curve's first point standing at the top and its last at the bottom.
		public Curve Calculate(Section section, Trajectory trajectory, Curve offset)
		{
			var top = section.Surfaces[0].Points.Select(p => (p.X, p.Y)).ToList();
			var bottom = section.Surfaces[1].Points.Select(p => (p.X, p.Y)).ToList();
			var log = offset.Points.Select(p => (p.Position, p.Value)).ToList();
			var minX = System.Math.Max(top.Min(p => p.X), bottom.Min(p => p.X));
			var maxX = System.Math.Min(top.Max(p => p.X), bottom.Max(p => p.X));
			var first = log[0].Position;
			var last = log[^1].Position;
			var curve = new Curve { Points = new List<CurvePoint>() };
			foreach (var point in trajectory.Points.Where(p => minX <= p.SectionPoint.X && p.SectionPoint.X <= maxX))
			{
				var x = point.SectionPoint.X;
				var topY = Interpolate(top, x);
				var bottomY = Interpolate(bottom, x);
				var r = (point.SectionPoint.Y - topY) / (bottomY - topY);
				var value = Interpolate(log, first + r * (last - first));
				curve.Points.Add(new CurvePoint { Position = point.Md, Value = value });
			}
			return curve;
		}

		// Linear interpolation in a line of points sorted by their first coordinate; beyond either end, that end's value.
		private static double Interpolate(List<(double x, double y)> line, double x)
		{
			if (x <= line[0].x) return line[0].y;
			for (int i = 1; i < line.Count; i++)
			{
				if (x <= line[i].x)
					return line[i - 1].y + (line[i].y - line[i - 1].y) * (x - line[i - 1].x) / (line[i].x - line[i - 1].x);
			}
			return line[^1].y;
		}
	}
}
