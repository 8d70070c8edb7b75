/*
 * Carries one AIS vessel report to event handlers: user id, position, COG and SOG, call sign,
 * destination, IMO number, name and ship type code, all set by the sender.
 */
using System;
using Teldanor.Mobile.AIS;

namespace Teldanor.MobileNav.Service
{
    #region AisServiceEventArgs
    public class AisServiceEventArgs : EventArgs
    {

        public string UserId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Cog { get; set; }

        public double Sog { get; set; }

        public string CallSign { get; set; }

        public string Destination { get; set; }

        public string ImoNumber { get; set; }

        public string Name { get; set; }

        public byte TypeOfShip { get; set; }
    }
    #endregion
}
