namespace Teldanor.Tools.NMEA {
    /// <summary>
    /// <STBD-POS-REP> Report of the SAR aircraft position ( X- and Y position telegram)
    /// </summary>
    public class AisMessage_9 : ACourseSpeedMessage {
        #region properties
        /// <summary>
        /// Communications state. By means of the communication state are allocated TDMA slots (Base station) reported with increments. When increment value is 0, the slot is reported once per frame, when increment is 1 every second frame etc. See also message type 20. Unit slot numbers.
        /// </summary>
        public int CommunicationState { get; set; }
        /// <summary>
        /// Communication state selector flag. From the spreadsheet the students should decided whether the communication state is coded or if time of day is coded.
        /// 	0 = SOTDMA communication state
        /// 	1= ITDMA communication state
        /// </summary>
        public AisCommunicationStateSelectorFlag CommunicationStateSelectorFlag { get; set; }
        /// <summary>
        /// RAIM (Receiver Autonomous Integrity Monitoring) flag of electronic position fixing device; 0 = RAIM not in use = default; 1 = RAIM in use.  On intermediate levels in the reference system it is necessary to recognize if the student is using integrity monitoring control or not.
        /// 0 = RAIM not in use = default
        /// 1 = RAIM in use
        /// </summary>
        public AisRAIMFlag RaimFlag { get; set; }
        /// <summary>
        /// Assigned-mode flag: 0 = Station operating in autonomous and continuous mode = default; 1 = Station operating in assigned mode. The Assigned-mode has priority over the Autonomous mode. (And it needs some knowledge about internal formats and communication means.) On level C the students have to respond in SOTDMA broadcasts message type 20.
        /// 	0 = Station operating in autonomous and continuous mode = default
        /// 	1 = Station operating in assigned mode
        /// </summary>
        public AisAssignedModeFlag AssignedModeFlag { get; set; }
        /// <summary>
        /// Data terminal ready (0 = available, 1 = not available = default) (see §5.3.1)
        /// </summary>
        public AisDTEFlag Dte { get; set; }
        /// <summary>
        /// Inclination sensor flag
        /// 	0 = sensor not in use
        /// 	1 = sensor in use
        /// </summary>
        public AltitudeSensor AltitudeSensor { get; set; }
        /// <summary>
        /// UTC Time of day. Time when the position and inclination telegram was recorded. 
        /// Binary representation of UTC seconds in a UTC day (0…59). See recommendation in students spreadsheet 
        /// about time synchronization in ships to avoid messages with similar time stamps.
        /// </summary>
        public int TimeStamp { get; set; }
        /// <summary>
        /// Position accuracy:
        /// Sensors by now have to be differential if some extra accuracy to be demanded then a real maritime system is simulated.
        /// 	1 = High:   Sub-decimetre fix possible (E.g. Real Time Kinematics = RTK) = default
        /// 	0 = Low = Regular. 10 m resolution.
        /// </summary>
        public AisPositionAccuracy PositionAccuracy { get; set; }
        /// <summary>
        /// Altitude (QNH) in meters above mean sea level (ASL). (4094 values) (+++ Dlog 51)
        /// </summary>
        public ushort Altitude { get; set; }

        /// <summary>
        /// Speed over ground in whole knots
        /// </summary>
        public override float Sog {
            get { return this.AisSog; }
        }
        #endregion

        #region ctor
        /// <summary>
        /// creates an empty AisMessage 9
        /// </summary>
        public AisMessage_9()
            : base() {
        }
        #endregion

        /// <summary>
        /// SAR aircraft report. The layout matches messages 1 to 3 from bit 50 onward, except that
        /// altitude replaces status and rate of turn at bits 38..49. Bits 135..141 and 143..145 are
        /// skipped.
        /// </summary>
        public static AisMessage_9 Parse(byte[] msgBytes) {
            AisMessage_9 m = new AisMessage_9();

            // The 12-bit altitude gives 4096 possible values, read unsigned.
            m.Altitude = (ushort)StringHelper.GetUInt(msgBytes, 38, 49);
            m.AisSog = (ushort)StringHelper.GetUInt(msgBytes, 50, 59);
            m.PositionAccuracy = (AisPositionAccuracy)StringHelper.GetUInt(msgBytes, 60, 60);
            // Longitude and latitude are signed raw values with the same widths as the class A
            // position report.
            m.AisLongitude = StringHelper.GetInt(msgBytes, 61, 88);
            m.AisLatitude = StringHelper.GetInt(msgBytes, 89, 115);
            m.AisCog = (ushort)StringHelper.GetUInt(msgBytes, 116, 127);
            // TimeStamp is the 6-bit UTC second field and is stored here as an int, while message
            // 1 to 3 stores it as a byte.
            m.TimeStamp = (int)StringHelper.GetUInt(msgBytes, 128, 133);
            m.AltitudeSensor = (AltitudeSensor)StringHelper.GetUInt(msgBytes, 134, 134);
            m.Dte = (AisDTEFlag)StringHelper.GetUInt(msgBytes, 142, 142);
            m.AssignedModeFlag = (AisAssignedModeFlag)StringHelper.GetUInt(msgBytes, 146, 146);
            m.RaimFlag = (AisRAIMFlag)StringHelper.GetUInt(msgBytes, 147, 147);
            // In this layout the selector flag is at a fixed bit 148, unlike message 26 where its
            // position depends on how many data slots are present.
            m.CommunicationStateSelectorFlag = (AisCommunicationStateSelectorFlag)StringHelper.GetUInt(msgBytes, 148, 148);
            m.CommunicationState = (int)StringHelper.GetUInt(msgBytes, 149, 167);

            return m;
        }
    }
}
