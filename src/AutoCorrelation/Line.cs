/*
 * Finds where two polylines first cross by testing their segments pairwise. Intersection walks the
 * first curve segment by segment and, for each one, tests every segment of the second curve. It
 * returns the first crossing that CrossSegment reports, or null if there is none, including when
 * either curve is empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GeosteeringOffice.Autocorrelation.Api;

namespace AutoCorrelation
{
	class Line
	{
		private Point? Point1 { get; set; }
		private Point? Point2 { get; set; }

		public Line(Point? point1, Point? point2)
		{
			this.Point1 = point1;
			this.Point2 = point2;
		}

		/// <summary>
		/// A line is empty while it lacks a previous point, which is the case for the first line
		/// built from each curve, so that line is never tested.
		/// </summary>
		private bool Empty() => Point1 == null || Point2 == null;

		Point? CrossSegment(Line line)
		{
			if (this.Empty() || line.Empty()) return null;

			Point a1 = Point1!.Value;
			Point a2 = Point2!.Value;
			Point b1 = line.Point1!.Value;
			Point b2 = line.Point2!.Value;

			// Each segment is written as aX + bY = e and cX + dY = f and solved by Cramer's rule;
			// for (0,0)–(2,2) against (0,2)–(2,0) this gives detA = −8 and the point (1,1).
			var a = a2.Y - a1.Y;
			var b = a1.X - a2.X;
			var c = b2.Y - b1.Y;
			var d = b1.X - b2.X;
			var e = a * a1.X + b * a1.Y;
			var f = c * b1.X + d * b1.Y;
			var detA = a * d - c * b;
			// Collinear segments also give a zero determinant, so they return null even where they
			// overlap.
			if (0 == detA)
			{
				// lines are parallel
				return null;
			}

			var p = new Point((d * e - b * f)/detA,
				(a * f - c * e)/detA);

			var x = p.X;
			var y = p.Y;

			// The crossing of the infinite lines counts only if it lies inside both segments'
			// bounding boxes, which places it on both segments.
			if (!(x <= System.Math.Max(a1.X, a2.X) && x >= System.Math.Min(a1.X, a2.X))) return null;

			if (!(y <= System.Math.Max(a1.Y, a2.Y) && y >= System.Math.Min(a1.Y, a2.Y))) return null;

			if (!(x <= System.Math.Max(b1.X, b2.X) && x >= System.Math.Min(b1.X, b2.X))) return null;

			if (!(y <= System.Math.Max(b1.Y, b2.Y) && y >= System.Math.Min(b1.Y, b2.Y))) return null;

			return p;
			
		}

		public static Point? Intersection(IEnumerable<(double x, double y)> curve1,
			IEnumerable<(double x, double y)> curve2)
		{
			Line line1 = null;
			var point = default(Point?);
			foreach (var (x, y) in curve1)
			{
				// Each new line starts at the previous line's end point, so consecutive points
				// form the segments.
				line1 = new Line(line1?.Point2, new Point(x, y));
				Line line2 = null;
				foreach (var (x1, y1) in curve2)
				{
					line2 = new Line(line2?.Point2, new Point(x1, y1));
					if ((point = line1.CrossSegment(line2)) != null) break;
				}

				if (point != null) break;
			}

			Debug.WriteLine($"len: {point?.X}:{point?.Y}|");
			return point;
		}
	}
}
