namespace Zenvatec.EchoStream.Framework.Networks {

   using Messages;

   /// <summary>
   /// Stores a message and its progammatic field name that it changes, its initiator.
   /// </summary>
   internal struct RequestMessage {

      /// <summary>
      /// The field name is empty for requests not tied to a configuration key, such as resets and
      /// report requests.
      /// </summary>
      private string field;
      private Message message;

      /// <summary>
      /// Constructs ak with a message to store with with its initiator.
      /// </summary>
      /// <param name="field">Caller field name.</param>
      /// <param name="msg">Request message being queued.</param>
      public RequestMessage(string field, Message msg) {
         // Both values are fixed once the struct is built, but the Message object itself is shared
         // by reference with the caller.
         this.field = field;
         this.message = msg;
      }

      /// <summary>
      /// Caller field name.
      /// </summary>
      public string Field {
         get { return field; }
      }

      /// <summary>
      /// Gets the message of this queue.
      /// </summary>
      public Message Message {
         get { return message; }
      }

   } // internal struct RequestMessage 

} // Zenvatec.EchoStream.Framework.Networks namespace
