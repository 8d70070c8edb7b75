// Stand-in for the AIS transponder on the network: on the NMEA port it sends every client the
// sentences of a file, the whole file once per interval; on the configuration port it prints each
// sentence it receives with its checksum checked and answers queries with what was written to it.
// It listens on loopback only.
using System;
using System.Collections.Concurrent;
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

		/// <summary>
		/// Prints each sentence a client sends, with "checksum ok" or "checksum wrong", and answers
		/// as a transponder does (see Answer) on the same connection; each answer is printed after
		/// "answer".
		/// </summary>
		public static Task ServeConfiguration(int port, TextWriter log, CancellationToken stop)
		{
			var kept = new ConcurrentDictionary<string, string>();
			return Serve(port, stop, async client =>
			{
				var stream = client.GetStream();
				using (var reader = new StreamReader(stream, Encoding.ASCII))
				{
					string line;
					while ((line = await reader.ReadLineAsync(stop)) != null)
						if (line.Trim() != "")
						{
							string answer = Answer(line.Trim(), kept);
							lock (log)
							{
								log.WriteLine(line.Trim() + "  checksum " + (ChecksumOk(line.Trim()) ? "ok" : "wrong"));
								if (answer != null)
									log.WriteLine("answer " + answer);
							}
							if (answer != null)
								await stream.WriteAsync(Encoding.ASCII.GetBytes(answer + "\r\n"), stop);
						}
				}
			});
		}

		/// <summary>
		/// Keeps a sentence with a right checksum as the last of its kind, or answers a query with
		/// the kept sentence of the kind it asks for (talker AI, checksum made again); null when
		/// there is nothing to answer. The kind of a sentence is its name less the talker ("SSD" for
		/// $CCSSD) or, when proprietary, its whole name ("PIWWSSD"). Queries: $--AIQ,XXX, Kongsberg's
		/// $PSTXQ,XXX and ACR's $PNAURCS,XXX ask for XXX (a proprietary one with or without its P);
		/// $PIWWAIQ,XXX for PIWWXXX; L3's $PL3A,QRY,XXX for PXXX; SAAB's $PSTT for what nothing writes.
		/// </summary>
		static string Answer(string sentence, ConcurrentDictionary<string, string> kept)
		{
			if (!ChecksumOk(sentence))
				return null;
			string[] fields = sentence.Substring(1, sentence.LastIndexOf('*') - 1).Split(',');
			string name = fields[0], asked;
			if ((name.Length == 5 && name.EndsWith("AIQ")) || name == "PSTXQ" || name == "PNAURCS")
				asked = fields[1].Length == 3 ? fields[1] : "P" + fields[1].TrimStart('P');	// SSD; IWWSSD or PIWWSSD
			else if (name == "PIWWAIQ")
				asked = "PIWW" + fields[1];
			else if (name == "PL3A" && fields[1] == "QRY")
				asked = "P" + fields[2];
			else if (name == "PSTT")
				asked = name;
			else
			{
				kept[name.StartsWith("P") ? name : name.Substring(2)] = string.Join(",", fields);
				return null;
			}
			string found;
			if (!kept.TryGetValue(asked, out found))
				return null;
			string answer = found.StartsWith("P") ? found : "AI" + found.Substring(2);
			return "$" + answer + "*" + Checksum(answer, answer.Length);
		}

		/// <summary>True when the sentence ends in *hh and hh is the XOR of the characters between the start sign and '*'.</summary>
		public static bool ChecksumOk(string sentence)
		{
			int star = sentence.LastIndexOf('*');
			if (star < 1 || star + 3 != sentence.Length)
				return false;
			return sentence.Substring(star + 1).Equals(Checksum(sentence.Substring(1), star - 1), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The XOR of the first count characters of body, as two hex digits.</summary>
		static string Checksum(string body, int count)
		{
			int sum = 0;
			for (int i = 0; i < count; i++)
				sum ^= body[i];
			return sum.ToString("X2");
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
