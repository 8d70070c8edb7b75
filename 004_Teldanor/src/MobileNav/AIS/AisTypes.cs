namespace Teldanor.MobileNav.AIS
{
	/// <summary>
	/// Rows of aisTypes.db that fill the voyage dialog's spinners; sqlite-net maps each class to
	/// the table of the same name.
	/// </summary>
	public class ShipTypeImo
	{
		public int id { get; set; }
		public string Description { get; set; }
	}

	public class ShipTypeEri
	{
		public int id { get; set; }
		public string Description { get; set; }
	}

	public class ReportingRate
	{
		public string Name { get; set; }
	}

	public class NavigationalStatus
	{
		public string Name { get; set; }
	}

	public class HazardousCargo
	{
		public string Name { get; set; }
	}

	public class Loaded
	{
		public string Name { get; set; }
	}

	public class Transponder
	{
		public string ShortName { get; set; }
	}
}
