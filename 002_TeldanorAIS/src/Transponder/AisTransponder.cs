using System;
using System.Linq;
using Teldanor.AIS.Types;
using Teldanor.AIS.Sentences;

namespace Teldanor.AIS.Transponder
{
    /// <summary>
    /// Abstract handler class for AIS transponder for writing toward a transponder and polling
    /// </summary>
    public abstract class AisTransponder
    {
        /// <summary>
        /// Event to trigger write of nmea event, used by sentences
        /// </summary>
        public event OnWriteNmea WriteNmeaHandler;

        /// <summary>
        /// Event to trigger AIS data db to be written to any connected interface
        /// </summary>
        public event OnChangedAisData ChangedAisData;

        /// <summary>
        /// Public transponder state
        /// </summary>
        public TransponderState TransponderState { get; set; }

        /// <summary>
        /// Mark if SSD data is NOT in sync between the local and remote transponder data
        /// </summary>
        public TransponderDataState ChangedSSD { get; set; }
        /// <summary>
        /// Mark if VSD data is NOT in sync between the local and remote transponder data
        /// </summary>
        public TransponderDataState ChangedVSD { get; set; }
        /// <summary>
        /// Mark if IWWSSD data is NOT in sync between the local and remote transponder data
        /// </summary>
        public TransponderDataState ChangedIWWSSD { get; set; }
        /// <summary>
        /// Mark if IWWIVD data is NOT in sync between the local and remote transponder data
        /// </summary>
        public TransponderDataState ChangedIWWVSD { get; set; }
        /// <summary>
        /// Mark if AIQ specific is NOT in sync between the local and remote transponder data
        /// </summary>
        public TransponderDataState ChangedTransponderSpecific { get; set; }

        /// <summary>
        /// Should any transponder data be programmed in Admin Mode (SSD, VSD)
        /// </summary>
        public bool AdminMode { get; set; }
        /// <summary>
        /// Password used together with AdminMode
        /// </summary>
        public string AdminPassword { get; set; }

        /// <summary>
        /// Remote transponder data
        /// </summary>
        public TransponderData RemoteData { get; set; }
        /// <summary>
        /// Local transponder settings
        /// </summary>
        public TransponderData LocalData { get; set; }
        /// <summary>
        /// Timestamp of last remote data update
        /// </summary>
        public DateTime RemoteDataLastUpdate { get; set; }
        /// <summary>
        /// Timestamp of last local data update
        /// </summary>
        public DateTime LocalDataLastUpdate { get; set; }

        /// <summary>
        /// Type this transponder is representing
        /// </summary>
        public TransponderType Type { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AisTransponder()
        {
            // Starts in OK so that Program only moves the state to SyncRequired while a write is
            // actually in progress.
            TransponderState = TransponderState.OK;
            // All five change indicators start as Ready, so a Program call made before any update
            // writes nothing unless forceWrite is set.
            ResetChanged();
            AdminPassword = "";
            // MinValue marks that no update has happened yet; both timestamps are set to
            // DateTime.Now only by UpdateLocalData and UpdateRemoteData.
            RemoteDataLastUpdate = DateTime.MinValue;
            LocalDataLastUpdate = DateTime.MinValue;
            Type = TransponderType.None;
            // Both data objects exist from construction on, because the update methods compare
            // against LocalData and copy into these instances with FromOther instead of replacing
            // them.
            RemoteData = new TransponderData();
            LocalData = new TransponderData();
            AdminMode = false;
        }

        /// <summary>
        /// Write VSD data to transponder
        /// </summary>
        protected abstract void WriteVSD();
        /// <summary>
        /// Write SSD data to transponder
        /// </summary>
        protected abstract void WriteSSD();
        /// <summary>
        /// Write IWW SSD data to transponder
        /// </summary>
        protected abstract void WriteIWWSSD();
        /// <summary>
        /// Write IWW VSD data to transponder
        /// </summary>
        protected abstract void WriteIWWVSD();
        /// <summary>
        /// Write device specific data to transponder
        /// </summary>
        protected abstract void WriteTransponderSpecific();
        /// <summary>
        /// Write device admin password
        /// </summary>
        protected abstract void WritePassword();
        /// <summary>
        /// To be run before any AIS data is written to the transponder
        /// </summary>
        protected abstract void PreWrite();
        /// <summary>
        /// To be run after any AIS data has been written to the transponder
        /// </summary>
        protected abstract void PostWrite();

        /// <summary>
        /// Request polling of data from transponder
        /// </summary>
        public abstract void PollTransponderData();

        /// <summary>
        /// Reset all change indicators to state "ready"
        /// </summary>
        public void ResetChanged()
        {
            // Called after a successful Program and after taking over remote settings; at that
            // point local and remote data are treated as in step.
            ChangedSSD = TransponderDataState.Ready;
            ChangedVSD = TransponderDataState.Ready;
            ChangedIWWSSD = TransponderDataState.Ready;
            ChangedIWWVSD = TransponderDataState.Ready;
            ChangedTransponderSpecific = TransponderDataState.Ready;
        }

        /// <summary>
        /// Compare and update changed indicator and update local data
        /// </summary>
        /// <param name="settings">New settings compare to old and set to local</param>
        public void UpdateLocalData(TransponderData settings)
        {
            try
            {
                // The timestamp is set before any comparison, so it moves forward even when
                // nothing differs or when a comparison throws.
                LocalDataLastUpdate = DateTime.Now;
                // Do comparison of local data
                if (!LocalData.CompareSSD(settings))
                {                   
                    // Settings have changed and need to be written
                    if (ChangedSSD == TransponderDataState.RemoteChanged)
                    {
                        // Both local and remote data have changed
                        ChangedSSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that local settings have changed
                        ChangedSSD = TransponderDataState.LocalChanged;
                    }
                }
                
                // Each group is compared and flagged on its own, so several groups can change
                // state in one call.
                if (!LocalData.CompareVSD(settings))
                {                    
                    // Settings have changed and need to be written
                    if (ChangedVSD == TransponderDataState.RemoteChanged)
                    {
                        // Both local and remote data have changed
                        ChangedVSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that local settings have changed
                        ChangedVSD = TransponderDataState.LocalChanged;
                    }
                }
                
                if (!LocalData.CompareIWWSSD(settings))
                {                    
                    // Settings have changed and need to be written
                    if (ChangedIWWSSD == TransponderDataState.RemoteChanged)
                    {
                        // Both local and remote data have changed
                        ChangedIWWSSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that local settings have changed
                        ChangedIWWSSD = TransponderDataState.LocalChanged;
                    }
                }
                
                if (!LocalData.CompareIWWVSD(settings))
                {                    
                    // Settings have changed and need to be written
                    if (ChangedIWWVSD == TransponderDataState.RemoteChanged)
                    {
                        // Both local and remote data have changed
                        ChangedIWWVSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that local settings have changed
                        ChangedIWWVSD = TransponderDataState.LocalChanged;
                    }
                }
                
                // The comparisons run against LocalData before it is overwritten below; copying
                // first would make every comparison equal and no flag would change.
                if (!LocalData.CompareTransponderSpecific(settings))
                {                   
                    // Settings have changed and need to be written
                    if (ChangedTransponderSpecific == TransponderDataState.RemoteChanged)
                    {
                        // Both local and remote data have changed
                        ChangedTransponderSpecific = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that local settings have changed
                        ChangedTransponderSpecific = TransponderDataState.LocalChanged;
                    }
                }

                // Copies into the existing LocalData instance, so callers holding a reference to
                // LocalData see the new values.
                LocalData.FromOther(settings);
            }
            catch (Exception e)
            {
                // Any failure, including a null settings argument, is wrapped; flags already
                // changed above for earlier groups stay changed.
                throw new AisTransponderException("Could not update transponder local info", e);
            }
        }

        /// <summary>
        /// Compare and update changed indicator and update remote data
        /// </summary>
        /// <param name="settings">New settings compare to local and set to remote</param>
        public void UpdateRemoteData(TransponderData settings)
        {
            try
            {
                // Remote data is compared with LocalData and not with the old RemoteData, so a
                // remote reply that equals the local settings leaves the flag untouched, even when
                // it was LocalChanged.
                RemoteDataLastUpdate = DateTime.Now;
                // Do comparison of local data
                if (!LocalData.CompareSSD(settings))
                {                    
                    // Remote data differs from local settings
                    if (ChangedSSD == TransponderDataState.LocalChanged)
                    {
                        // Both local and remote data have changed
                        ChangedSSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that remote data has changed
                        ChangedSSD = TransponderDataState.RemoteChanged;
                    }
                }
                
                if (!LocalData.CompareVSD(settings))
                {                   
                    // Remote data differs from local settings
                    if (ChangedVSD == TransponderDataState.LocalChanged)
                    {
                        // Both local and remote data have changed
                        ChangedVSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that remote data has changed
                        ChangedVSD = TransponderDataState.RemoteChanged;
                    }
                }
                
                if (!LocalData.CompareIWWSSD(settings))
                {                    
                    // Remote data differs from local settings
                    if (ChangedIWWSSD == TransponderDataState.LocalChanged)
                    {
                        // Both local and remote data have changed
                        ChangedIWWSSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that remote data has changed
                        ChangedIWWSSD = TransponderDataState.RemoteChanged;
                    }
                }
                
                if (!LocalData.CompareIWWVSD(settings))
                {                 
                    // Remote data differs from local settings
                    if (ChangedIWWVSD == TransponderDataState.LocalChanged)
                    {
                        // Both local and remote data have changed
                        ChangedIWWVSD = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that remote data has changed
                        ChangedIWWVSD = TransponderDataState.RemoteChanged;
                    }
                }
                
                // A group already marked Changed stays Changed, because only LocalChanged is
                // promoted and every other non-Ready state is set to RemoteChanged.
                if (!LocalData.CompareTransponderSpecific(settings))
                {                    
                    // Remote data differs from local settings
                    if (ChangedTransponderSpecific == TransponderDataState.LocalChanged)
                    {
                        // Both local and remote data have changed
                        ChangedTransponderSpecific = TransponderDataState.Changed;
                    }
                    else
                    {
                        // Indicate that remote data has changed
                        ChangedTransponderSpecific = TransponderDataState.RemoteChanged;
                    }
                }

                // Copies into the existing RemoteData instance after all the flags have been
                // settled.
                RemoteData.FromOther(settings);
            }
            catch (Exception e)
            {
                throw new AisTransponderException("Could not update transponder remote info", e);
            }
        }

        /// <summary>
        /// Write nmea string as string to transponder
        /// </summary>
        /// <param name="nmeaString">Nmea as string</param>
        /// <param name="addChecksum">True if checksum should be added to string (used by all but proprietary Furuno)</param>
        public void WriteNmea(string nmeaString, bool addChecksum)
        {
            // With addChecksum false the string goes out exactly as given, so the caller must
            // supply any terminator itself.
            if (addChecksum == true)
            {
                // Signs excluded from checksum calculations
                // $ = 0x24 = 36
                // ! = 0x21 = 33
                // <CR> = 0x0D = 13
                // <LF> = 0x0A = 10
                // * = 0x2A = 42
                char c;
                // The checksum is an XOR of characters, so it always fits in one byte and prints
                // as two hex digits; for example "$AIAIQ,LRF" becomes "$AIAIQ,LRF*hh\r\n".
                int checkSum = 0;
                // XOR all characters not excluded
                for (int i = 0; i < nmeaString.Length; i++)
                {
                    c = nmeaString[i];
                    // The whole string is scanned, so the input must not already contain a
                    // checksum or a line ending.
                    if (c != '$' && c != '!' && c != '\n' && c != '\r' && c != '*')
                    {
                        // A char widened to int; the characters in these sentences are below 0x80,
                        // so the result stays within 0..0xFF.
                        checkSum ^= c;
                    }
                }
                // Add checksum to string
                nmeaString += (("*" + String.Format("{0:X2}", checkSum) + "\r\n"));
            }
            // Send string up
            WriteNmeaHandler?.Invoke(nmeaString);
        }

        /// <summary>
        /// Program all data to transponder
        /// </summary>
        /// <param name="forceWrite">Force write all transponder data (SSD, VSD, IWWSSD, IWWVSD, AIQ) (default = false)</param>
        public void Program(bool forceWrite = false)
        {
            try
            {
                // Check if any data should be written
                if (ChangedSSD != TransponderDataState.Ready ||
                    ChangedVSD != TransponderDataState.Ready ||
                    ChangedIWWSSD != TransponderDataState.Ready ||
                    ChangedIWWVSD != TransponderDataState.Ready ||
                    ChangedTransponderSpecific != TransponderDataState.Ready ||
                    forceWrite == true)
                {
                    // SyncRequired is visible to readers only during the write; every path out of
                    // this block sets the state back to OK.
                    TransponderState = TransponderState.SyncRequired;
                    // Signal to transponder that write is to be performed
                    PreWrite();
                    // Check if any transponder specific data should be written
                    if (ChangedTransponderSpecific != TransponderDataState.Ready || forceWrite == true)
                    {
                        // Device-specific data is written first, before SSD and VSD, after
                        // PreWrite has signalled the start of the write.
                        WriteTransponderSpecific();
                    }
                    // Check if SSD data should be written
                    if (ChangedSSD != TransponderDataState.Ready || forceWrite == true)
                    {
                        WriteSSD();
                    }
                    // Check if VSD data should be written
                    if (ChangedVSD != TransponderDataState.Ready || forceWrite == true)
                    {
                        WriteVSD();
                    }
                    // The IWW groups are skipped entirely when inland mode is off, but
                    // ResetChanged below still clears their flags.
                    if (LocalData.InlandMode == true)
                    {
                        // Check if IWWVSD data should be written
                        if (ChangedIWWVSD != TransponderDataState.Ready || forceWrite == true)
                        {
                            WriteIWWVSD();
                        }
                        // Check if IWWSSD data should be written
                        if (ChangedIWWSSD != TransponderDataState.Ready || forceWrite == true)
                        {
                            WriteIWWSSD();
                        }
                    }
                    // Signal to transponder that write is to be completed
                    PostWrite();
                    TransponderState = TransponderState.OK;
                    // Flags are cleared only after PostWrite succeeds; an exception leaves them
                    // set, so the next Program retries the same groups.
                    ResetChanged();
                }

            }
            catch (Exception e)
            {
                // After a failure the state is set back to OK, not left at SyncRequired; the
                // pending flags still show that data was not written.
                TransponderState = TransponderState.OK;
                throw new AisTransponderException("Error writing to transponder", e);
            }
        }

        /// <summary>
        /// Signal that AIS data has changed
        /// </summary>
        private void AisDataChanged()
        {
            if (ChangedAisData != null)
            {
                // The handler list is copied neither here nor anywhere else, so only the null
                // check guards the call.
                ChangedAisData();
            }
        }
    }
}
