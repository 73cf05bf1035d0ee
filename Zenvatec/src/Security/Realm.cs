namespace Zenvatec.Security
{
    /// <summary>
    /// The realm of the execution context (ApplicationContext.CurrentRealm).
    /// </summary>
    public class Realm
    {
    }
}
