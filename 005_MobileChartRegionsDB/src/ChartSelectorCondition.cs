/*
 * Holds an optional course over ground: a cog of -999 turns UseCourse off and leaves Cog at 0.
 */
namespace Mobile.ChartRegionsDB
{
    public class ChartSelectorCondition
    {

        public bool UseCourse { get; set; }
        public double Cog { get; set; }

        public ChartSelectorCondition(double cog)
        {
            // Only the exact value -999 disables the course; any other number, negative ones
            // included, is stored and used.
            if (cog == -999)
            {
                UseCourse = false;
            }
            else
            {
                UseCourse = true;
                Cog = cog;
            }



        }
    }
}
