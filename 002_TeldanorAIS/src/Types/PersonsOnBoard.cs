namespace Teldanor.AIS.Types
{
    /// <summary>
    /// Persons on board; Total is the sum of the three groups.
    /// </summary>
    public class PersonsOnBoard
    {
        public int Crew { get; set; }
        public int Passengers { get; set; }
        public int Staff { get; set; }

        public int Total
        {
            get { return Crew + Passengers + Staff; }
        }
    }
}
