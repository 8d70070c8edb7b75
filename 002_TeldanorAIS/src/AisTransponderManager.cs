using System;
using System.Collections.Generic;
using System.Linq;
using Teldanor.AIS.Transponder;
using Teldanor.AIS.Types;

namespace Teldanor.AIS
{
    /// <summary>
    /// Handler class for management of AIS transponders
    /// </summary>
    public class AisTransponderManager
    {
        /// <summary>
        /// Event forwarding, used to signal back when this class needs to get a string of a specific language
        /// </summary>
        public event OnGetLanguage GetLanguage;
        /// <summary>
        /// Event forwarding, used to signal back when this class needs to write to other nmea strings
        /// </summary>
        public event OnWriteNmea WriteNmea;

        /// <summary>
        /// Ship types management class 
        /// </summary>
        ShipTypeManager _shipTypeManager;

        /// <summary>
        /// Reference to the active transponder
        /// </summary>
        AisTransponder _aisTransponder;

        /// <summary>
        /// Constructor
        /// </summary>
        public AisTransponderManager()
        {
            // Create and register ship type manager
            _shipTypeManager = new ShipTypeManager();
            // Language lookups from the ship type manager go through this class, so they work only
            // after a GetLanguage handler has been attached.
            _shipTypeManager.OnGetLanguage += new OnGetLanguage(_shipTypeManager_OnGetLanguage);
        }

        /// <summary>
        /// Write nmea event handler when in need to write to other nmea strings
        /// </summary>
        /// <param name="nmea">Nmea string to write</param>
        private void WriteNmeaHandler(string nmea)
        {
            // Indirect event forwarding
            WriteNmea?.Invoke(nmea);
        }

        /// <summary>
        /// Get ERI ship types
        /// </summary>
        public List<ShipType> ERIShipTypes
        {
            // Returns the manager's own list rather than a copy, so changes made by callers are
            // visible to the manager.
            get
            {
                // Return list of ERI ship types
                return _shipTypeManager.ERITypes;
            }
        }

        /// <summary>
        /// Get IMO ship types
        /// </summary>
        public List<ShipType> IMOShipTypes
        {
            get
            {
                // Return list of IMO ship types
                return _shipTypeManager.IMOTypes;
            }
        }

        /// <summary>
        /// Get/Set full transponder settings
        /// </summary>
        public TransponderData TransponderSettings
        {
            get
            {
                // Every member that needs a transponder throws AisNoTransponderException until
                // InitTransponder has created one.
                if (_aisTransponder != null)
                {
                    // Return local settings
                    return _aisTransponder.LocalData;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }

            set
            {
                if (_aisTransponder != null)
                {
                    // Update data in transponder object
                    _aisTransponder.UpdateLocalData(value);
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get/Set full remote transponder settings
        /// </summary>
        public TransponderData TransponderSettingsRemote
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return remote settings
                    return _aisTransponder.RemoteData;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
            set
            {
                if (_aisTransponder != null)
                {
                    // Update data in transponder object
                    _aisTransponder.UpdateRemoteData(value);
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get/Set the "Admin" control variable (unlocks protected data for programming)
        /// </summary>
        public bool TransponderAdminMode
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return current value
                    return _aisTransponder.AdminMode;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
            set
            {
                if (_aisTransponder != null)
                {
                    // Set new value
                    _aisTransponder.AdminMode = value;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get/Set the "Admin" password (used to unlock protected data for programming)
        /// </summary>
        public string TransponderAdminPassword
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return current value
                    return _aisTransponder.AdminPassword;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
            set
            {
                if (_aisTransponder != null)
                {
                    // Set new value
                    _aisTransponder.AdminPassword = value;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }
        
        /// <summary>
        /// Get current transponder state
        /// </summary>
        public TransponderState TransponderState
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.TransponderState;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get current SSD sync state
        /// </summary>
        public TransponderDataState TransponderSSDSync
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.ChangedSSD;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get current VSD sync state
        /// </summary>
        public TransponderDataState TransponderVSDSync
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.ChangedVSD;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get current IWWSSD sync state
        /// </summary>
        public TransponderDataState TransponderIWWSSDSync
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.ChangedIWWSSD;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get current IWWVSD sync state
        /// </summary>
        public TransponderDataState TransponderIWWVSDSync
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.ChangedIWWVSD;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }

        /// <summary>
        /// Get current transponder specific data sync state
        /// </summary>
        public TransponderDataState TransponderSpecificDataSync
        {
            get
            {
                if (_aisTransponder != null)
                {
                    // Return transponder state
                    return _aisTransponder.ChangedTransponderSpecific;
                }
                else
                {
                    // Error no transponder defined
                    throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
                }
            }
        }
        /// <summary>
        /// Event from Ship Type manager to this class that a specific language string is requested
        /// </summary>
        /// <param name="languageId">Language ID</param>
        /// <returns>Language string to user interface</returns>
        string _shipTypeManager_OnGetLanguage(int languageId)
        {
            // The event is invoked only when a handler is attached; otherwise the placeholder "??"
            // is returned.
            try
            {
                // If event handler is not null
                if (GetLanguage != null)
                {
                    // Return string value forwarding event
                    return GetLanguage(languageId);
                }
                // Return error
                return "??";
            }
            catch (Exception e)
            {
                // Any exception from the handler reaches the ship type manager wrapped as
                // AisTransponderException.
                throw new AisTransponderException("OnGetLanguage event failed", e);
            }
        }

        /// <summary>
        /// Init class instance to specific transponder type
        /// </summary>
        /// <param name="typeTransponder">Type of transponder to init (as defined in TypeOfTransponder)</param>
        public void InitTransponder(TransponderType typeTransponder)
        {
            // If there already is a transponder active with that type, do nothing
            if (this.GetActiveTransponderType() != typeTransponder)
            {
                // If there is an active transponder, de-initialize that one
                if (_aisTransponder != null)
                {
                    // De init
                    DeInitTransponder();
                }

                // Create transponder of the requested type
                switch (typeTransponder)
                {
                    // A type not listed here, including None, leaves _aisTransponder null once the
                    // previous transponder has been dropped.
                    case TransponderType.Acr_Nauticast:
                        _aisTransponder = new AisTransponderACRNauticast();
                        break;

                    case TransponderType.Saab:
                        _aisTransponder = new AisTransponderSAAB();
                        break;
                    case TransponderType.Alphatron:
                        _aisTransponder = new AisTransponderAlphatron();
                        break;

                    case TransponderType.L3Protec:
                        _aisTransponder = new AisTransponderL3Protec();
                        break;

                    case TransponderType.Furuno:
                        _aisTransponder = new AisTransponderFuruno();
                        break;
                    case TransponderType.SRT:
                        _aisTransponder = new AisTransponderSRT();
                        break;
                    case TransponderType.Kongsberg:
                        _aisTransponder = new AisTransponderKongsberg();
                        break;
                }
                // Check that a transponder object was created
                if (_aisTransponder != null)
                {
                    // Register handler to transponder for sentences
                    _aisTransponder.WriteNmeaHandler += new Teldanor.AIS.Types.OnWriteNmea(this.WriteNmeaHandler);
                }
            }
        }

        /// <summary>
        /// De-init of class when transponder type is changed or otherwise needed
        /// </summary>
        private void DeInitTransponder()
        {
            // The old transponder still has this manager's handler attached; the reference is
            // dropped, not unsubscribed.
            _aisTransponder = null;
        }

        /// <summary>
        /// Get current transponder type
        /// </summary>
        /// <returns>Transponder type (From TypeOfTransponder) or none</returns>
        public TransponderType GetActiveTransponderType()
        {
            // Matches the check at the start of InitTransponder, so asking again for the active
            // type keeps the same object and its change flags.
            if (_aisTransponder != null)
            {
                // Return transponder type
                return _aisTransponder.Type;
            }
            else
            {
                // None available
                return TransponderType.None;
            }
        }

        /// <summary>
        /// Request new polling of transponder data
        /// </summary>
        public void PollTransponderData()
        {
            if (_aisTransponder != null)
            {
                // Poll for data from transponder
                _aisTransponder.PollTransponderData();
            }
            else
            {
                // No transponder is active
                throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
            }
        }

        /// <summary>
        /// Program the current transponder 
        /// </summary>
        /// <param name="forceWrite">Force write all transponder data (SSD, VSD, IWWSSD, IWWVSD, AIQ)</param>
        public void ProgramTransponder(bool forceWrite)
        {
            if (_aisTransponder != null)
            {
                // Write settings to transponder
                _aisTransponder.Program(forceWrite);
            }
            else
            {
                // No transponder is active
                throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
            }
        }

        /// <summary>
        /// Take over all settings from the remote transponder to the local settings database
        /// </summary>
        public void TransponderSettingsTakeOverRemote()
        {
            if (_aisTransponder != null)
            {
                // Take over settings from remote transponder
                this.TransponderSettings.FromOther(TransponderSettingsRemote);
                // Signal reset of all change indicators
                _aisTransponder.ResetChanged();
            }
            else
            {
                // No transponder is active
                throw new AisNoTransponderException("Transponder not initialized - set transponder type first");
            }
        }

        /// <summary>
        /// Init ship types (that languages are loaded) - done when language strings has been loaded
        /// </summary>
        public void InitShipTypes()
        {
            // If object is defined
            if (_shipTypeManager != null)
            {
                // Call init
                _shipTypeManager.Init();
            }
        }
    }
}
