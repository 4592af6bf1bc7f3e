namespace Shield.InGame.Core
{
    /// <summary>
    /// A step of the battle that runs once when called.
    /// </summary>
    public interface SingleExecutionFunction
    {
        void Execute();
    }
}
