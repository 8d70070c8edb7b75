using Teldanor.AIS.Types;

namespace Teldanor.MobileNav.AIS
{
	/// <summary>
	/// The own vessel's static and voyage data as the voyage dialog edits it and the transponder
	/// is programmed with. Transponder is the ShortName of a Transponder row.
	/// </summary>
	public class AisVoyage
	{
		public string Transponder { get; set; }
		public int MMSI { get; set; }
		public string ENI { get; set; }
		public string CallSign { get; set; }
		public string ShipName { get; set; }
		public string ReportingRate { get; set; }
		public double Draught { get; set; }
		public double AirDraught { get; set; }
		public Teldanor.AIS.Types.NavigationalStatus NavStat { get; set; }
		public int AssistingTugs { get; set; }
		public BlueSign StatusBlueSign { get; set; }
		public int ShipTypeImo { get; set; }
		public int ShipTypeEri { get; set; }
		public Teldanor.AIS.Types.HazardousCargo HazardousCargo { get; set; }
		public LoadStatus Loaded { get; set; }
		public int Crew { get; set; }
		public int SupportingPersonnel { get; set; }
		public int Passengers { get; set; }
		public int PersonsOnBoard { get; set; }
		public string Destination { get; set; }
		public ETA ETA { get; set; }
		public double Length { get; set; }
		public double Beam { get; set; }
	}
}
