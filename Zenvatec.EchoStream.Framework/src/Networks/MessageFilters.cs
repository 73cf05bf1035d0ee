namespace Zenvatec.EchoStream.Framework.Networks {

   using Messages;
   using Support;

   /// <summary>
   /// Stores filters for messages with key being value of the <c>cmd</c> in 
   /// the messages to filter by, and value being the message fields to remove 
   /// that are not transient normally.
   /// </summary>
   internal sealed class MessageFilters : System.Collections.Generic.Dictionary<string, Strings> {

      /// <summary>
      /// Keys are matched by exact cmd value, since the default string comparer of Dictionary is
      /// case-sensitive.
      /// </summary>
      public MessageFilters() { }

   } // internal class MessageFilters : System.Collections.Generic.Dictionary<string, Strings>

} // Zenvatec.EchoStream.Framework.Networks namespace
