/// <summary>
/// Input is not native anymore, so we define our own input event types.
/// </summary>
public enum InputEventType
{
    /// <summary>
    /// Jump is listed first, so its value is 0 and default(InputEventType) reads as Jump.
    /// </summary>
    Jump,        // tap to jump
    HoldDown,    // tap and hold down
    HoldUp,      // release hold down
    Back         // back key
}
