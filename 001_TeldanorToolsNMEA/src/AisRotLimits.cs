/*
 * Rate-of-turn bounds, with -128 meaning no rate of turn is available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisRotLimits : short
    {
        RotNotAvailable = -128,
        ExtremeLeftRot = -127,
        LeftRot = -126,
        RightRot = 126,
        ExtremeRightRot = 127
    }
}
