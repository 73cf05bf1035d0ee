namespace Zenvatec.Security
{
    /// <summary>
    /// The user authenticated for the execution context (ApplicationContext.CurrentUser).
    /// </summary>
    public class SystemUser
    {
    }
}
