// The host facade: starts the game as a device or the editor would, runs typed commands, keeps the game's log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExampleHost
{
	public static class Host
	{
		/// <summary>Every log line since the last start, as the console shows it ("[Warning] …" for warnings and errors).</summary>
		public static readonly List<string> Log = new List<string>();
		static bool listening;

		/// <summary>A fresh app start as on a device: the first scene of the build list (boot) opens. Does not advance time.</summary>
		public static void Start(string prefsFile = null)
		{
			Prepare(prefsFile);
			Engine.LoadFirstScene();
		}

		/// <summary>As pressing play in the editor with this scene open.</summary>
		public static void OpenInEditor(string scene, string prefsFile = null)
		{
			Prepare(prefsFile);
			Engine.OpenScene(scene);
		}

		/// <summary>Runs one typed command (as the console does) and returns what it printed.</summary>
		public static string Do(string commandLine) { return Commands.Run(commandLine); }

		static void Prepare(string prefsFile)
		{
			Engine.Reset();
			if (prefsFile != null) PlayerPrefs.FilePath = prefsFile;
			Log.Clear();
			if (!listening)
			{
				listening = true;
				Application.logMessageReceived += (condition, stack, type) =>
					Log.Add((type == LogType.Log ? "" : "[" + type + "] ") + condition);
			}
			Scenes.Register();
		}
	}
}
