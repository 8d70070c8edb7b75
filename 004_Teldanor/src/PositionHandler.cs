/*
 * Wraps GpsConst's great-circle and rhumb-line solvers behind the four calculation interfaces.
 * Each method passes both positions' latitude and longitude and keeps one of the solver's out
 * values. ToUnit is the one place where the unit is chosen.
 */
using Teldanor.Ecdis.Primitives;

namespace Teldanor
{
	/// <summary>
	/// Distances (km, or statute miles) and bearings (degrees) between two positions, on the
	/// 6371 km sphere of GpsConst.
	/// </summary>
	public class PositionHandler : ICanCalculateBearing, ICanCalculateRhumbBearing, ICanCalculateDistance, ICanCalculateRhumbDistance
	{
		private const double KilometersPerMile = 1.609344;

		/// <summary>
		/// Great-circle distance.
		/// </summary>
		public double CalculateDistance(Position position1, Position position2, DistanceType distanceType1)
		{
			double distance, startBearing, endBearing;
			// Each call solves the whole great circle, so asking for the distance and the bearing
			// of the same pair runs the solver twice.
			GpsConst.CalculateGreatCircle(position1.Latitude, position1.Longitude, position2.Latitude, position2.Longitude, out distance, out startBearing, out endBearing);
			return ToUnit(distance, distanceType1);
		}

		public double CalculateRhumbDistance(Position position1, Position position2, DistanceType distanceType)
		{
			double distance, bearing;
			GpsConst.CalculateRhumbLine(position1.Latitude, position1.Longitude, position2.Latitude, position2.Longitude, out distance, out bearing);
			return ToUnit(distance, distanceType);
		}

		/// <summary>
		/// Initial great-circle bearing from position1 to position2.
		/// </summary>
		public double CalculateBearing(Position position1, Position position2)
		{
			double distance, startBearing, endBearing;
			GpsConst.CalculateGreatCircle(position1.Latitude, position1.Longitude, position2.Latitude, position2.Longitude, out distance, out startBearing, out endBearing);
			// This is the heading at position1. Example: from 50°N 0°E to 50°N 10°E it is about
			// 86°, and the heading turns along the way toward endBearing.
			return startBearing;
		}

		public double CalculateRhumbBearing(Position position1, Position position2)
		{
			double distance, bearing;
			GpsConst.CalculateRhumbLine(position1.Latitude, position1.Longitude, position2.Latitude, position2.Longitude, out distance, out bearing);
			// A rhumb line keeps one bearing throughout: 50°N 0°E to 50°N 10°E gives 90°, against
			// about 86° for the great-circle start.
			return bearing;
		}

		private static double ToUnit(double kilometers, DistanceType distanceType)
		{
			// Any DistanceType other than Miles passes the kilometres through unchanged. With
			// Miles, 100 km becomes about 62.14.
			return distanceType == DistanceType.Miles ? kilometers / KilometersPerMile : kilometers;
		}
	}
}
