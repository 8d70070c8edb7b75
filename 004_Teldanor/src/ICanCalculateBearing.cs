/*
 * Two interfaces, each with one method that takes two positions and returns a bearing as a double.
 */
namespace Teldanor
{
	public interface ICanCalculateBearing
	{
		double CalculateBearing(Position position1, Position position2);
	}

	public interface ICanCalculateRhumbBearing
	{
		double CalculateRhumbBearing(Position position1, Position position2);
	}
}
