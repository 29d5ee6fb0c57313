/// <summary>
/// Receives each InputEventType occurrence through a single InputOccured callback.
/// </summary>
public interface IInputListener
{
    void InputOccured(InputEventType inputType);
}
