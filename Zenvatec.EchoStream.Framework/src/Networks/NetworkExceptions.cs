namespace Zenvatec.EchoStream.Framework.Networks {

   using System;

   /// <summary>
   /// Exception indicating that the name of the network kind was never recognized.
   /// </summary>
   public sealed class UnknownNetworkKindException : NetworkException {

      /// <summary>
      /// The constructors of these exceptions are internal, so only this library can raise them,
      /// while hosts can still catch them by type.
      /// </summary>
      internal UnknownNetworkKindException(string msg) : base(msg) { }

   } // public class UnkownKindNetworkException : NetworkException


   /// <summary>
   /// Exception indicating that a network configuration was never recognized.
   /// </summary>
   public sealed class UnknownNetworkConfigException : NetworkException {

      /// <summary>
      /// This is raised only with a message, with no inner exception.
      /// </summary>
      internal UnknownNetworkConfigException(string msg) : base(msg) { }

   } // public class UnkownKindNetworkException : NetworkException


   /// <summary>
   /// Exception indicating an unknown failure in the network thread.
   /// </summary>
   public sealed class UnknownNetworkThreadException : NetworkException {

      internal UnknownNetworkThreadException(string msg) : base(msg) { }

   } // public class UnkownKindNetworkException : NetworkException


   /// <summary>
   /// Exception indicating that the kind of network is already selected and can't be re-selected.
   /// </summary>
   public sealed class NetworkAlreadyRunningException : NetworkException {

      internal NetworkAlreadyRunningException(string msg) : base(msg) { }

   } // public class NetworkAlreadySelectedException : NetworkException


   /// <summary>
   /// Exception indicating that the network thread method is only valid if the 
   /// network is running.
   /// </summary>
   public sealed class NetworkNotRunningException : NetworkException {

      internal NetworkNotRunningException(string msg) : base(msg) { }

   } // public class NetworkAlreadySelectedException : NetworkException


   /// <summary>
   /// Exception indicating that the network instance is still pending 
   /// for its connection to the local network interface process.
   /// </summary>
   public sealed class NetworkIsPendingException : NetworkException {

      internal NetworkIsPendingException(string msg) : base(msg) { }

   } // public class NetworkAlreadySelectedException : NetworkException


   /// <summary>
   /// Exception indicating that a thread method was envoked when the network 
   /// was offline and never pending.
   /// </summary>
   public sealed class NetworkNotReadyException : NetworkException {

      internal NetworkNotReadyException(string msg) : base(msg) { }

   } // public class NetworkAlreadySelectedException : NetworkException


   /// <summary>
   /// Exception indicating that the data state read from a saved file and passed was not 
   /// proper for restoring after a reboot.
   /// </summary>
   public sealed class InvalidSavedNetworkStateException : NetworkException {

      /// <summary>
      /// This uses the same pattern, a single message given to the NetworkException base.
      /// </summary>
      internal InvalidSavedNetworkStateException(string msg) : base(msg) { }

   } // public class InvalidStateNetworkException : NetworkException


   /// <summary>
   /// Exception indicating that the network kind of an existing network object was not 
   /// empty as required for the operation.
   /// </summary>
   public sealed class NotEmptyNetworkException : NetworkException {

      internal NotEmptyNetworkException(string msg) : base(msg) { }

   } // public class NotEmptyNetworkException : NetworkException


   /// <summary>
   /// Exception indicating that the persistence filters are not valid.
   /// </summary>
   public sealed class NetworkPersistenceException : NetworkException {

      internal NetworkPersistenceException(string msg) : base(msg) { }

   } // public class NetworkPersistenceException : NetworkException

} // Zenvatec.EchoStream.Framework.Networks namespace
