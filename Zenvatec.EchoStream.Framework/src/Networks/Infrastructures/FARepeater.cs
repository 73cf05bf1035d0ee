/*
 * Shared base for the FA-series repeaters, which use a single "fa403-query" command for their
 * configuration report. Each concrete model only picks its defaults object in its constructor and
 * inherits all behaviour from FARepeater.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
	public class FARepeater
	:Repeater
	{
		/// <summary>
		/// Sends no msg_class or maintenance fields, only the command, target id and a report
		/// action that requestIsReport recognises.
		/// </summary>
		internal override void fillCache(uint? uniqueId)
		{
			var message = new Messages.Message();
			message["cmd"]        = "fa403-query";
			message["dst_uid"]    = uniqueId;
			message["cfg_action"] ="rpt-rptr-cfg";
			sendRequestMessage(String.Empty, message);
		}

		/// <summary>
		/// Hides the base member with new and forwards to it, so calls through a Repeater reference
		/// and through an FARepeater reference reach the same code.
		/// </summary>
		public new void Add(uint uniqueId)
		{
			base.Add(uniqueId);
		}

		public new void ImportRange(IEnumerable<uint> ids)
		{
			base.ImportRange(ids);
		}

		public new static Repeater CreateByKind(string kind, Network network, IEnumerable<uint> ids)
		{
			return Repeater.CreateByKind(kind, network, ids);
		}

		protected override bool responseIsCheckin(Messages.Message response)
		{
			// Every response counts as a check-in for these models.
			return true;
		}

		protected override bool requestIsReport()
		{
			return (string)request["cmd"] == "fa403-query"
				&& (string)request["cfg_action"] != null
				&& ((string)request["cfg_action"]).StartsWith("rpt-");
		}
	        
		protected override bool reportsAreComplete()
		{
			// Any report request is treated as complete after its reply, unlike Ex5040B, which
			// completes only on "rpt-rptr-cfg".
			return true;
		}
	}

	public sealed class FA570
	:FARepeater
	{
		public FA570()
		{
			defaults = new FA570Defaults();
			updateProduct(defaults);
		}
	}

	public sealed class FA5570
	:FARepeater
	{
		public FA5570()
		{
			defaults = new FA5570Defaults();
			updateProduct(defaults);
		}
	}

	public sealed class FA5570_CONV
	:FARepeater
	{
		public FA5570_CONV()
		{
			defaults = new FA5570_CONVDefaults();
			updateProduct(defaults);
		}
	}

	public sealed class FA5535
	:FARepeater
	{
		public FA5535()
		{
			defaults = new FA5535Defaults();
			updateProduct(defaults);
		}
	}

	public sealed class FA5525
	:FARepeater
	{
		public FA5525()
		{
			defaults = new FA5525Defaults();
			updateProduct(defaults);
		}
	}
}
