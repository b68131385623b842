namespace XEL.Input
{
    /// <summary>
    /// A manager that keeps the current and previous state of one input device: MouseManager,
    /// KeyManager, GamePadManager.
    /// </summary>
    public interface IInputMethod
    {
    }
}
