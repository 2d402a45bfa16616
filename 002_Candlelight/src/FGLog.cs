/*
 * Wraps Unity's Debug logging in two gates. Calls are removed at compile time unless
 * DEVELOPMENT_BUILD or UNITY_EDITOR is defined, and at run time nothing is printed unless
 * Debug.isDebugBuild is true. Each public method sends the message to the console at its severity
 * and also passes it to LogIntoWindow.
 */
using UnityEngine;

public class FGLog
{
	public FGLog()
	{
	}
	
	#region LOG
	
	/// <summary>
	/// With Conditional, the C# compiler drops the whole call, including evaluation of its
	/// argument, in code built without either symbol. The attribute applies only to methods
	/// returning void.
	/// </summary>
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void Log(object log)
	{
		LogIntoConsole(log);
		LogIntoWindow(log);
	}
	/// <summary>
	/// The context overload forwards a Unity object, so selecting the console entry in the editor
	/// highlights that object.
	/// </summary>
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void Log(object log, Object context)
	{
		LogIntoConsole(log, context);
		LogIntoWindow(log);
	}
	
	#endregion
	
	#region LOG_ERROR
	
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogError(object log)
	{
		LogErrorIntoConsole(log);
		LogIntoWindow(log);
	}
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogError(object log, Object context)
	{
		LogErrorIntoConsole(log, context);
		LogIntoWindow(log);
	}
	
	#endregion
	
	#region LOG_WARNING
	
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogWarning(object log)
	{
		LogWarningIntoConsole(log);
		LogIntoWindow(log);
	}
	[System.Diagnostics.Conditional("DEVELOPMENT_BUILD"),System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogWarning(object log, Object context)
	{
		LogWarningIntoConsole(log, context);
		LogIntoWindow(log);
	}
	
	#endregion
	
	#region SPECIFIC
	
	private static void LogIntoWindow(object message)
	{
	}
	
	private static void LogIntoConsole(object message)
	{
		// This run-time check still suppresses output in a non-debug player, even if a caller was
		// compiled with one of the symbols.
		if (Debug.isDebugBuild)
		{
			Debug.Log(message);
		}
	}
	private static void LogIntoConsole(object message, Object context)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(message, context);
		}
	}
	
	private static void LogErrorIntoConsole(object message)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogError(message);
		}
	}
	private static void LogErrorIntoConsole(object message, Object context)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogError(message, context);
		}
	}
	
	private static void LogWarningIntoConsole(object message)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning (message);
		}
	}
	private static void LogWarningIntoConsole(object message, Object context)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning (message, context);
		}
	}
	
	#endregion
}
