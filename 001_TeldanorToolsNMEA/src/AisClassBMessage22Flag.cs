/*
 * Class B flag telling whether frequency management through message 22 is supported.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisClassBMessage22Flag : byte
    {
        NoFrequencyManagement = 0,
        FrequencyManagementThroughMessage22 = 1
    }
}
