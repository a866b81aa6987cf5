/*
 * Runs the app headless from a console. Main reads the --build, --data and --api options, sets the
 * data, resources and log paths, and starts a local backend unless an API host was given, then
 * loads the boot scene. A background thread queues lines from standard input. The main loop
 * advances frames at real-time pace while no command is ready or a wait is running; otherwise it
 * runs one command through Drive or the sign-in settings and advances a frame. After each frame
 * the new device-log lines are echoed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// Runs the app as the engine would: builds the boot scene, runs the frames in real time and
	/// carries out one command a line from standard input (see README).
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Count of EngineHost.deviceLog entries already echoed; Frame starts from here, so each
		/// entry is printed once.
		/// </summary>
		static int printedDeviceLines;

		public static int Main(string[] args)
		{
			Build.BuildTypes buildType = Build.BuildTypes.DEV;
			string api = null;
			string data = Environment.GetEnvironmentVariable("EVLENIA_DATA")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "evlenia-player");
			// Options come in pairs and unknown flags are skipped; a last flag with no value is
			// ignored. Example: {"--data","d","--api"} sets data to d, and api stays null because
			// 3 is not less than 3.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				// The name is matched ignoring case, so "prod" gives PROD; an unknown name throws
				// out of Main, since this is not inside the command try.
				if (args[i] == "--build") buildType = (Build.BuildTypes)Enum.Parse(typeof(Build.BuildTypes), args[i + 1], true);
				else if (args[i] == "--data") data = args[i + 1];
				else if (args[i] == "--api") api = args[i + 1];
			}
			Application.persistentDataPath = data;
			Application.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			Directory.CreateDirectory(Path.Combine(data, "logs"));
			Debug.output = new StreamWriter(Path.Combine(data, "logs", "player.log")) { AutoFlush = true };
			// With no --api, an in-process backend is started and its host and port are used; the
			// base URL on the next line needs this value set first.
			EvleniaPrefs.instance.apiHostName = api ?? EvleniaServer.Backend.Start().HostAndPort;
			OAuthNetflixConsumer.apiBaseUrl = "http://" + EvleniaPrefs.instance.apiHostName + "/netflix";

			BlockingCollection<string> commands = new BlockingCollection<string>();
			// Reading input on its own thread keeps frames running while no line has arrived;
			// IsBackground lets the process end while ReadLine still blocks.
			new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) commands.Add(line);
				// At end of input the collection is marked complete, so the loop stops once the
				// queue is empty and any wait has passed.
				commands.CompleteAdding();
			}) { IsBackground = true }.Start();

			Scenes.Register(buildType);
			EngineHost.LevelLoaded += name => Console.WriteLine("-- scene \"" + name + "\" loaded --");
			EngineHost.LoadLevelNow(Scenes.Boot);
			Frame();
			Console.Write(ScreenDump.Print());

			float waitUntil = 0f;
			while (!Application.quitRequested)
			{
				string command;
				// A wait that is still running holds queued commands back; frames keep running
				// meanwhile.
				if (Time.time < waitUntil || !commands.TryTake(out command))
				{
					if (commands.IsCompleted && Time.time >= waitUntil) break;
					Frame();
					// Sleeping for one frame's deltaTime paces the idle loop to real time: a
					// deltaTime of 0.02 sleeps 20 ms.
					Thread.Sleep((int)(Time.deltaTime * 1000));
					continue;
				}
				// At most two parts: the command word and the rest, so a name with spaces stays
				// whole in words[1]. A command given no argument fails on words[1] with
				// IndexOutOfRangeException, which is caught below.
				string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				try
				{
					switch (words[0])
					{
						case "screen": Console.Write(ScreenDump.Print()); break;
						// The argument is in seconds of game time and uses the invariant culture,
						// so "1.5" parses everywhere.
						case "wait": waitUntil = Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture); break;
						case "click": Drive.Click(words[1]); break;
						case "type": Drive.Type(words[1]); break;
						case "submit": Drive.Submit(words[1]); break;
						case "drag": Drive.Drag(words[1]); break;
						case "back": Drive.Back(); break;
						case "focus": Drive.Focus(); break;
						case "deeplink": Drive.DeepLink(words[1]); break;
						// "cancel" clears the account; any other text becomes the account name.
						case "facebook": SignInService.facebook.account = words[1] == "cancel" ? null : words[1]; break;
						case "netflix": SignInService.netflix.account = words[1] == "cancel" ? null : words[1]; break;
						// quit returns at once, without the frame that follows the other commands.
						case "quit": return 0;
						default: Console.WriteLine("unknown command: " + command); break;
					}
				}
				catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
				{
					// Bad-argument, index and format errors are reported and the loop goes on; any
					// other exception ends the program.
					Console.WriteLine("error: " + e.Message);
				}
				// Each command, failed or not, is followed by one frame, so its effects are
				// processed before the next command is taken.
				Frame();
			}
			return 0;
		}

		/// <summary>One frame, then what the device was asked since the last one.</summary>
		static void Frame()
		{
			EngineHost.Frame();
			for (; printedDeviceLines < EngineHost.deviceLog.Count; printedDeviceLines++)
				Console.WriteLine("[device] " + EngineHost.deviceLog[printedDeviceLines]);
		}
	}
}
