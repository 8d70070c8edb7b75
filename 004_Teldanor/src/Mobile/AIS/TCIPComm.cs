/*
 * Keeps a TCP client link to Host and Port and turns the bytes read from it into NMEA sentences,
 * each raised through NmeaReceived. Connect must succeed before ReceiveData or Send is called.
 * ReceiveData then blocks in a polling loop on the calling thread until bEndRead is set, so a
 * caller that must not block runs it on its own thread. Quit and DisConnect set that flag from
 * outside to stop the loop at its next pass. The loop also stops itself after about ten seconds
 * without data, or when the link is down after an error. Connect and read failures are reported
 * through Status and TCIPCommError instead of being thrown.
 */
using System;
using System.Text;
using System.Net.Sockets;
using Android.OS;

namespace Teldanor.Mobile.AIS
{
    public class TCIPComm
    {
        public event NmeaReceivedHandler NmeaReceived = null;
        public event TCIPCommErrorHandler TCIPCommError = null;
        public event TCIPCommStatusHandler TCIPStatusChanged = null;

        TcpClient client;
        NetworkStream stream;
        /// <summary>
        /// Exit flag of the ReceiveData loop; Quit, DisConnect and the loop itself set it to true.
        /// </summary>
        bool bEndRead;
        /// <summary>
        /// Counts consecutive 100 ms polls that found no data; any successful read resets it to
        /// zero.
        /// </summary>
        int noDataAvailable;
        public int Port { get; set; }
        public string Host { get; set; }
        public TCIPCommStatus Status { get; set; }
        /// <summary>
        /// Only its Length of 1024 is used, to size each read buffer in ReceiveData.
        /// </summary>
        byte[] datalength = new byte[1024];

        public TCIPComm()
        {
        }

        internal void Close()
        {
        }

        public bool Connect()
        {
            try
            {
                // This constructor resolves the host and connects synchronously, so a refused or
                // unresolvable address throws into the catch below. Status is left unchanged on
                // success; ReceiveData sets cmOK.
                client = new TcpClient(Host, Port);
                if (client.Connected == true)
                {
                    bEndRead = false;
                    return true;
                }
                else
                {
                    bEndRead = true;
                    return false;
                }

            }
            catch (Exception ex)
            {
                Status = TCIPCommStatus.cmError;
                if (TCIPCommError != null)
                    TCIPCommError(this, new TCIPCommErrorEventArgs { Message = ex.Message });
            }
            return false;
        }

        public void DisConnect()
        {
            // Set first so a running ReceiveData loop leaves at its next check; a read already
            // under way may instead fail on the closed stream and go to its catch.
            bEndRead = true;
            if (stream != null)
            {
                // Close everything.
                stream.Flush();
                stream.Close();
            }
            if (client != null)
            {
                client.Close();
            }
        }

        internal void Send(string line)
        {
            // The stream is fetched from the client on each call, so this works even before
            // ReceiveData has stored one; it throws, uncaught, if Connect has not produced a
            // connected client.
            NetworkStream stream = client.GetStream();

            byte[] data = System.Text.Encoding.ASCII.GetBytes(line);
            // ASCII encoding gives one byte per character, so line.Length equals data.Length; no
            // line ending is added, so the caller must include it.
            stream.Write(data, 0, line.Length);
            stream.Flush();
        }

        public void Quit()
        {
            // Only sets the flag; the loop notices it after its current read or its 100 ms sleep.
            bEndRead = true;
        }

        public void ReceiveData()
        {
            Status = TCIPCommStatus.cmOK;
            string sentence = "";
            noDataAvailable = 0;

            bEndRead = false;
            // A prior Quit or DisConnect has no effect once this starts, because bEndRead is reset
            // to false here. A link closed meanwhile ends the read at once.
            try { stream = client.GetStream(); }
            catch (Exception) { return; }

            while (bEndRead == false)
            {

                if (stream.CanRead == true)
                {
                    try
                    {
                        if (stream.DataAvailable)
                        {
                            byte[] data = new byte[datalength.Length];
                            int number = stream.Read(data, 0, datalength.Length);
                            noDataAvailable = 0;
                            string str = Encoding.ASCII.GetString(data, 0, number);
                            // sentence outlives each read, so a line split across reads is joined:
                            // "!AIVDM,1,1" followed by ",,A,...*5C\r\n" arrives as one sentence
                            // ending in "\n", with the "\r" dropped. A "!" or "$" starts a new
                            // sentence and discards any unfinished text before it.
                            for (int i = 0; i < str.Length; i++)
                            {
                                if (str[i] == '!' || str[i] == '$')
                                {
                                    sentence = str[i].ToString();
                                }
                                else if (str[i] == '\r')
                                {

                                }
                                else if (str[i] == '\n')
                                {
                                    sentence += str[i].ToString();

                                    if (NmeaReceived != null)
                                        NmeaReceived(this, new NmeaReceivedEventArgs { NmeaSentence = sentence });

                                    sentence = "";
                                }
                                else
                                {
                                    sentence += str[i].ToString();
                                }
                            }
                        }
                        else
                        {

                            // Each empty poll waits about 100 ms, so more than 100 in a row,
                            // roughly ten seconds of silence, end the loop with cmNoDataAvailable.
                            SystemClock.Sleep(100);
                            noDataAvailable++;
                            if (noDataAvailable > 100)
                            {
                                bEndRead = true;
                                Status = TCIPCommStatus.cmNoDataAvailable;
                                if (TCIPStatusChanged != null)
                                    TCIPStatusChanged(this, new TCIPCommStatusEventArgs { Status = TCIPCommStatus.cmNoDataAvailable });
                                noDataAvailable = 0;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Status = TCIPCommStatus.cmError;
                        // The sentence is cleared and the disconnect check is made only when an
                        // error handler is subscribed; with no handler the loop keeps polling.
                        if (TCIPCommError != null)
                        {
                            sentence = "";
                            TCIPCommError(this, new TCIPCommErrorEventArgs { Message = ex.Message });
                            if (!client.Connected)
                            {
                                bEndRead = true;
                            }
                        }
                    }
                }
                else
                {
                    // A stream that can no longer be read, such as one closed by DisConnect, ends
                    // the loop.
                    bEndRead = true;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    // A null client, before any Connect, throws here and is reported as not
                    // connected.
                    return client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
