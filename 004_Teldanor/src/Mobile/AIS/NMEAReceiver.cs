using System;
using AisTransponderModule;
using ChartDll.Mobile;
 

namespace Teldanor.Mobile.AIS
{
    /// <summary>
    /// Event argument types raised by the NMEA receiver.
    /// </summary>
    public class NmeaReceivedEventArgs : EventArgs
    {
        public string NmeaSentence;
    }
    public class NmeaMessIdReceivedEventArgs : EventArgs
    {
        public string MessageId;
    }
    public class NmeaReceivedErrorEventArgs : EventArgs
    {
        public string Message;
    }
    /// <summary>
    /// The AIS service stops itself when the receiver reports that the connection is lost.
    /// </summary>
    public class NmeaReceivedStatusEventArgs : EventArgs
    {
        public TCIPCommStatus Status;
    }

}
