/*
 * Rescales a sequence linearly so that its smallest value maps to minFit and its largest to
 * maxFit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AutoCorrelation.Utils
{
    public static class FitTransform
    {
        public static IEnumerable<double> FitDouble(IEnumerable<double> values, double minFit, double maxFit)
        {
            var minOriginal = values.Min();
            var width = values.Max() - minOriginal;
            var fitWidth = maxFit - minFit;

            // For values 2 to 6 fitted into 0 to 1, the value 4 gives 0 + 1 * (4 - 2) / 4 = 0.5.
            Func<double, double> fitValue = value => minFit + (fitWidth * (value - minOriginal) / width);

            return values.Select(x => fitValue(x));
        }
    }
}
