// Stands in for the geosteering program that loads the plug-in: it builds a Scenario from three files,
// runs Сorrelator through IAutocorrelator and prints the fitted section.
// Usage: dotnet run --project example -- WELL OFFSET SURFACES [mse|mae|r2|dtw]
using System;
using System.Linq;
using AutoCorrelation;
using AutoCorrelation.Utils;
using GeosteeringOffice.Autocorrelation.Api;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// Three arguments are required. The top and bottom are both built from the one shared
			// x column, so the two surfaces always have equal counts.
			var well = CsvReader.read(args[0], new[] { "md", "x", "y", "value" });
			var offset = CsvReader.read(args[1], new[] { "position", "value" });
			var surfaces = CsvReader.read(args[2], new[] { "x", "top", "bottom" });

			var scenario = new Scenario
			{
				Trajectory = new Trajectory
				{
					Points = well["md"].Select((md, i) => new TrajectoryPoint { Md = md, SectionPoint = new Point(well["x"][i], well["y"][i]) }).ToList()
				},
				Section = new Section
				{
					Surfaces = new[] { "top", "bottom" }
						.Select(name => new Surface { Points = surfaces["x"].Select((x, i) => new Point(x, surfaces[name][i])).ToList() }).ToList()
				},
				Properties = new()
				{
					new Property
					{
						// The measured log takes the well's own MD rows as its positions.
						Offset = new Curve { Points = offset["position"].Select((position, i) => new CurvePoint { Position = position, Value = offset["value"][i] }).ToList() },
						Real = new Curve { Points = well["md"].Select((md, i) => new CurvePoint { Position = md, Value = well["value"][i] }).ToList() }
					}
				}
			};

			// Enum.Parse is case-sensitive here, so the metric must be written exactly as mse,
			// mae, r2 or dtw.
			IAutocorrelator correlator = new Сorrelator { Metric = Enum.Parse<Сorrelator.Metrics>(args.Length > 3 ? args[3] : "mse") };
			correlator.Run(scenario);

			// Run gives both lists the same number of fitted points. If the top never meets the
			// well, the lists stay as read.
			var top = scenario.Section.Surfaces[0].Points;
			var bottom = scenario.Section.Surfaces[1].Points;
			for (int i = 0; i < top.Count; i++)
			{
				// Invariant culture keeps a dot as the decimal separator.
				Console.WriteLine(FormattableString.Invariant($"{top[i].X} {top[i].Y} {bottom[i].Y}"));
			}
		}
	}
}
