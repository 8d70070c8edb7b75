namespace Teldanor.AIS.Types
{
    /// <summary>
    /// SyncRequired while a write to the transponder is in progress
    /// </summary>
    public enum TransponderState
    {
        OK,
        SyncRequired
    }

    /// <summary>
    /// Sync state of one data group between the local settings and the transponder
    /// </summary>
    public enum TransponderDataState
    {
        Ready,
        LocalChanged,
        RemoteChanged,
        Changed
    }

    /// <summary>
    /// Supported transponders. The spellings of one device are equal values.
    /// </summary>
    public enum TransponderType
    {
        None = 0,
        Acr_Nauticast = 1,
        acrNauticast = Acr_Nauticast,
        NauticastTransponder = Acr_Nauticast,
        Saab = 2,
        SaabTransponder = Saab,
        SRT = 3,
        SRTTransponder = SRT,
        Kongsberg = 4,
        KongsbergTransponder = Kongsberg,
        Alphatron = 5,
        L3Protec = 6,
        Furuno = 7
    }
}
