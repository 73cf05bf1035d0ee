/*
 * Holds the field-name lists and fixed constants that describe each endpoint kind. Each subclass
 * constructor fills the protected lists after its base constructor has run, so later kinds append
 * to earlier ones. The analog endpoint reads Sensors, StatusFields, TransitoryStatusFields and
 * OptionFields to decide which message values are copied into status, raise notices or become
 * options.
 */
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	internal class EndPointDefaults
	{
		protected string marketId;
		
		protected string messageClass;
		
		protected string productModelNumber;

		public int EndPointSleep
		{
			get
			{
				return 1;
			}
		}

		public string MarketId
		{
			get
			{
				return marketId;
			}
		}
	
		public string MessageClass
		{
			get
			{
				return messageClass;
			}
		}

		public string ProductModelNumber
		{
			get
			{
				return productModelNumber;
			}
		}

		public uint FirstHopCount
		{
			get
			{
				return 3;
			}
		}

		private Strings staticInfoFields = new Strings();

		public Strings StaticInfoFields
		{
			get
			{
				return staticInfoFields;
			}
		}

		private Strings infoFields = new Strings();  
		
		public Strings InfoFields
		{
			get
			{
				return infoFields;
			}
		}
		
		public EndPointDefaults()
		{
			staticInfoFields.AddRange(new string[] {"name","loc","notes","src_ser_num","src_uid"});
			
			// The static names are copied first, so this must follow the line above; InfoFields
			// then holds those five names plus the seven names added next.
			infoFields.AddRange(staticInfoFields.ToArray());
			infoFields.AddRange(new string[] {"sup_msg","last_check_in","hop_ser_num","hop_uid","hops","rf_sig_level","rf_sig_margin"});
		}
		
		public int RfTimeout
		{
			get
			{
				return 1250;
			}
		}
		
		public int RequestRetries
		{
			get
			{
				return 2;
			}
		}
	}

	internal class AnalogDefaults : EndPointDefaults
	{
		protected Strings sensors = new Strings();

		public Strings Sensors
		{
			get
			{
				return sensors;
			}
		}

		protected Strings statusFields = new Strings();

		public Strings StatusFields
		{
			get
			{
				return statusFields;
			}
		}

		protected Strings transitoryStatusFields = new Strings();

		public Strings TransitoryStatusFields
		{
			get
			{
				return transitoryStatusFields;
			}
		}

		protected Strings optionFields = new Strings();

		public Strings OptionFields
		{
			get
			{
				return optionFields;
			}
		}
		
		public AnalogDefaults()
		{
			marketId       = "environ";
			messageClass   = "analog";
			
			// Because the base constructor runs first, Ex1702Defaults appends here, giving
			// StatusFields low_bat, reset, delta_ch1, delta_ch2.
			statusFields.AddRange(new string[] {"low_bat","reset"});
		}
	}
	
	internal sealed class Ex1702Defaults : AnalogDefaults
	{
		public Ex1702Defaults() : base()
		{
			productModelNumber  = "Ex1702";

			sensors.AddRange(new string[] {"ana_format","ana_ch1","ana_ch2"});

			transitoryStatusFields.AddRange(new string[] {"delta_ch1","delta_ch2"}); 
			
			// Transitory fields are also status fields, so updateStatus visits them and raises a
			// notice whenever one arrives true, not only when it changes.
			statusFields.AddRange(transitoryStatusFields.ToArray());
			
			// Copied into AnalogOptions only when a message sets options_here.
			optionFields.AddRange(new string[] {"app_id","ana_delta_trig","measure_time","xmit_time"});
		}
	}	
}
