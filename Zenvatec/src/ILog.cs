namespace Zenvatec
{
    /// <summary>A log that a job writes its lines to.</summary>
    public interface ILog
    {
        void Log(string msg);
    }
}
