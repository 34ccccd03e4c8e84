/*
 * Sums the z component of Lennard-Jones forces between a sample surface and a tip, each modelled
 * as a grid of atoms spaced atomWidth apart. calcValues must run first: it parses the strings,
 * converts them to SI units, sets sigma, epsillon and atomWidth, and then calls
 * setSampleAndTip_RecalcValues to size both grids in atoms. zComponentOfForce_TipSample then walks
 * every sample-atom and tip-atom pair, keeps the pairs that lie inside both height maps, and adds
 * the z part of each pair's force from their grid offset.
 */
namespace Nano_Visualizer
{
	using System;
	
	/// <summary>
	/// Summary description for LJPotential.
	/// </summary>
	public class LJPotential
	{
		private const double oneNanometre = 1e-9;
		private const double oneAngstrom = 1e-10;
		private const double kcalTOjoules = 4184.0;
		private const double ergTOjoules = 1e7;
		private const double eVTOjoules = 1.60217646e-19;

		private double epsillon;	// Well depth
		private double sigma;		// Hard sphere radius
		private double tipWidthInAtoms;
		private double tipHeightInAtoms;
		private double tipDepthInAtoms;
		private double sampleWidthInAtoms;
		private double sampleHeightInAtoms;
		private double sampleDepthInAtoms;
		private double atomWidth;
		private double realWorldSampleWidth;
		private double realWorldTipWidth;

		public LJPotential()
		{
		}

		public void calcValues(Surface sample,
			Surface tip,
			string wellDepthStr,
			string wellDepthUnitStr,
			string hardSphereRadiusStr,
			string hardSphereRadiusUnitStr,
			string realWorldTipWidthStr,
			string realWorldTipWidthUnitStr,
			string realWorldSampleWidthStr,
			string realWorldSampleWidthUnitStr,
			string numberOfAtomLayersToIncorporateStr)
		{
			double atomLayersIncluded;
			double wellDepth;
			double hardSphereRadius;

			this.realWorldSampleWidth = Convert.ToDouble(realWorldSampleWidthStr);
			this.realWorldTipWidth = Convert.ToDouble(realWorldTipWidthStr);

			atomLayersIncluded = Convert.ToDouble(numberOfAtomLayersToIncorporateStr);
			wellDepth = Convert.ToDouble(wellDepthStr);
			hardSphereRadius = Convert.ToDouble(hardSphereRadiusStr);

			// Metres need no scaling, so any unit that does not start with nm or A is taken as
			// metres.
			if (realWorldSampleWidthUnitStr.StartsWith("nm"))
				realWorldSampleWidth *= oneNanometre;
			else if (realWorldSampleWidthUnitStr.StartsWith("A"))
				realWorldSampleWidth *= oneAngstrom;

			if (realWorldTipWidthUnitStr.StartsWith("nm"))
				realWorldTipWidth *= oneNanometre;
			else if (realWorldTipWidthUnitStr.StartsWith("A"))
				realWorldTipWidth *= oneAngstrom;

			// At most one of these prefixes matches, since "nm" does not start with "m". If none
			// matches, sigma keeps its previous value. With the default 2.0 A, sigma is 2e-10 m
			// and atomWidth is 4e-10 m.
			if (hardSphereRadiusUnitStr.StartsWith("m"))
				sigma = hardSphereRadius;
			if (hardSphereRadiusUnitStr.StartsWith("nm"))
				sigma = hardSphereRadius * oneNanometre;
			if (hardSphereRadiusUnitStr.StartsWith("A"))
				sigma = hardSphereRadius * oneAngstrom;

			atomWidth = sigma * 2;

			// "kcal " with its trailing space matches only the plain kilocalorie item, not
			// kcal/mol, which is handled last.
			if (wellDepthUnitStr.StartsWith("J"))
				epsillon = wellDepth;
			if (wellDepthUnitStr.StartsWith("kcal "))
				epsillon = wellDepth * kcalTOjoules;
			if (wellDepthUnitStr.StartsWith("erg"))
				epsillon = wellDepth / ergTOjoules;
			if (wellDepthUnitStr.StartsWith("eV"))
				epsillon = wellDepth * eVTOjoules;
			// This branch needs realWorldSampleWidth and atomWidth already converted. With the
			// defaults, 5.12e-8 / 4e-10 gives 128 atoms across, and 128^2 = 16384 per layer. Three
			// layers give 49152, which divided by 6.02e23 is about 8.17e-20. Since 0.2 kcal/mol is
			// 836.8 J, epsillon comes to about 6.83e-17 J.
			if (wellDepthUnitStr.StartsWith("kcal/mol"))
			{
				//convert the well depth from kcals to joules
				double wellDepthInJoules	= wellDepth * kcalTOjoules;
				double avogadroConstant = 6.02e23;
				double numberOfAtoms	= Math.Pow(realWorldSampleWidth / atomWidth, 2);
				double tipWithLayers	= numberOfAtoms * atomLayersIncluded;
				double numberOfInteractions	= tipWithLayers / avogadroConstant;
				epsillon = wellDepthInJoules * numberOfInteractions;
			}

			setSampleAndTip_RecalcValues(sample, tip);
		}

		public void setSampleAndTip_RecalcValues(Surface sample,
			Surface tip)
		{
			// Heights and depths are scaled by the same metres-per-pixel as the widths and then
			// divided by atomWidth. With the defaults the sample is 128 atoms wide and the tip is
			// 1.8e-7 / 4e-10 = 450 atoms wide.
			double tipHeightScaledInReal	= realWorldTipWidth / tip.width() * tip.height();
			double tipDepthScaledInReal		= realWorldTipWidth / tip.width() * tip.depth();

			double sampleHeightScaledInReal = realWorldSampleWidth / sample.width() * sample.height();
			double sampleDepthScaledInReal	= realWorldSampleWidth / sample.width() * sample.depth();

			this.tipWidthInAtoms			= realWorldTipWidth / atomWidth;
			this.tipHeightInAtoms			= tipHeightScaledInReal / atomWidth;
			this.tipDepthInAtoms			= tipDepthScaledInReal / atomWidth;

			this.sampleWidthInAtoms			= realWorldSampleWidth / atomWidth;
			this.sampleHeightInAtoms		= sampleHeightScaledInReal / atomWidth;
			this.sampleDepthInAtoms			= sampleDepthScaledInReal / atomWidth;
		}

		public double zComponentOfForce_TipSample(Surface sample, Surface tip)
		{
			int x, y, z;
			int xd, yd, zd;

			double zComponentForce = 0;

			// The bounds are doubles, so a count such as 3.2 gives indices 0 to 3. The six nested
			// loops cost the product of all six counts.
			for (x = 0; x < this.sampleWidthInAtoms; x++)
			{
				for (y = 0; y < this.sampleHeightInAtoms; y++)
				{
					for (z = 0; z < this.sampleDepthInAtoms; z++)
					{
						for (xd = 0; xd < this.tipWidthInAtoms; xd++)
						{
							for (yd = 0; yd < this.tipHeightInAtoms; yd++)
							{
								for (zd = 0; zd < this.tipDepthInAtoms; zd++)
								{
									if (atomsAt_AtomWidth(x, y, z, xd, yd, zd, sample, tip))
									{
										zComponentForce += zComponentOfForce_AtomWidth(x - xd, y - yd, z - zd);
									}
								}
							}
						}
					}
				}
			}

			return zComponentForce;
		}

		/// <summary>
		/// Maps the atom indices back to pixel columns and a depth threshold. A pair counts as
		/// present only when both height maps reach at least that depth. Each index is below its
		/// atom count, so the truncated pixel index stays below the surface's width or height.
		/// </summary>
		private bool atomsAt_AtomWidth(double sx, double sy, double sz, double tx, double ty, double tz, Surface sample, Surface tip)
		{
			int xSamplePixel = (int)(sx / this.sampleWidthInAtoms * sample.width());
			int ySamplePixel = (int)(sy / this.sampleHeightInAtoms * sample.height());
			double zSampleReal = (sz / this.sampleDepthInAtoms * sample.depth());	//The real-world threshold must be a double

			int xTipPixel = (int)(tx / this.tipWidthInAtoms * tip.width());
			int yTipPixel = (int)(ty / this.tipHeightInAtoms * tip.height());
			double zTipReal = (tz / this.tipDepthInAtoms * tip.depth());	//The real-world threshold must be a double

			if (sample.surfaceArray[xSamplePixel, ySamplePixel] < zSampleReal)
				return false;

			if (tip.surfaceArray[xTipPixel, yTipPixel] < zTipReal)
				return false;

			return true;
		}

		private double zComponentOfForce_AtomWidth(double xd, double yd, double zd)
		{
			// Grid offsets become metres when multiplied by atomWidth, the spacing between
			// neighbouring atoms.
			double x = xd * this.atomWidth;
			double y = yd * this.atomWidth;
			double z = zd * this.atomWidth;

			return zComponentOfForce_M(x, y, z);
		}

		private double zComponentOfForce_M(double xd, double yd, double zd)
		{
			double radius = Math.Sqrt(Math.Pow(xd, 2) + Math.Pow(yd, 2) + Math.Pow(zd, 2));
			double forceInNewtons;
			
			forceInNewtons = F(radius);

			// A pair at zero separation is one point and adds nothing.
			if (radius == 0)
				return 0;

			// The z share of the force is zd / radius, the cosine of the angle between the pair
			// direction and the z axis.
			double zRatio = zd / radius;

			return forceInNewtons * zRatio;
		}

		private double F(double radius)
		{
			// The force is -dV/dr of the potential 4 * epsillon * ((sigma/r)^12 - (sigma/r)^6): zero
			// at r = 2^(1/6) * sigma, where the potential is lowest, repulsive (positive) closer in.
			return 24 * epsillon / radius * (2 * Math.Pow(sigma / radius, 12) - Math.Pow(sigma / radius, 6));
		}
	}
}
