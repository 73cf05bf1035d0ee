namespace Zenvatec.EchoStream.Framework.Networks {
   using System;
   using System.Collections;

   using Messages;
   using Support;

   /// <summary>
   /// <para>
   /// Specialized network type for the EX-6040B router.
   /// This specialization fills in specialized requests and reports able to be understood.
   /// This router facilitates both NID occupancy management and transmitter management.
   /// </para>
   /// <para>
   /// Use <c>Create</c> in <c>Network</c> when creating a network object.
   /// </para>
   /// </summary>
   public sealed class Ex6040B : Network {

      /// <summary>
      /// Constructs unselected.
      /// </summary>
      public Ex6040B() {
         // The defaults must be set before productModelNumber, which is read from them.
         defaults = new Ex6040BDefaults();
         productModelNumber = defaults.ProductModelNumber;
      }

      /// <inheritdoc/>
      internal override void resetConfig() {
         Message msg = new Message();
         msg["cmd"] = "ex6040b-cfg";
         msg["cfg_action"] = "factory";
         // The empty field name means this request is not tied to a configuration key.
         sendRequestMessage(string.Empty, msg);
      }

      /// <inheritdoc/>
      internal override void fillCache() {
         // Create the report request messages.
         Message first = new Message();
         first["cmd"] = "ex6040b-cfg";
         first["cfg_action"] = "rpt-rf";
         // The RF report is queued before the options report because reportsAreComplete treats the
         // rpt-opts request as the last one.
         sendRequestMessage(string.Empty, first);

         // This copies the first message so the cmd value is carried over, and only cfg_action
         // changes.
         Message second = Message.CreateFromMessage(first);
         second["cfg_action"] = "rpt-opts";
         sendRequestMessage(string.Empty, second);
      }

      /// <inheritdoc/>
      public override Message NetworkIdConfigMessage(uint? uniqueId) {
         Message query = new Message();
         query["cmd"] = "ex6040b-nid-cfg";
         query["dst_radio"] = "two-way";
         // A null uniqueId is stored as given.
         query["dst_uid"] = uniqueId;
         return query;
      }

      /// <inheritdoc/>
      public override Message AppCheckinMessage {
         get {
            Message query = new Message();
            query["cmd"] = "ex6040b-app-sup";
            return query;
         }
      }

      /// <inheritdoc/>
      internal override void queueUpdate(string key, object value) {
         Message msg = new Message();
         msg["cmd"] = "ex6040b-cfg";

         // Each group is sent as one message, so fillMessage fills the other fields of the group
         // before the changed key overrides its own field.
         if (defaults.TimingConfigOptions.Contains(key)) {
            msg["cfg_action"] = "timing";
            fillMessage(msg, defaults.TimingConfigOptions);
            msg[key] = value;
         } else if (defaults.RfConfigOptions.Contains(key)) {
            msg["cfg_action"] = "rf-params";
            fillMessage(msg, defaults.RfConfigOptions);
            msg[key] = value;
         } else if (defaults.OtherConfigOptions.Contains(key)) {
            msg["cfg_action"] = "options";
            fillMessage(msg, defaults.OtherConfigOptions);
            msg[key] = value;
         } else if (key == "mids") {
            // A value that is not a list, or a list shorter than MarketIdCount, is reported as a
            // failed config change and no request is sent.
            if (!(value is IList) || ((IList)value).Count < defaults.MarketIdCount) {
               notify(NetworkNames.Events.ConfigChanged, false, key, string.Format("Market ids to screen on must be a list!"));
               return;
            }
            msg["cfg_action"] = "scr-mids";
            // Exactly MarketIdCount entries are read; any extra entries are ignored.
            for (int i = 0; i < defaults.MarketIdCount; i++) {
               msg[string.Format("scr_{0}_market", i)] = ((IList)value)[i];
            }
         } else if (key == "nid") {
            msg["cfg_action"] = "set-nid";
            // The nid is sent alone, with its cached value filled in first and then replaced by
            // the new one.
            Strings keyToFillMessageWith = new Strings();
            keyToFillMessageWith.Add("nid");
            fillMessage(msg, keyToFillMessageWith);
            msg[key] = value;
         }

         // A key that matches none of the branches still sends a message with cmd set and no
         // cfg_action.
         sendRequestMessage(key, msg);
      }

      /// <inheritdoc/>
      internal override Message transformMessage(Message message) {
         // Any report command shaped like ex...-rpt from another model is renamed to this model's
         // report name so it parses with this network's profile.
         if (message["cmd"] != null && ((string)message["cmd"]).StartsWith("ex") && ((string)message["cmd"]).EndsWith("-rpt")) {
            // Unique messages by model type lets name share the profile from the model network.
            message.CommandName = "ex6040b-rpt";
         }
         return message;
      }

      /// <inheritdoc/>
      internal override bool requestIsReport() {
         // Casting a missing cmd to string gives null, which does not match, so no exception is
         // thrown.
         return (string)request["cmd"] == "ex6040b-cfg"
            && request["cfg_action"] != null
            && ((string)request["cfg_action"]).StartsWith("rpt-");
      }

      /// <inheritdoc/>
      internal override bool requestIsNetworkIdConfig() {
         return (string)request["cmd"] == "ex6040b-cfg"
            && (string)request["cfg_action"] == "set-nid";
      }

      /// <inheritdoc/>
      internal override bool responseIsReport(Message response) {
         return (string)response["cmd"] == "ex6040b-rpt";
      }

      /// <inheritdoc/>
      internal override bool reportsAreComplete() {
         // This relies on rpt-opts being the last report queued by fillCache.
         return (string)request["cfg_action"] == "rpt-opts";
      }

   } // public sealed class Ex6040B : Network
}
