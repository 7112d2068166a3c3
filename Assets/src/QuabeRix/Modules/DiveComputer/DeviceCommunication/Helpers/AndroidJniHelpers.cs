/*
 * Checks the result code of an AndroidJNI thread attach; on failure it logs the code and a stack
 * trace and detaches the thread, then returns the code unchanged.
 */
using System.Diagnostics;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers
{
	public class AndroidJniHelpers
	{
	    public static int Debug_HandleResult_AttachCurrentThread(int result)
		{
            // Zero counts as success and passes through without logging.
            if (result != 0)
			{
		        LogManager.Trace($"Could not attach current thread: result={result}", LogManager.LOGLEVEL.ERROR);
		        LogManager.Trace($"Could not attach current thread: stacktrace={new StackTrace(true)}", LogManager.LOGLEVEL.ERROR);
		        UnityEngine.AndroidJNI.DetachCurrentThread();
		    }

			return result;
		}
	}
}
