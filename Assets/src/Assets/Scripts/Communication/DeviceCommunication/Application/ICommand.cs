/*
 * Named command contract, plus a variant that exposes a covariant typed result.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
    public interface ICommand
    {
        string Name { get; set; }
    }

    public interface ICommandWithResult<out T> : ICommand
    {
        T Result { get; }
    }
}
