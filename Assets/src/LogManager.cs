/*
 * Wraps Unity's console logging behind static Trace calls and keeps a build mode and version
 * string as static state. Trace forwards to TraceNative, which prefixes the message with its level
 * and writes GENERAL, WARNING and ERROR through Debug.Log, LogWarning and LogError; DEBUG messages
 * print nothing. The class also offers platform checks and a hex formatter for timestamps.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class LogManager
{
	public static string LOG_FILE_NAME = "Logmanager.log";
	public static string Version = "BETA";
	static BUILDMODE buildLevel= BUILDMODE.RELEASE;
    public static bool LogFileEnabled { get; set; }

    /// <summary>
    /// Hex RGB values for the rich-text colour tags that ApplyColour builds.
    /// </summary>
    public static class ColourStrings
	{
		public static string DEBUG = "00FFFF";
		public static string GENERAL = "E8E8E8";
		public static string WARNING = "BBBB00";
		public static string ERROR = "FF0000";
	}

	/// <summary>
	/// Example: ApplyColour("FF0000", "x") gives &lt;color=#FF0000&gt;x&lt;/color&gt;.
	/// </summary>
	private static string ApplyColour(string colour, string text)
	{
		return "<color=#" + colour + ">" + text + "</color>";
	}

	public enum BUILDMODE
	{
		DEBUG = 0,
		BETA,
		RELEASE
	}

	public enum LOGLEVEL{
		DEBUG = 0,
		GENERAL,
		WARNING,
		ERROR,
		// The level names newer callers use, each the same as one of the four above.
		TRACE = DEBUG, VERBOSE = DEBUG, V = DEBUG,
		INFO = GENERAL, MSG = GENERAL, Medium = GENERAL, TERIC = GENERAL,
		WARN = WARNING, Warn = WARNING,
		Error = ERROR, ERR = ERROR, V_ERROR = ERROR, EXCEPTION = ERROR, CRITICAL = ERROR, CRASH = ERROR
	}

	public static BUILDMODE BUILD_LEVEL
	{
		set
		{
			buildLevel= value;
		}
		get
		{
			return buildLevel;
		}
	}

	void Start()
	{
        
		if (UnityEngine.Debug.isDebugBuild) 
		{
			BUILD_LEVEL = BUILDMODE.DEBUG;
			Version = Application.version;	
		}
	}

	public static void Trace(string input)
	{
		Trace (input, LOGLEVEL.DEBUG);
	}

	public static void Trace(string input, LOGLEVEL logLevel)
	{
		TraceNative(input ,logLevel);
	}

	private static void TraceNative(string input, LOGLEVEL logLevel)
	{
        // Aliases share values with the four base levels, so INFO lands in the GENERAL case and
        // ERR in the ERROR case, while TRACE and VERBOSE reach default and are dropped.
        switch (logLevel)
        {
            case LogManager.LOGLEVEL.GENERAL: UnityEngine.Debug.Log("[GENERAL]: " + input); break;
            case LogManager.LOGLEVEL.WARNING: UnityEngine.Debug.LogWarning("[WARNING]: " + input); break;
            case LogManager.LOGLEVEL.ERROR: UnityEngine.Debug.LogError("[ERROR]: " + input); break;
            default: break;
        }
    }


    /// <summary>
    /// Colour-coded variant of TraceNative that also writes DEBUG messages. The \p{C} class removes
    /// format and private-use characters as well as control characters.
    /// </summary>
    private static void TraceEditor(string input, LOGLEVEL logLevel)
	{
		// Remove control characters
		string s = Regex.Replace (input, @"\p{C}+", string.Empty);
		switch(logLevel)
		{
			case LogManager.LOGLEVEL.DEBUG: Debug.Log(ApplyColour(ColourStrings.DEBUG, s)); break;
			case LogManager.LOGLEVEL.GENERAL: Debug.Log(ApplyColour(ColourStrings.GENERAL, s)); break;
			case LogManager.LOGLEVEL.WARNING: Debug.LogWarning(ApplyColour(ColourStrings.WARNING, s)); break;
			case LogManager.LOGLEVEL.ERROR: Debug.LogError(ApplyColour(ColourStrings.ERROR, s)); break;
			default: break;
		}
	}

	public static bool IsWindowsPlatform()
	{
		return (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor );
	}

    public static bool IsMacPlatform()
    {
        return (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor);
    }

    public static string SystemTimestampToWDBI(int timestamp)
    {
        // Subtracts the current local hour times 60000 from the timestamp, converts the result to
        // whole seconds and prints it as eight hex digits in pairs. Example: 3,725,000 at hour 1
        // gives 3,665,000, then 3665 seconds, then 00 00 0E 51. A negative result prints in two's
        // complement.
        DateTime now = DateTime.Now;
        DateTimeOffset n = new DateTimeOffset(now);
        int timestampSinceWdLaunch = timestamp - n.Hour * 60000; 
        int timestampSecondsSinceBoot = timestampSinceWdLaunch / 1000;
        char[] s = timestampSecondsSinceBoot.ToString("X8").ToCharArray();
        // Padded to at least 8 hex digits with leading zeros,
        // and anything past the eighth digit is dropped.
        return s[0] + "" + s[1] + " " + s[2] + "" + s[3] + " " + s[4] + "" + s[5] + " " + s[6] + "" + s[7];
    }

}
