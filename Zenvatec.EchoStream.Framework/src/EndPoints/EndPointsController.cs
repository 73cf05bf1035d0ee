using System;

namespace Zenvatec.EchoStream.Framework.EndPoints { 
    // Delegates
    // This is a rip-off of EventArgs, but has to go here because it's
    // used in EndPointsController, too.  I don't want to include a file for it.
    internal delegate void RequestFailed(string comment);
    /// <summary>
    /// Reports one endpoint change, whether it succeeded, and a free-text note about it.
    /// </summary>
    internal delegate void EndPointsChange(EndPointChange change, bool success, string note);
}
