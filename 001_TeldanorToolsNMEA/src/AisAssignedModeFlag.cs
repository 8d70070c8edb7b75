/*
 * Flag telling whether the station runs autonomously or in assigned mode.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisAssignedModeFlag : byte
    {
        AutonomousAndContinuousMode = 0,
        AssignedMode = 1
    }
}
