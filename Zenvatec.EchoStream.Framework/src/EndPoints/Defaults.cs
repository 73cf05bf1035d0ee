/*
 * Holds the per-model settings for security end points. SecurityDefaults sets the market id and
 * message class to "security" and starts a list of status field names shared by the models. Each
 * sealed subclass sets its model number and appends the extra fields that model reports. Because
 * the base constructor runs first, each list begins with alarm_a, low_bat and reset, followed by
 * the model's own entries. A Security end point holds one of these objects and walks StatusFields
 * when it clears a device's status and when it copies fields from an incoming message, so this
 * list decides which fields are stored and can raise change events.
 */
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.EndPoints
{
	//  Utility class holding specific defaults
	internal class SecurityDefaults : EndPointDefaults
	{
		#region Internal Data
		
		// Holds a list of message statuses
		public Strings StatusFields
		{
			// Returns the same Strings instance held in the field, so anything added through it
			// changes the field list of this defaults object.
			get
			{
				return statusFields;
			}
		}
		
		/// <summary>
		/// Protected so the model subclasses can append to it in their constructors. Every name
		/// placed here must also be a key in the callbacks dictionary that Security builds, because
		/// change events are looked up there by field name.
		/// </summary>
		protected Strings statusFields = new Strings();
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Runs before every model constructor, so the three shared fields are always at the front
		/// of the list.
		/// </summary>
		public SecurityDefaults() : base()
		{
			// This value and the message class are the same for every model here; subclasses
			// change only productModelNumber and the field list.
			marketId = "security";
			messageClass = "security";
			
			// Include fields for all Security products.
			statusFields.AddRange(new string[]
			                      {
			                      	"alarm_a",
			                      	"low_bat",
			                      	"reset",
			                      });
		}
		
		#endregion
	}
	
	/// <summary>
	/// Adds tamper, so the full list is alarm_a, low_bat, reset, tamper.
	/// </summary>
	internal sealed class Ex1210Defaults : SecurityDefaults
	{
		public Ex1210Defaults() : base()
		{
			productModelNumber = "Ex1210";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper"
			                      });
		}
	}
	
	/// <summary>
	/// Five fields: the three shared ones, then eol_tamper and tamper.
	/// </summary>
	internal sealed class Ex1210EOLDefaults : SecurityDefaults
	{
		public Ex1210EOLDefaults() : base()
		{
			productModelNumber = "Ex1210EOL";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"eol_tamper",
			                      	"tamper"
			                      });
		}
	}
	
	internal sealed class Ex1210SKDefaults : SecurityDefaults
	{
		public Ex1210SKDefaults() : base()
		{
			productModelNumber = "Ex1210SK";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper"
			                      });
		}
	}
	
	/// <summary>
	/// Adds tamper and alarm_reed; alarm_reed is the field IsAlarmReed reads and
	/// AlarmReedStatusChanged reports.
	/// </summary>
	internal sealed class Ex1210WDefaults : SecurityDefaults
	{
		public Ex1210WDefaults() : base()
		{
			productModelNumber = "Ex1210W";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper",
			                      	"alarm_reed",
			                      });
		}
	}
	
	/// <summary>
	/// Adds tamper and alarm_b, the same list as Ex1216Defaults.
	/// </summary>
	internal sealed class Ex1212Defaults : SecurityDefaults
	{
		public Ex1212Defaults() : base()
		{
			productModelNumber = "Ex1212";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper",
			                      	"alarm_b",
			                      });
		}
	}
	
	internal sealed class Ex1215Defaults : SecurityDefaults
	{
		public Ex1215Defaults() : base()
		{
			productModelNumber = "Ex1215";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper"
			                      });
		}
	}
	
	internal sealed class Ex1215EOLDefaults : SecurityDefaults
	{
		public Ex1215EOLDefaults() : base()
		{
			productModelNumber = "Ex1215EOL";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"eol_tamper",
			                      	"tamper"
			                      });
		}
	}
	
	internal sealed class Ex1215WDefaults : SecurityDefaults
	{
		public Ex1215WDefaults() : base()
		{
			productModelNumber = "Ex1215W";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper",
			                      	"alarm_reed",
			                      });
		}
	}
	
	/// <summary>
	/// Longest list in this file, with six fields in this order: alarm_a, low_bat, reset,
	/// eol_tamper, tamper, alarm_reed.
	/// </summary>
	internal sealed class Ex1215WEOLDefaults : SecurityDefaults
	{
		public Ex1215WEOLDefaults() : base()
		{
			productModelNumber = "Ex1215WEOL";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"eol_tamper",
			                      	"tamper",
			                      	"alarm_reed",
			                      });
		}
	}
	
	internal sealed class Ex1216Defaults : SecurityDefaults
	{
		public Ex1216Defaults() : base()
		{
			productModelNumber = "Ex1216";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper",
			                      	"alarm_b",
			                      });
		}
	}
	
	/// <summary>
	/// Adds no fields, so this model stores and reports only alarm_a, low_bat and reset, as do the
	/// other constructors that only set a model number.
	/// </summary>
	internal sealed class Ex1223DDefaults : SecurityDefaults
	{
		public Ex1223DDefaults() : base()
		{
			productModelNumber = "Ex1223D";
		}
	}
	
	internal sealed class Ex1223SDefaults : SecurityDefaults
	{
		public Ex1223SDefaults() : base()
		{
			productModelNumber = "Ex1223S";
		}
	}
	
	internal sealed class Ex1223SKDefaults : SecurityDefaults
	{
		public Ex1223SKDefaults() : base()
		{
			productModelNumber = "Ex1223SK";
		}
	}
	
	/// <summary>
	/// Adds alarm_b, alarm_c and alarm_d, giving six fields in all.
	/// </summary>
	internal sealed class Ex1224Defaults : SecurityDefaults
	{
		public Ex1224Defaults() : base()
		{
			productModelNumber = "Ex1224";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"alarm_b",
			                      	"alarm_c",
			                      	"alarm_d",
			                      });
		}
	}
	
	/// <summary>
	/// Same field list as Ex1224Defaults; only the model number differs.
	/// </summary>
	internal sealed class Ex1224_ONDefaults : SecurityDefaults
	{
		public Ex1224_ONDefaults() : base()
		{
			productModelNumber = "Ex1224_ON";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"alarm_b",
			                      	"alarm_c",
			                      	"alarm_d",
			                      });
		}
	}
	
	internal sealed class Ex1233DDefaults : SecurityDefaults
	{
		public Ex1233DDefaults() : base()
		{
			productModelNumber = "Ex1233D";
		}
	}
	
	internal sealed class Ex1233SDefaults : SecurityDefaults
	{
		public Ex1233SDefaults() : base()
		{
			productModelNumber = "Ex1233S";
		}
	}
	
	internal sealed class Ex1235DDefaults : SecurityDefaults
	{
		public Ex1235DDefaults() : base()
		{
			productModelNumber = "Ex1235D";
		}
	}
	
	internal sealed class Ex1235SDefaults : SecurityDefaults
	{
		public Ex1235SDefaults() : base()
		{
			productModelNumber = "Ex1235S";
		}
	}
	
	/// <summary>
	/// Adds alarm_b and alarm_c but not alarm_d, so IsAlarmD stays null for this model.
	/// </summary>
	internal sealed class Ex1236DDefaults : SecurityDefaults
	{
		public Ex1236DDefaults() : base()
		{
			productModelNumber = "Ex1236D";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"alarm_b",
			                      	"alarm_c",
			                      });
		}
	}
	
	/// <summary>
	/// Adds only alarm_b.
	/// </summary>
	internal sealed class Ex1238DDefaults : SecurityDefaults
	{
		public Ex1238DDefaults() : base()
		{
			productModelNumber = "Ex1238D";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"alarm_b",
			                      });
		}
	}
	
	internal sealed class Ex1240Defaults : SecurityDefaults
	{
		public Ex1240Defaults() : base()
		{
			productModelNumber = "Ex1240";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"tamper"
			                      });
		}
	}
	
	/// <summary>
	/// The only model in this file that adds clean_me. For models without it, IsCleaningNeeded
	/// stays null, because updateStatus skips fields that are not in the list.
	/// </summary>
	internal sealed class Ex1242Defaults : SecurityDefaults
	{
		public Ex1242Defaults() : base()
		{
			productModelNumber = "Ex1242";
			
			statusFields.AddRange(new string[]
			                      {
			                      	"clean_me"
			                      });
		}
	}
}
