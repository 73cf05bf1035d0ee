/*
 * Drives an Ex6540 gateway through the Network base class by building command messages keyed by
 * cmd and cfg_action. fillCache asks for two reports, rpt-rf and then rpt-opts, and
 * reportsAreComplete treats the second as the end of the report cycle. queueUpdate picks a
 * cfg_action from the option group that holds the key. It fills in the rest of that group before
 * it writes the changed key. On the receive side, adjustMessage inserts a status byte into raw
 * fa403-rf frames using the FA403 frame layout, and transformMessage gives every ex…-rpt command
 * one name so responseIsReport recognises it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
    public sealed class Ex6540 : Network
    {
        /// <summary>
        /// FA403 frame positions and lookup tables, used only to patch fa403-rf frames in
        /// adjustMessage; this class's own defaults are Ex6540Defaults.
        /// </summary>
        FA403Defaults faInfo;

        public Ex6540()
        {
            defaults = new Ex6540Defaults();
            productModelNumber = defaults.ProductModelNumber;
            faInfo = new FA403Defaults();
        }

        #region Abstract Methods
        internal override void resetConfig()
        {
            Message resetMessage = new Message();
            resetMessage["cmd"] = "ex6540-cfg";
            resetMessage["cfg_action"] = "factory";
            sendRequestMessage(String.Empty, resetMessage);
        }

        internal override void fillCache()
        {
            Message reportMessage = new Message();
            reportMessage["cmd"] = "ex6540-cfg";
            reportMessage["cfg_action"] = "rpt-rf";
            sendRequestMessage(String.Empty, reportMessage);
            // The options report copies the RF report and changes only cfg_action. It must be sent
            // second, because reportsAreComplete waits for rpt-opts.
            Message optReportMessage = Message.CreateFromMessage(reportMessage);
            optReportMessage["cfg_action"] = "rpt-opts";
            sendRequestMessage(String.Empty, optReportMessage);
        }
        public override Message NetworkIdConfigMessage(uint? uniqueId)
        {
            Message nidConfigMessage = new Message();
            nidConfigMessage["cmd"] = "ex6540-nid-cfg";
            nidConfigMessage["dst_radio"] = "two-way";
            nidConfigMessage["dst_uid"] = uniqueId;
            return nidConfigMessage;
        }

        public override Message AppCheckinMessage
        {
            get
            {
                Message checkinMessage = new Message();
                checkinMessage["cmd"] = "ex6540-app-sup";
                return checkinMessage;
            }
        }

        internal override void queueUpdate(string key, object value)
        {
            Message configMessage = new Message();
            configMessage["cmd"] = "ex6540-cfg";

            // fillMessage loads every key of the group first, so the device receives the whole
            // group with only the changed key replaced. Assigning key afterwards is what makes the
            // new value win over the filled one.
            if (defaults.TimingConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "timing";
                fillMessage(configMessage, defaults.TimingConfigOptions);
                configMessage[key] = value;
            }
            else if (defaults.RfConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "rf-params";
                fillMessage(configMessage, defaults.RfConfigOptions);
                configMessage[key] = value;
            }
            else if (defaults.OtherConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "options";
                fillMessage(configMessage, defaults.OtherConfigOptions);
                configMessage[key] = value;
            }
            else if (key == "mids")
            {
                // A non-list value, or a list shorter than MarketIdCount, is reported through
                // notify and nothing is sent.
                if (!(value is IList) || ((IList)value).Count < defaults.MarketIdCount)
                {
                    notify("config", false, key, String.Format("Market ids to screen on must be a list!"));
                    return;
                }
                configMessage["cfg_action"] = "scr-mids";
                // Exactly MarketIdCount entries are read, and extra items are ignored.
                for (int i = 0; i < defaults.MarketIdCount; i++)
                {
                    // Keys are named scr_0_market, scr_1_market and so on, one for each list
                    // index.
                    configMessage[String.Format("scr_{0}_market", i)] = ((IList)value)[i];
                }
            }
            else if (key == "nid")
            {
                configMessage["cfg_action"] = "set-nid";
                Strings keyToFillMessageWith = new Strings();
                keyToFillMessageWith.Add("nid");
                fillMessage(configMessage, keyToFillMessageWith);
                configMessage[key] = value;
            }
            sendRequestMessage(key, configMessage);
        }

        internal override void adjustMessage(List<byte> message)
        {
            int commandByte = message[faInfo.PositionCommandByte];
            byte? rfCommand = Parser.ValidCommandByte("fa403-rf");

            // An int compared with a null byte? is false, so an unknown fa403-rf command skips the
            // patch. The class byte is looked up by the frame's length byte.
            if (commandByte == rfCommand && rfCommand != null && faInfo.Length2Class.ContainsKey(message[faInfo.PositionLengthByte]))
            {
                // Insert shifts every later byte one place right, so the frame grows by one and
                // everything after PositionStatusByte moves.
                message.Insert(faInfo.PositionStatusByte, faInfo.Length2Class[message[faInfo.PositionLengthByte]]);
            }
        }

        internal override Message transformMessage(Message message)
        {
            // Any command shaped like ex…-rpt, for example ex1234-rpt, is renamed ex6540-rpt so
            // responseIsReport needs to match only one name.
            if (message["cmd"] != null && ((String)message["cmd"]).StartsWith("ex") && ((String)message["cmd"]).EndsWith("-rpt"))
            {
                message.CommandName = "ex6540-rpt";
            }
            else if ((String)message["cmd"] == "fa403-rf")
            {
                // On this network rf_sig_margin is cleared on fa403-rf messages rather than
                // derived.
                message["rf_sig_margin"] = null;
            }
            return message;
        }

        internal override bool requestIsReport()
        {
            // True for both fillCache requests, rpt-rf and rpt-opts. The null check keeps
            // StartsWith from being called on a missing cfg_action.
            return ((String)request["cmd"]) == "ex6540-cfg" && (request["cfg_action"] != null && ((String)request["cfg_action"]).StartsWith("rpt-"));
        }

        internal override bool requestIsNetworkIdConfig()
        {
            return (String)request["cmd"] == "ex6540-cfg" && (String)request["cfg_action"] == "set-nid";
        }

        internal override bool responseIsReport(Message response)
        {
            return (String)response["cmd"] == "ex6540-rpt";
        }

        internal override bool reportsAreComplete()
        {
            // rpt-opts is the last request fillCache sends, so its turn marks the report cycle as
            // done.
            return (String)request["cfg_action"] == "rpt-opts";
        }
        #endregion

    }
}
