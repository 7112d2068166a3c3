/*
 * Progress states numbered 0 to 3 in order, with Error set to -1.
 */
namespace quaritor.Neptune
{
	public enum ProgressType
	{
		None = 0,
		Started = 1,
		Progress = 2,
		Completed = 3,
		Error = -1
	}
}
