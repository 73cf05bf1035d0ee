/*
 * Exception hierarchy for simulator failures. Every concrete type is sealed and derives from the
 * abstract SimulatorException, which passes its message on to BasicException, so a caller can
 * catch the base type to handle any simulator failure. All constructors are internal, so only code
 * in this assembly can raise these exceptions, while outside code can still catch them by type.
 */
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Simulators {
    // Classes
    public abstract class SimulatorException : BasicException {
        /// <summary>
        /// An internal constructor stops external code from subclassing the hierarchy or creating
        /// instances of it.
        /// </summary>
        internal SimulatorException(string msg) : base(msg) { }
    }
    public sealed class UnknownSimulatorKindException : SimulatorException {
        internal UnknownSimulatorKindException(string msg) : base(msg) { }
    }
    public sealed class UnknownSimulatorConfigException : SimulatorException {
        internal UnknownSimulatorConfigException(string msg) : base(msg) { }
    }
    public sealed class UnknownSimulatorThreadException : SimulatorException {
        internal UnknownSimulatorThreadException(string msg) : base(msg) { }
    }
    public sealed class SimulatorAlreadyRunningException : SimulatorException {
        internal SimulatorAlreadyRunningException(string msg) : base(msg) { }
    }
    public sealed class SimulatorNotRunningException : SimulatorException {
        internal SimulatorNotRunningException(string msg) : base(msg) { }
    }
    public sealed class SimulatorIsPendingException : SimulatorException {
        internal SimulatorIsPendingException(string msg) : base(msg) { }
    }
    public sealed class SimulatorNotReadyException : SimulatorException {
        internal SimulatorNotReadyException(string msg) : base(msg) { }
    }
    /// <summary>
    /// The invalid and empty saved-state cases are separate types, so a caller can tell malformed
    /// saved data from an empty one.
    /// </summary>
    public sealed class InvalidSavedSimulatorStateException : SimulatorException {
        internal InvalidSavedSimulatorStateException(string msg) : base(msg) { }
    }
    public sealed class EmptySavedSimulatorStateException : SimulatorException {
        internal EmptySavedSimulatorStateException(string msg) : base(msg) { }
    }
    public sealed class NotEmptySimulatorException : SimulatorException {
        internal NotEmptySimulatorException(string msg) : base(msg) { }
    }
    public sealed class SimulatorPersistenceException : SimulatorException {
        internal SimulatorPersistenceException(string msg) : base(msg) { }
    }
}
