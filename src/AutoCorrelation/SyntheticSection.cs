/*
 * Pairs a candidate section with the synthetic curve calculated for it.
 */
using GeosteeringOffice.Autocorrelation.Api;

namespace AutoCorrelation
{
	public class SyntheticSection
    {
		public Curve Curve;
		public Section Section;

		public SyntheticSection(Section section, Curve curve)
		{
			Curve = curve;
			Section = section;
		}
	}
}
