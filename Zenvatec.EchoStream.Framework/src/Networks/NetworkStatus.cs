namespace Zenvatec.EchoStream.Framework.Networks {

   using System;
   using System.Collections.Generic;

   using Support;

   /// <summary>
   /// <para>
   /// Status for the network class.
   /// </para>
   /// <para>
   /// This extends basic status info with read-only properties identifying the 
   /// cached names and type conversions of the known information names and statuses. 
   /// When the property is null, not configured yet.
   /// </para>
   /// <para>
   /// <see cref="FA403Status"/> extends this information with specialized statuses too.
   /// </para>
   /// </summary>
   public class NetworkStatus : BasicStatusInfo {

      /// <summary>
      /// Gets the network name as it is known.
      /// </summary>
      public string Name {
         // Every property returns null while the key has not been cached, which means the value is
         // not configured yet.
         get { return (string)this[NetworkNames.Infos.Name]; }
      }

      /// <summary>
      /// Gets the network's location as it is known.
      /// </summary>
      public string Location {
         get { return (string)this[NetworkNames.Infos.Location]; }
      }

      /// <summary>
      /// Gets the network's notes as they are known.
      /// </summary>
      public string Notes {
         get { return (string)this[NetworkNames.Infos.Notes]; }
      }

      /// <summary>
      /// When changed, gets the count of messages that the network has processed,
      /// ignores serial data.
      /// </summary>
      public uint? MessageCount {
         // The count must be stored as a uint; another integer type, such as a boxed int, throws
         // on this unboxing cast.
         get { return (uint?)this[NetworkNames.Infos.MessageCount]; }
      }

      /// <summary>
      /// When changed, gets the time stamp that the last check in message was preceived from 
      /// the device(s).
      /// </summary>
      public DateTime? LastCheckIn {
         // This must be stored as a DateTime, or the cast throws.
         get { return (DateTime?)this[NetworkNames.Infos.LastCheckIn]; }
      }

      /// <summary>
      /// When changed, gets the status that the last message was a supervision message.
      /// </summary>
      public bool? IsSupervisionMessage {
         get { return (bool?)this[NetworkNames.Infos.IsSupervisionMessage]; }
      }


      /// <summary>
      /// Gets the network NID as it is known.
      /// </summary>
      public uint? NetworkId {
         // The NID is read from the same nid key that queueUpdate sends under set-nid.
         get { return (uint?)this[NetworkNames.Configs.NetworkId]; }
      }

      /// <summary>
      /// Gets the device network check in setting in minutes over RF.
      /// </summary>
      public uint? CheckInRfInterval {
         get { return (uint?)this[NetworkNames.Configs.CheckInRfInterval]; }
      }

      /// <summary>
      /// Gets the device network check in setting in minutes over serial, if a 
      /// concentrator to a downstream network.
      /// </summary>
      public uint? CheckInSerialInterval {
         get { return (uint?)this[NetworkNames.Configs.CheckInSerialInterval]; }
      }

      /// <summary>
      /// Gets the number of seconds of silence occurring on the RF side before 
      /// the suppervision message is issued by a network device.
      /// </summary>
      public uint? LinkSupervisionTimeout {
         get { return (uint?)this[NetworkNames.Configs.LinkSupervisionTimeout]; }
      }

      /// <summary>
      /// Gets the number of seconds that a duplicate or a redundant message will have its output
      /// disabled for.
      /// </summary>
      internal uint? RedundantMessageWindow {
         // Internal signal and timing settings use the keys that NetworkNames.Configs marks
         // internal, so they are hidden from hosts.
         get { return (uint?)this[NetworkNames.Configs.RedundantMessageWindow]; }
      }

      /// <summary>
      /// Gets the minimum signal level required for a message to be sent immediately
      /// because it has a high priority status.
      /// </summary>
      internal uint? RssiSupervisionLevel {
         get { return (uint?)this[NetworkNames.Configs.RssiSupervisionLevel]; }
      }

      /// <summary>
      /// Gets the minimum signal level for a normal message to be accepted to be processed.
      /// </summary>
      internal uint? MinimumSignalLevel {
         get { return (uint?)this[NetworkNames.Configs.MinimumSignalLevel]; }
      }

      /// <summary>
      /// Gets the minimum signal level for a concentrator to go to receive mode.
      /// </summary>
      internal uint? MinimumSignOnLevel {
         get { return (uint?)this[NetworkNames.Configs.MinimumSignOnLevel]; }
      }

      /// <summary>
      /// Gets the minimum signal level for network maintenance messages.
      /// </summary>
      internal uint? MinimumNetworkMaintenanceSignalLevel {
         get { return (uint?)this[NetworkNames.Configs.MinimumNetworkMaintenanceSignalLevel]; }
      }

      /// <summary>
      /// Gets the output format type name (elements (<c>json</c>) or attributes (<c>xml</c>)) as 
      /// it is known.
      /// </summary>
      public string OutputFormat {
         get { return (string)this[NetworkNames.Configs.OutputFormat]; }
      }

      /// <summary>
      /// Gets whether serial output for every message is suppressed.
      /// </summary>
      public bool? NoSerialSupervision {
         get { return (bool?)this[NetworkNames.Configs.NoSerialSupervision]; }
      }

      /// <summary>
      /// Gets whether RF acks are turned off.
      /// </summary>
      public bool? NoAcks {
         get { return (bool?)this[NetworkNames.Configs.NoAcks]; }
      }

      /// <summary>
      /// Gets whether to stop listening for device supervision RF presence.
      /// </summary>
      public bool? NoRfSupervision {
         get { return (bool?)this[NetworkNames.Configs.NoRfSupervision]; }
      }

      /// <summary>
      /// Gets the list of hex byte values that we will accept the market ID screening 
      /// for, "resend" requests are always accepted.
      /// </summary>
      public List<string> ScreeningMarketIds {
         // The market ids must be stored as a List of strings; any other list type, such as the
         // IList given to queueUpdate, throws on this cast.
         get { return (List<string>)this[NetworkNames.Configs.ScreeningMarketIds]; }
      }

      /// <summary>
      /// Gets whether the network is jammed.
      /// </summary>
      public bool? IsJammed {
         // The status flags share their string values with the matching event names, such as jam,
         // so the same key names both the event and the flag.
         get { return (bool?)this[NetworkNames.Statuses.IsJammed]; }
      }

      /// <summary>
      /// Gets whether the network is tampered.
      /// </summary>
      public bool? IsTampered {
         get { return (bool?)this[NetworkNames.Statuses.IsTampered]; }
      }

      /// <summary>
      /// Gets the network is in the process of resetting.
      /// </summary>
      public bool? IsReset {
         get { return (bool?)this[NetworkNames.Statuses.IsReset]; }
      }

      /// <summary>
      /// Gets the network has lost its supervision signal.
      /// </summary>
      public bool? IsLinkFailed {
         get { return (bool?)this[NetworkNames.Statuses.IsLinkFailed]; }
      }

   } // public class NetworkStatus : BasicInfo

} // Zenvatec.EchoStream.Framework.Networks
