namespace QuabeRix.Mediation.CommandPattern
{
    /// <summary>
    /// A queued command: SubjectId names what it does (the queue counts and displays by it);
    /// CannotSkip marks commands that must still run when the queue is cleared.
    /// </summary>
    public interface ICommand
    {
        string SubjectId { get; }
        bool CannotSkip { get; }
    }
}
