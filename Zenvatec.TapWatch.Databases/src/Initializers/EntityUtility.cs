/*
 * Builds TapWatch data entities in memory for seeding and tests. Each helper links the new object
 * to its parent on both sides of the relationship where it can, and stamps the audit fields with
 * "System". The CreateTestProperty overloads combine these helpers into a complete property with a
 * data logger, repeaters, buildings, units, meters, transmitters, check-in states and periodic
 * reads. Device identifiers pack a market code into the top byte of a 32-bit serial number through
 * MarketMask. No method here submits changes to the data context; the second CreateTestProperty
 * overload only reads meter models and utility types from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.Initializers
{
	public static class EntityUtility
	{
		/// <summary>
		/// Adds the building to property.Buildings and also sets its Property back-reference, so
		/// both sides of the link agree right away.
		/// </summary>
		public static Building CreateBuilding(Property property, string name)
		{
			var b = new Building { Name = name, Property = property };
			property.Buildings.Add(b);
			b.CreatedBy = "System";
			b.ModifiedBy = "System";
			return b;
		}

		/// <summary>
		/// Shifts the market's integer value into the top 8 bits and adds the serial number below
		/// it. For a market value of 1 and serial 2500 the result is 0x01000000 + 2500 = 16779716.
		/// A serial of 2^24 or more carries into the market byte, and a market value above 255
		/// loses its high bits in the shift.
		/// </summary>
		public static UInt32 MarketMask(ProductMarket market, UInt32 serialNumber)
		{
			return ((UInt32)(int)market << 24) + serialNumber;
		}

		public static int UnMaskMarket(UInt32 serialNumber)
		{
			var market = serialNumber & 0xFFFFFF;
			if (market == 0xBB000000)
				market = 0;
			return (int)market;
		}

		/// <summary>
		/// Chooses the market by device type: Submetering for a transmitter, Network for a
		/// repeater. The device's serial number must parse as an unsigned 32-bit integer, or
		/// UInt32.Parse throws. For any other object neither device link nor DeviceUID is set, but
		/// the remaining fields are still filled in.
		/// </summary>
		public static CheckinState CreateCheckinState(Property property, object checkinDevice, int count, bool isBatteryLow, bool isInactive, bool isReset, bool isTamper, DateTime received, long signalLevel, long signalMargin)
		{
			var state = new CheckinState();
			if (checkinDevice is Transmitter transmitter)
			{
				state.Transmitter = transmitter;
				state.DeviceUID = MarketMask(ProductMarket.Submetering, UInt32.Parse(transmitter.SerialNumber));
			}
			else if (checkinDevice is Repeater repeater)
			{
				state.Repeater = repeater;
				state.DeviceUID = MarketMask(ProductMarket.Network, UInt32.Parse(repeater.SerialNumber));
			}
			state.Count = count;
			state.IsBatteryLow = isBatteryLow;
			state.IsInactive = isInactive;
			state.IsReset = isReset;
			state.IsTamper = isTamper;
			state.Received = received;
			state.RFSignalLevel = signalLevel;
			state.RFSignalMargin = signalMargin;
			return state;
		}

		/// <summary>
		/// Stores the data logger's dial-up, network and supervision settings directly on the
		/// property instead of creating a separate entity, and sets Modified to the current UTC
		/// time.
		/// </summary>
		public static void CreateDataLogger(Guid id, Property property, string biosRevision, string rasDialNumber, string rasUserName, string rasPassword, string rasEntryName, string networkAddress, bool isMonitored, string location, string syncByte, int modemRings, int supervisionWindow, bool dataLoggerSoftwareIsLoaded, bool lastConnectionAttemptFailed, string serverRemoteAccessDialNumberPrimary, string serverRemoteAccessDialNumberSecondary, string serverRemoteAccessDialNumberTertiary, string serverNetworkAddress, int periodsToSync)
		{
			property.DataLoggerBiosRevision = biosRevision;
			property.IsMonitored = isMonitored;
			property.LastConnectionAttemptFailed = lastConnectionAttemptFailed;
			property.Modified = DateTime.UtcNow;
			property.DataLoggerLocation = location;
			property.ModemRings = modemRings;
			property.PeriodsToSync = periodsToSync;
			property.NetworkAddress = networkAddress;
			property.RemoteAccessDialNumber = rasDialNumber;
			property.RemoteAccessEntryName = rasEntryName;
			property.RemoteAccessPassword = rasPassword;
			property.RemoteAccessUserName = rasUserName;
			property.DataLoggerSoftwareIsLoaded = dataLoggerSoftwareIsLoaded;
			property.SupervisionWindow = supervisionWindow;
			property.SyncByte = syncByte;
			property.ServerRemoteAccessDialNumberPrimary = serverRemoteAccessDialNumberPrimary;
			property.ServerRemoteAccessDialNumberSecondary = serverRemoteAccessDialNumberSecondary;
			property.ServerRemoteAccessDialNumberTertiary = serverRemoteAccessDialNumberTertiary;
			property.ServerNetworkAddress = serverNetworkAddress;
		}

		/// <summary>
		/// Adds the record to property.DataLoggerCommunications and sets its Property
		/// back-reference; Received is always the current UTC time, not a caller value.
		/// </summary>
		public static DataLoggerCommunication CreateDataLoggerCommunication(Guid id, Property property, string source, string content)
		{
			var ds = new DataLoggerCommunication { ID = id };
			property.DataLoggerCommunications.Add(ds);
			ds.Property = property;
			ds.Source = source;
			ds.Content = content;
			ds.Received = DateTime.UtcNow;
			ds.CreatedBy = "System";
			ds.ModifiedBy = "System";
			return ds;
		}

		/// <summary>
		/// Uses the same two-sided link and current-UTC Received as the communication helper, with
		/// the market given as a plain integer ID.
		/// </summary>
		public static DataLoggerMessage CreateDataLoggerMessage(Guid id, Property property, bool isSystem, string description, string comments, int marketID)
		{
			var ds = new DataLoggerMessage { ID = id };
			property.DataLoggerMessages.Add(ds);
			ds.Property = property;
			ds.IsSystem = isSystem;
			ds.Description = description;
			ds.Comments = comments;
			ds.Received = DateTime.UtcNow;
			ds.MarketID = marketID;
			return ds;
		}

		/// <summary>
		/// Links the meter to its unit on both sides, but to the property only through PropertyID
		/// copied from property.ID. That ID must therefore already hold its final value when this
		/// runs.
		/// </summary>
		public static Meter CreateMeter(double initialMeterCount, Property property, Unit unit, MeterModel model, UtilityType utilityType, long countFactor, DateTime lastCheckedIn, string location, string serialNumber)
		{
			var meter = new Meter();
			meter.PropertyID = property.ID;
			unit.Meters.Add(meter);
			meter.InitialMeterCount = initialMeterCount;
			meter.Unit = unit;
			meter.MeterModel = model;
			meter.CountFactor = countFactor;
			meter.LastCheckedIn = lastCheckedIn;
			meter.Location = location;
			meter.SerialNumber = serialNumber;
			meter.UtilityType = utilityType;
			meter.CreatedBy = "System";
			meter.ModifiedBy = "System";
			return meter;
		}

		public static MeterModel CreateMeterModel(Guid id, string name, int countFactor, int tapWatch2Index)
		{
			var m = new MeterModel { ID = id };
			m.Name = name;
			m.CountFactor = countFactor;
			m.TapWatch2Index = tapWatch2Index;
			m.CreatedBy = "System";
			m.ModifiedBy = "System";
			return m;
		}

		/// <summary>
		/// Starts a property with only its name, code and audit fields; buildings, devices and data
		/// logger settings are added later by the other helpers.
		/// </summary>
		public static Property CreateProperty(string name, string code)
		{
			return new Property {
				Name = name,
				Code = code,
				LastModified = DateTime.UtcNow,
				LastModifier = "System",
				CreatedBy = "System",
				ModifiedBy = "System"
			};
		}

		/// <summary>
		/// Adds the repeater to property.Repeaters and sets the back-reference before the remaining
		/// fields.
		/// </summary>
		public static Repeater CreateRepeater(Property property, DateTime lastCheckedIn, string location, DateTime manufactured, string manufacturer, string serialNumber, string comments)
		{
			var r = new Repeater();
			property.Repeaters.Add(r);
			r.Property = property;
			r.SerialNumber = serialNumber;
			r.LastCheckedIn = lastCheckedIn;
			r.Location = location;
			r.Manufactured = manufactured;
			r.Manufacturer = manufacturer;
			r.Comments = comments;
			r.CreatedBy = "System";
			r.ModifiedBy = "System";
			return r;
		}

		/// <summary>
		/// Links the message to the repeater only through its Repeater property; unlike the
		/// transmitter message helper, it does not add the message to a collection on the repeater.
		/// </summary>
		public static RepeaterMessage CreateRepeaterMessage(Guid id, Repeater repeater, bool isInactive, bool isNoLongerInactive, bool isTamper, bool isNoLongerTamper, bool isBatteryLow, bool isReset, DateTime received)
		{
			return new RepeaterMessage {
				Repeater = repeater,
				IsBatteryLow = isBatteryLow,
				IsInactive = isInactive,
				IsNoLongerInactive = isNoLongerInactive,
				IsTamper = isTamper,
				IsNoLongerTamper = isNoLongerTamper,
				IsReset = isReset,
				Received = received,
				ID = id
			};
		}

		/// <summary>
		/// Lets the other overload generate the property, then overwrites the generated serial
		/// numbers by position: the n-th item in property.Transmitters gets the n-th transmitter
		/// serial, and the same goes for repeaters. The repeater list length sets the repeater
		/// count. The transmitter list length is passed as units per building, which the other
		/// overload halves. Each list must have at least as many entries as its collection has
		/// items, or the indexing throws.
		/// </summary>
		public static Property CreateTestProperty(TapWatchDataContext dataContext, Guid id, string name, string code, int buildingCount, List<string> transmitterSerialNumbers, List<string> repeaterSerialNumbers)
		{
			var property = CreateTestProperty(dataContext, id, name, code, repeaterSerialNumbers.Count, buildingCount, transmitterSerialNumbers.Count);
			foreach (var transmitter in property.Transmitters)
				transmitter.SerialNumber = transmitterSerialNumbers[property.Transmitters.IndexOf(transmitter)];
			foreach (var repeater in property.Repeaters)
				repeater.SerialNumber = repeaterSerialNumbers[property.Repeaters.IndexOf(repeater)];
			return property;
		}

		public static Property CreateTestProperty(TapWatchDataContext dataContext, Guid id, string name, string code, int repeaterCount, int buildingCount, int unitsPerBuildingCount)
		{
			var property = CreateProperty(name, code);

			// Looks up the water utility type by TapWatch2Index "W". If none exists, a new one is
			// created with a fresh Guid and used as it is.
			var utilityType = dataContext.UtilityTypes.FirstOrDefault(u => u.TapWatch2Index == "W");
			if (utilityType == null)
				utilityType = CreateUtilityType(Guid.NewGuid(), "Water", "W", "W1");

			// Takes the transmitter model from the static TransmitterModel.ListByRdlId lookup, not
			// from the data context, and creates one named "E*1501" when none matches.
			var transmitterModel = TransmitterModel.ListByRdlId.Values.Where(model => model.Name.Equals("E*1501")).FirstOrDefault();
			if (transmitterModel == null)
				transmitterModel = CreateTransmitterModel(Guid.NewGuid(), "E*1501", "T1");

			var meterModel = dataContext.MeterModels.Where(model => model.Name.Equals("ista Istameter")).FirstOrDefault();
			if (meterModel == null)
				meterModel = CreateMeterModel(Guid.NewGuid(), "ista Istameter", 10, 10);

			// Every test property gets the same sample data logger settings, one communication
			// record and one message.
			CreateDataLogger(Guid.NewGuid(), property, "1.1.2", "9,555-010-0100", "testuser", "<password>", "Outgoing", "datalogger.example", true, "In really hot spa.", "", 3, 3600, true, false, "555-010-0101", "555-010-0102", "555-010-0103", "192.168.1.1", 90);
			CreateDataLoggerCommunication(Guid.NewGuid(), property, "TapWatch3", "Jane Sample's data logger did not answer.");
			CreateDataLoggerMessage(Guid.NewGuid(), property, false, "TxTamper", "34097054", 1);

			// Repeater serial numbers count up from 2500, so three repeaters get 2500, 2501 and
			// 2502.
			for (var i = 0; i < repeaterCount; i++)
			{
				var repeater = CreateRepeater(property, DateTime.UtcNow, "Utility room.", new DateTime(1998, 12, 25), "Zenvatec Wireless Corporation", (2500 + i).ToString(), "Bring a long ladder for this repeater.");
				CreateCheckinState(property, repeater, 11, false, true, false, true, DateTime.UtcNow, 24, 27);
			}

			for (var bi = 0; bi < buildingCount; bi++)
			{
				var building = CreateBuilding(property, (bi + 1).ToString());
				// Integer division sets the units per building, so a count of 7 gives 3 units and
				// a count of 1 gives none.
				for (var ui = 0; ui < unitsPerBuildingCount / 2; ui++)
				{
					// A unit name joins the building name, "0" and the 1-based unit number:
					// building "2" gets "201", "202", and so on, and its tenth unit is "2010".
					var unit = CreateUnit(property.ID, building, building.Name + "0" + (ui + 1));
					var meter = CreateMeter(10.0, property, unit, meterModel, utilityType, 12, DateTime.UtcNow, "Attached to the pipe, next to transmitter.", "M1400-" + building.Name + "-" + unit.Name);
					// A transmitter serial is 25000 + building index × 100 + unit index, so
					// building index 1, unit index 3 gives 25103. The serials stay distinct only
					// while each building has fewer than 100 units.
					var transmitter = CreateTransmitter(property, meter, transmitterModel, DateTime.UtcNow, "Water closet.", (25000 + ((bi * 100) + ui)).ToString());
					CreateCheckinState(property, transmitter, 12, true, false, true, false, DateTime.UtcNow, 56, 59);
					// Each transmitter gets two periodic reads whose counts rise with the unit
					// index, 51 + 3 × ui and 51 + 4 × ui, so unit index 2 gets 57 and 59.
					CreateTransmitterRead(transmitter, false, true, false, true, false, false, DateTime.UtcNow, true, DateTime.UtcNow, 51 + (3 * ui), "123456");
					CreateTransmitterRead(transmitter, true, false, false, true, true, false, DateTime.UtcNow, true, DateTime.UtcNow, 51 + (4 * ui), "567890");
				}
			}

			return property;
		}

		/// <summary>
		/// Sets both meter.Transmitter and transmitter.Meter so the one-to-one link holds from
		/// either side. The transmitter is tied to the property only through its Property
		/// reference.
		/// </summary>
		public static Transmitter CreateTransmitter(Property property, Meter meter, TransmitterModel model, DateTime lastCheckedIn, string location, string serialNumber)
		{
			var transmitter = new Transmitter();
			meter.Transmitter = transmitter;
			transmitter.Property = property;
			transmitter.Meter = meter;
			transmitter.LastCheckedIn = lastCheckedIn;
			transmitter.Location = location;
			transmitter.SerialNumber = serialNumber;
			transmitter.TransmitterModel = model;
			transmitter.CreatedBy = "System";
			transmitter.ModifiedBy = "System";
			return transmitter;
		}

		/// <summary>
		/// Adds the message to transmitter.TransmitterMessages and sets its Transmitter
		/// back-reference, then copies the status flags as given.
		/// </summary>
		public static TransmitterMessage CreateTransmitterMessage(Guid id, Transmitter transmitter, bool isBatteryLow, bool isInactive, bool isNoLongerInactive, bool isReset, bool isTamper, bool isNoLongerTamper, DateTime received)
		{
			var tm = new TransmitterMessage();
			transmitter.TransmitterMessages.Add(tm);
			tm.Transmitter = transmitter;
			tm.IsBatteryLow = isBatteryLow;
			tm.IsInactive = isInactive;
			tm.IsNoLongerInactive = isNoLongerInactive;
			tm.IsReset = isReset;
			tm.IsTamper = isTamper;
			tm.IsNoLongerTamper = isNoLongerTamper;
			tm.Received = received;
			tm.ID = id;
			return tm;
		}

		public static TransmitterModel CreateTransmitterModel(Guid id, string name, string tapWatch2Index)
		{
			return new TransmitterModel { Name = name, TapWatch2Index = tapWatch2Index, CreatedBy = "System", ModifiedBy = "System", ID = id };
		}

		/// <summary>
		/// Stores the read value in Count and adds the state to
		/// transmitter.TransmitterPeriodicStates. InitialMeterCount is always 4.0, whatever the
		/// transmitter or meter.
		/// </summary>
		public static TransmitterPeriodicState CreateTransmitterRead(Transmitter transmitter, bool isBatteryLow, bool isInactive, bool isNoLongerInactive, bool isReset, bool isTamper, bool isNoLongerTamper, DateTime received, bool hadExceptionDuringPeriod, DateTime period, int read, string serialNumber)
		{
			var tpsi = new TransmitterPeriodicState();
			transmitter.TransmitterPeriodicStates.Add(tpsi);
			tpsi.Transmitter = transmitter;
			tpsi.IsBatteryLow = isBatteryLow;
			tpsi.IsInactive = isInactive;
			tpsi.Received = received;
			tpsi.IsReset = isReset;
			tpsi.IsTamper = isTamper;
			tpsi.HadExceptionDuringPeriod = hadExceptionDuringPeriod;
			tpsi.Period = period;
			tpsi.Count = read;
			tpsi.SerialNumber = serialNumber;
			tpsi.InitialMeterCount = 4.0;
			return tpsi;
		}

		/// <summary>
		/// Takes PropertyID from the Guid argument rather than from the building, so the caller
		/// must pass the ID of the building's own property.
		/// </summary>
		public static Unit CreateUnit(Guid propertyID, Building building, string name)
		{
			var unit = new Unit();
			building.Units.Add(unit);
			unit.Name = name;
			unit.Building = building;
			unit.CreatedBy = "System";
			unit.ModifiedBy = "System";
			unit.PropertyID = propertyID;
			return unit;
		}

		public static UtilityType CreateUtilityType(Guid id, string name, string category, string tapWatch2Index)
		{
			return new UtilityType {
				Name = name,
				Category = category,
				TapWatch2Index = tapWatch2Index,
				CreatedBy = "System",
				ModifiedBy = "System",
				ID = id
			};
		}
	}
}
