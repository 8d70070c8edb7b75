// Stand-in for the AIS transponder on the network: on the NMEA port it sends every client the
// sentences of a file, the whole file once per interval; on the configuration port it prints each
// sentence it receives with its checksum checked. It listens on loopback only.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AisDevice
{
	public static class Program
	{
		/// <summary>Usage: AisDevice sentences-file [nmea-port=53000] [config-port=53001] [interval-ms=1000]</summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: AisDevice sentences-file [nmea-port=53000] [config-port=53001] [interval-ms=1000]");
				return 2;
			}
			var lines = File.ReadAllLines(args[0]).Where(l => l.Trim() != "").ToArray();
			int nmeaPort = args.Length > 1 ? int.Parse(args[1]) : 53000;
			int configPort = args.Length > 2 ? int.Parse(args[2]) : 53001;
			int interval = args.Length > 3 ? int.Parse(args[3]) : 1000;
			using (var stop = new CancellationTokenSource())
			{
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
				var nmea = ServeSentences(nmeaPort, lines, interval, Console.Out, stop.Token);
				var config = ServeConfiguration(configPort, Console.Out, stop.Token);
				Console.WriteLine("AIS device on 127.0.0.1: NMEA port {0}, configuration port {1}", nmeaPort, configPort);
				Task.WaitAll(nmea, config);
			}
			return 0;
		}

		/// <summary>Sends each client the sentences, the whole list once per interval, until stopped or the client leaves.</summary>
		public static Task ServeSentences(int port, string[] sentences, int intervalMillis, TextWriter log, CancellationToken stop)
		{
			return Serve(port, stop, async client =>
			{
				var stream = client.GetStream();
				var data = Encoding.ASCII.GetBytes(string.Join("", sentences.Select(s => s.Trim() + "\r\n")));
				lock (log) log.WriteLine("NMEA client connected");
				while (!stop.IsCancellationRequested)
				{
					await stream.WriteAsync(data, 0, data.Length, stop);
					await Task.Delay(intervalMillis, stop);
				}
			});
		}

		/// <summary>Prints each sentence a client sends, with "checksum ok" or "checksum wrong".</summary>
		public static Task ServeConfiguration(int port, TextWriter log, CancellationToken stop)
		{
			return Serve(port, stop, async client =>
			{
				using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
				{
					string line;
					while ((line = await reader.ReadLineAsync(stop)) != null)
						if (line.Trim() != "")
							lock (log) log.WriteLine(line.Trim() + "  checksum " + (ChecksumOk(line.Trim()) ? "ok" : "wrong"));
				}
			});
		}

		/// <summary>True when the sentence ends in *hh and hh is the XOR of the characters between the start sign and '*'.</summary>
		public static bool ChecksumOk(string sentence)
		{
			int star = sentence.LastIndexOf('*');
			if (star < 1 || star + 3 != sentence.Length)
				return false;
			int sum = 0;
			for (int i = 1; i < star; i++)
				sum ^= sentence[i];
			return sentence.Substring(star + 1).Equals(sum.ToString("X2"), StringComparison.OrdinalIgnoreCase);
		}

		static async Task Serve(int port, CancellationToken stop, Func<TcpClient, Task> handle)
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			try
			{
				while (!stop.IsCancellationRequested)
				{
					var client = await listener.AcceptTcpClientAsync(stop);
					_ = Task.Run(async () =>
					{
						using (client)
							try { await handle(client); }
							catch (Exception e) when (e is IOException || e is OperationCanceledException || e is SocketException) { }
					});
				}
			}
			catch (OperationCanceledException) { }
			finally { listener.Stop(); }
		}
	}
}
