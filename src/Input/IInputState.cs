namespace XEL.Input
{
    /// <summary>
    /// A snapshot of one input device in one frame: MouseInput, KeyInput, GamePadInput.
    /// </summary>
    public interface IInputState
    {
    }
}
