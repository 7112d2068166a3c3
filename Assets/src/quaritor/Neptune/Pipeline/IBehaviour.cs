namespace quaritor.Neptune.Pipeline
{
	/// <summary>
	/// A step of a pipeline; what it does is told by the IBehaviourGet, IBehaviourCommit,
	/// IBehaviourDelete and IBehaviourDo interfaces it also implements.
	/// </summary>
	public interface IBehaviour
	{
	}
}
