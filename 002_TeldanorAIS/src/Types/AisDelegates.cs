namespace Teldanor.AIS.Types
{
    /// <summary>
    /// Hands a finished sentence (with checksum and CR LF) on to be sent to the transponder
    /// </summary>
    public delegate void OnWriteNmea(string nmea);

    /// <summary>
    /// Fetches the text for a language id from the user interface
    /// </summary>
    public delegate string OnGetLanguage(int languageId);

    /// <summary>
    /// Signals that the AIS data has changed
    /// </summary>
    public delegate void OnChangedAisData();
}
