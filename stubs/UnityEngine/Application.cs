// Stand-in for UnityEngine's Application, Debug/ILogger, UnityException and the inspector attributes (Unity engine):
// scene loads go through EngineHost, OpenURL/Quit are recorded there, logs are kept in EngineHost.Logs.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string identifier => EngineHost.ApplicationIdentifier;
		public static int loadedLevel => EngineHost.BuildScenes.IndexOf(EngineHost.activeScene);
		public static string loadedLevelName => EngineHost.activeScene;

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static void LoadLevel(string name) => EngineHost.RequestLoad(name);

		public static AsyncOperation LoadLevelAsync(string levelName) => EngineHost.RequestLoadAsync(levelName);

		/// <summary>
		/// This only records the address, whereas Unity would hand it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);

		/// <summary>
		/// This only sets a flag and the program keeps running, whereas Unity would close the
		/// player.
		/// </summary>
		public static void Quit() => EngineHost.QuitCalled = true;
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	sealed class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		static readonly Logger instance = new Logger();

		public static ILogger logger => instance;

		/// <summary>
		/// This is false unless the host sets it, whereas Unity reports true in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild => EngineHost.DevelopmentBuild;

		internal static void Write(string kind, object message)
		{
			if (!instance.logEnabled)
				return;
			string line = kind + ": " + (message ?? "Null");
			EngineHost.Logs.Add(line);
		}

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
	}
}
