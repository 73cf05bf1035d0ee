namespace Zenvatec.EchoStream.Framework.Networks {

   using Messages;

   /// <summary>
   /// Structure to represent that a message was received in response to something sent.
   /// </summary>
   internal struct MessageWithResponse {

      /// <summary>
      /// As a struct this is copied on assignment, but only the Message reference is copied, so all
      /// copies share the one message object.
      /// </summary>
      private Message message;
      private string response;

      /// <summary>
      /// Constructs an aggregation of one message with the added response of the response id.
      /// </summary>
      /// <param name="message">Message received from the device.</param>
      /// <param name="response">Initators way of tracking what message this is responding to.</param>
      public MessageWithResponse(Message message, string response) {
         // Both fields are set only here, so the pair cannot change after it is built.
         this.message = message;
         this.response = response;
      }

      /// <summary>
      /// Gets the message received from the device first.
      /// </summary>
      public Message Message {
         get { return message; }
      }

      /// <summary>
      /// Gets the initators way of tracking what message this is responding to.
      /// </summary>
      public string Response {
         get { return response; }
      }

   } // internal struct MessageWithResponse

} // Zenvatec.EchoStream.Framework.Networks namespace
