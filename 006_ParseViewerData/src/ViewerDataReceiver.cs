/*
 * Polls the viewer every three seconds on a timer and keeps the latest ViewerData. It raises
 * DataReceived for a good reply and TimeOutHandler when fetches keep failing. A lock on the shared
 * ParseViewerData instance makes timer polls and SetScreenDimension fetch one at a time. Nothing
 * is fetched until ViewerAddress is set.
 */
using System;
using System.Timers;

namespace ParseViewerData
{
    public class ViewerDataReceiver
    {

        public event EventHandler DataReceived;
        public event EventHandler TimeOutHandler;
        ParseViewerData _parseViewerData = new ParseViewerData();
        /// <summary>
        /// The interval is in milliseconds, and the timer keeps firing until stopped.
        /// </summary>
        Timer _timer = new Timer(3000);
        DateTime lastreceived;
        private int _width;
        private int _height;
        private string _viewerAddress;
        private ViewerData _viewerData;

        public string ViewerAddress
        {
            get { return _viewerAddress; }
            set
            {
                _viewerAddress = value;
                // Backdating by the timeout makes the first failed fetch at a new address raise
                // TimeOutHandler at once, rather than after a full minute.
                lastreceived = DateTime.Now.AddSeconds(-_timeOut);
                _parseViewerData.ViewerAddress = _viewerAddress;
            }
        }

        private int _timeOut = 60;
        public ViewerDataReceiver()
        {
            _timeOut = 60;
            lastreceived = DateTime.Now.AddSeconds(-_timeOut);
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            _timer.Start();
        }

        public void SetScreenDimension(int width, int height)
        {
            // The timer is stopped, and a poll already running is waited for, so a poll for the old
            // size does not run while this one fetches for the new size.
            _timer.Stop();
            lock (_parseViewerData)
            {
                _width = width;
                _height = height;
                GetViewerData();
            }
            _timer.Start();
        }
        void _timer_Elapsed(object sender, EventArgs e)
        {
            // Elapsed can fire again while a slow fetch still runs; the lock makes the later call
            // wait instead of fetching at the same time.
            lock (_parseViewerData) GetViewerData();

        }

        private void GetViewerData()
        {
            if (!string.IsNullOrEmpty(_viewerAddress))
            {
                _viewerData = _parseViewerData.GetViewerData(_width, _height);
                // Only a good snapshot resets the timeout clock; a failed fetch counts toward the
                // timeout.
                if (_viewerData.Status == Status.Succes)
                {
                    lastreceived = DateTime.Now;
                    // Handlers receive the ViewerData itself as sender, not this receiver.
                    if (DataReceived != null && _viewerData.ChartInfo.Width == _width && _viewerData.ChartInfo.Height == _height)
                        DataReceived(_viewerData, new EventArgs());
                }
                else
                {
                    // If the last success was at t, failures before t+60s stay silent. The first
                    // failure at or after t+60s raises TimeOutHandler and restarts the window, so
                    // repeated failures raise it about once a minute.
                    if (lastreceived.AddSeconds(_timeOut) <= DateTime.Now)
                    {
                        lastreceived = DateTime.Now;
                        if (TimeOutHandler != null) TimeOutHandler(this, new EventArgs());
                    }
                }
            }
        }

        public ViewerData ViewerData
        {
            get { return _viewerData; }
        }
    }
}
