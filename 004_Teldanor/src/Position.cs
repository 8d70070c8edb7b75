namespace Teldanor
{
	/// <summary>
	/// A position in degrees, as the bearing and distance calculations take it.
	/// </summary>
	public class Position
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}
	}
}
