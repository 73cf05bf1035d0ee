/*
 * Drives one two-way repeater model by building "arb-rf-out" network maintenance requests and
 * sorting replies into check-ins and reports. fillCache and requestStatus ask for a report, while
 * queueUpdate sends a single setting change and uses the model's option groups from its defaults
 * to choose the cfg_action. The override predicates let the Repeater base class classify the
 * outstanding request and incoming responses. The rest of the file declares infrastructure name
 * constants and the InfrastructureException family, whose constructors are internal, so only this
 * assembly raises them.
 */
using System;
using System.Collections.Generic;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
	public sealed class Ex5040B
	:Repeater
	{
		public Ex5040B()
		{
			// defaults must be assigned before updateProduct runs, because updateProduct receives
			// it and queueUpdate reads its option lists later.
			defaults = new Ex5040BDefaults();
			updateProduct(defaults);
		}

		internal override void fillCache(uint? uniqueId)
		{
			var message = new Messages.Message();
			message["cmd"]        = "arb-rf-out";
			message["dst_radio"]  = "two-way";
			message["dst_uid"]    = uniqueId;
			message["msg_class"]  = "network";
			message["maintenance"]= "rptr-cfg";
			message["cfg_action"] ="rpt-rptr-cfg";
			// An empty key marks this as a report request rather than an update tied to one
			// setting.
			sendRequestMessage(String.Empty, message);
		}

		internal override void requestStatus(uint? uniqueId, int count)
		{
			var message = new Messages.Message();
			message["cmd"]        = "arb-rf-out";
			message["dst_radio"]  = "two-way";
			message["dst_uid"]    = uniqueId;
			message["msg_class"]  = "network";
			message["maintenance"]= "rptr-cfg";
			message["cfg_action"] ="rpt-status";
			// The count is sent as an unsigned value in the status_cnt field.
			message["status_cnt"] =(uint)count;
			sendRequestMessage(String.Empty, message);
		}

		/// <summary>
		/// The key is checked against the timing, RF and other option groups in that order, then
		/// the two special keys. For example "sig_min" is in RfConfigOptions, so cfg_action becomes
		/// "rf-params". A key that matches no branch still sends the base fields with no
		/// cfg_action.
		/// </summary>
		internal override void queueUpdate(uint? uniqueId, string key, object value)
		{
			var message = new Messages.Message();
			message["cmd"]        = "arb-rf-out";
			message["dst_radio"]  = "two-way";
			message["dst_uid"]    = uniqueId;
			message["msg_class"]  = "network";
			message["maintenance"]= "rptr-cfg";
            if(defaults.TimingConfigOptions.Contains(key))
            {
                message["cfg_action"]= "timing";
                fillMessage(message, defaults.TimingConfigOptions);
                // Set after fillMessage so the requested value replaces anything fillMessage wrote
                // for the same key.
                message[key]= value;
            }
            else if(defaults.RfConfigOptions.Contains(key))
            {
                message["cfg_action"]= "rf-params";
                fillMessage(message, defaults.RfConfigOptions);
                message[key]= value;
            }
            else if(defaults.OtherConfigOptions.Contains(key))
            {
                message["cfg_action"]= "options";
                fillMessage(message, defaults.OtherConfigOptions);
                message[key]= value;
            }
            else if(key == "mids")
            {
                // Anything other than a list, or a list with fewer than MarketIdCount entries, is
                // refused with a config notification, and nothing is sent.
                if(!(value is System.Collections.IList)
                    || ((System.Collections.IList)value).Count < defaults.MarketIdCount)
                {
                    notify("config", false, uniqueId, key, "Market ids to screen on must be a list!");
                    return;
                }
                message["cfg_action"]= "scr-mids";
                // Exactly MarketIdCount entries are read, so any items past the fifth are ignored.
                for(int x = 0; x < defaults.MarketIdCount; x++)
                {
                    message[String.Format("scr_{0}_market", x)]= ((System.Collections.IList)value)[x];
                }
            }
            else if(key == "nid")
            {
                // Replaces the message built above entirely, so the base fields set earlier are
                // not sent for a network id change.
                message = network.NetworkIdConfigMessage(uniqueId);
            }
			// The key travels with the request; the report requests above pass String.Empty
			// instead.
			sendRequestMessage(key, message);
		}

		protected override bool responseIsCheckin(Messages.Message response)
		{
			// Any "sec-rf" reply counts as a check-in whatever its other fields are; otherwise
			// only a repeater "rptr-stat" maintenance reply counts.
			return ((string)response["cmd"] == "sec-rf")
				|| ((string)response["cmd"] == "arb-rf-in"
					&& (string)response["msg_class"] == "repeater"
					&& (string)response["maintenance"] == "rptr-stat");
		}

		protected override bool responseIsReport(Messages.Message response)
		{
			return (string)response["cmd"] == "arb-rf-in"
				&& (string)response["msg_class"] == "repeater"
				&& (string)response["maintenance"] == "rptr-rpt";
		}
        
		protected override bool requestIsReport()
		{
			// The null check comes before StartsWith so a request without cfg_action returns false
			// instead of throwing. Both "rpt-rptr-cfg" and "rpt-status" match.
			return (string)request["cmd"] == "arb-rf-out"
				&& (string)request["msg_class"] == "network"
				&& (string)request["maintenance"] == "rptr-cfg"
				&& (string)request["cfg_action"] != null
				&& ((string)request["cfg_action"]).StartsWith("rpt-");
		}
        
		protected override bool reportsAreComplete()
		{
			// Only the full configuration report finishes the report cycle; a "rpt-status" request
			// matches requestIsReport but returns false here.
			return (string)request["cfg_action"] == "rpt-rptr-cfg";
		}

		protected override bool requestIsNetworkIdConfig()
		{
			return isNetworkConfigMessage(request);
		}
	}
    
    public class InfrastructureNames
	{
		internal static class SaveStateRequests
		{
			public const string None = "none";
			public const string SaveNow = "now";
		}
	}

	public class InfrastructureException
	:BasicException
	{
		internal InfrastructureException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class UnknownInfrastructureKindException
	:InfrastructureException
	{
		internal UnknownInfrastructureKindException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class UnknownInfrastructureConfigException
	:InfrastructureException
	{
		internal UnknownInfrastructureConfigException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class InvalidInfrastructureConfigException
	:InfrastructureException
	{
		internal InvalidInfrastructureConfigException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class InfrastructurePersistenceException
	:InfrastructureException
	{
		internal InfrastructurePersistenceException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class InfrastructureNotRunningException
	:InfrastructureException
	{
		internal InfrastructureNotRunningException(string msg)
		:base(msg)
		{
		}
	}

	public sealed class InfrastructureAlreadyRunningException
	:InfrastructureException
	{
		internal InfrastructureAlreadyRunningException(string msg)
		:base(msg)
		{
		}
	}

	/// <summary>
	/// Unlike the sibling exceptions, this class and InfrastructureNotReadyException are not
	/// sealed, so they can be subclassed.
	/// </summary>
	public class InfrastructureIsPendingException
	:InfrastructureException
	{
		internal InfrastructureIsPendingException(string msg)
		:base(msg)
		{
		}
	}

	public class InfrastructureNotReadyException
	:InfrastructureException
	{
		internal InfrastructureNotReadyException(string msg)
		:base(msg)
		{
		}
	}
}
