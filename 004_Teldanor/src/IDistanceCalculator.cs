/*
 * An enum picks the distance unit, which is passed to the two interfaces that each return a
 * distance between two positions as a double.
 */
namespace Teldanor
{
	public enum DistanceType
	{
		Miles,
		Kilometers
	}

	public interface ICanCalculateDistance
	{
		double CalculateDistance(Position position1, Position position2, DistanceType distanceType1);
	}

	public interface ICanCalculateRhumbDistance
	{
		double CalculateRhumbDistance(Position position1, Position position2, DistanceType distanceType);
	}
}
