namespace quaritor.Neptune.Pipeline
{
	/// <summary>
	/// Message codes for BehaviourContext.AddMessage; an ordinary message has code 0.
	/// </summary>
	public static class MessageType
	{
		public const int Message = 0;
	}
}
