/*
 * Replays a recorded track of positions on a timer, to stand in for a live GPS feed. LoadData
 * parses Position elements from XML and appends one Positie per element to posItems. StartSim
 * starts the timer at Interval. Each tick copies the position at the pointer into CurrPos,
 * advances the pointer and raises PosChanged; once the pointer passes the end, the timer stops.
 * The pointer can be moved by step or by percentage at any time, so the replay can jump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using Teldanor.Mobile.Common;

namespace Teldanor.Mobile.Simulation
{
    public class GPSSim
    {

        #region properties

        public bool SimActive
        {
            get { return _simActive; }
            set { _simActive = value; }
        }

        /// <summary>
        /// Get or set the interval of the GPS updates
        /// </summary>
        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        private bool _simActive = false;

        public Positie CurrPos
        {
            get{
                return currPos;
            }
        }
        private int interval = 2000;

        public bool Status
        {
            get { return status;}    
        }

        public int SimStepPostion
        {
            get{
                return currPointer;
            }
        }
        public double SimPercentage{
            get{
                // Uses integer arithmetic before the result becomes a double: with 3 of 8 done,
                // 300/8 gives 37, not 37.5. With no positions loaded, this throws
                // DivideByZeroException.
                return ((currPointer )*100/ posItems.Count);
            }
        }

        #endregion

        #region events

        public event PosChangedEventHandler PosChanged;
        /// <summary>
        /// Subscribers get plain EventArgs and read the new position from CurrPos.
        /// </summary>
        protected virtual void OnPosChanged( EventArgs e)
        {
            if (PosChanged != null)
                PosChanged(this, e);

        }
        #endregion


        private bool status;
        private Timer _timer;
        private int currPointer;

        private Positie currPos = null; 


        public List<Positie> posItems = new List<Positie>();



        #region constructor, destructors

        public GPSSim()
        {
            _timer = new Timer();
            // Elapsed on a System.Timers.Timer without a synchronizing object runs on a
            // thread-pool thread, so PosChanged handlers run off the UI thread.
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);

        }

        #endregion

        #region Methods

        public void StartSim()
        {
            status = true;
            // Interval is only copied into the timer here, so changing it during a run takes
            // effect only at the next StartSim.
            _timer.Interval = interval;
            _timer.Enabled = status;
        }

        public void MovePointerToStep( int step)
        {
            // The step is not range-checked; a value at or beyond Count makes the next tick stop
            // the simulation.
            currPointer = step;
        }
        public void MovePointerToPercent(int percent)
        {
            // For example, 10 positions at 50 percent gives pointer 5. At 100 percent the pointer
            // equals Count, so the next tick ends the run.
            currPointer = posItems.Count * percent / 100;
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Past the last position the replay ends.
            if (currPointer >= posItems.Count)
            {
                StopSim();
                return;
            }
            // The pointer is advanced after reading, so SimStepPostion reports the index of the
            // next position to play.
            currPos = posItems[currPointer];
            currPointer++;
            OnPosChanged(new EventArgs());
        }

        public void StopSim()
        {
            status = false;
            _timer.Enabled = status;
        }

        public void LoadData(StreamReader data)
        {
            // DTDs are ignored and no resolver is set, so no external entities or DTDs are fetched
            // while parsing.
            XDocument xdoc = XDocument.Load(XmlReader.Create(data, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));

            // The string converts to an XName with no namespace, so only Position elements outside
            // any namespace match. The child switch below compares LocalName, so child names match
            // whatever their namespace.
            List<XElement> posList = xdoc.Descendants().Where(pos => pos.Name == "Position").ToList();

            Positie tmpPos;
            foreach (XElement pos in posList)
            {
                tmpPos = new Positie();
                foreach (XElement tmp in pos.Elements())
                {
                    switch (tmp.Name.LocalName)
                    {
                        case "Latitude":
                            // Invariant culture makes a value like "52.1" parse with a decimal
                            // point whatever the device locale is.
                            tmpPos.Lat = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Longitude":
                            tmpPos.Lon = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        case "CourseOverGround":
                            tmpPos.Cog = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        case "SpeedOverGround":
                            tmpPos.Sog = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Heading":
                            tmpPos.Heading = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        case "RateOfTurn":
                            tmpPos.Rot = Double.Parse(tmp.Value, CultureInfo.InvariantCulture);
                            break;
                        // Unknown child elements are skipped, and any field whose element is
                        // missing keeps its value from the new Positie.
                        default:
                            break;
                    }
                }
                // Positions are appended, so a second LoadData adds to the existing track and
                // leaves the pointer where it was.
                posItems.Add(tmpPos);
            }
        }

        #endregion
    }
}
