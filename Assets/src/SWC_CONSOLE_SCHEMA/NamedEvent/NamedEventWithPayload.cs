namespace SWC_CONSOLE_SCHEMA.NamedEvent
{
    /// <summary>
    /// An event the daemon raises on its own (devicediscovered, scanfinished, pinrequest, frameready, ...).
    /// </summary>
    public class NamedEventWithPayload<T>
    {
        public string EventName { get; set; }
        public T Payload { get; set; }
    }
}
