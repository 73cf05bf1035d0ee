namespace Zenvatec.EchoStream.Framework.Networks {

   using System;

   using Support;

   /// <summary>
   /// <para>
   /// Event for a user of change in network eventing.
   /// </para>
   /// <para>
   /// Event has a kind, success flag, field that changed, a copy of the status 
   /// and notes to inform the reason for the change if needed.
   /// </para>
   /// </summary>
   public sealed class NetworkEventInfo : BasicStatusInfo {

      /// <summary>
      /// Gets the type of event, from the event names constants found here, that the event 
      /// is reporting on.
      /// </summary>
      public string Type {
         // Each getter casts the stored object directly, so a value stored under the wrong type
         // throws InvalidCastException here instead of returning null.
         get { return (string)this[NetworkNames.EventFields.Type]; }
      }

      /// <summary>
      /// Gets whether this event is successful or not.
      /// </summary>
      public bool? Success {
         // A missing entry is assumed to read as null, which makes this null rather than false.
         get { return (bool?)this[NetworkNames.EventFields.Success]; }
      }

      /// <summary>
      /// Gets the name of the field that changed.
      /// </summary>
      public string Field {
         get { return (string)this[NetworkNames.EventFields.Field]; }
      }

      /// <summary>
      /// Gets a copy of the status information when the event happened.
      /// </summary>
      public NetworkStatus Status {
         // The status is stored as a NetworkStatus object, and any subclass, such as FA403Status,
         // casts to it.
         get { return (NetworkStatus)this[NetworkNames.EventFields.Status]; }
      }

      /// <summary>
      /// Gets a friendly notes message to tell the host what's going on or what failed.
      /// </summary>
      public string Notes {
         get { return (string)this[NetworkNames.EventFields.Notes]; }
      }

   } // public class NetworkEventInfo : BasicInfo
}
