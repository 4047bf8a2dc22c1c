namespace MiteTix
{
    /// <summary>
    /// A subscriber of the message bus for messages of type T.
    /// </summary>
    public interface IHandleMessage<T>
    {
        void OnMessage(T message);
    }
}
