/*
 * Holds one property's name, location, time zone, optional radio kind and an import flag as a
 * mutable record; the name is fixed once constructed, while every other value can change
 * afterwards.
 */
namespace Zenvatec
{
	using Combos;

	public class AvailableProperty
	{
		private bool import;
		private string name;
		private string city;
		private string state;
		private string timeZone;
		/// <summary>
		/// Null means no radio kind has been set.
		/// </summary>
		private RadioCombo.RadioKinds?  radio;

		/// <summary>
		/// City, state, time zone and radio stay null until assigned.
		/// </summary>
		public AvailableProperty (string name)
		{
			this.Name = name;
		}

		public AvailableProperty (string name, string city, string state)
		{
			this.Name = name;
			this.City = city;
			this.State = state;
		}

		public bool Import
		{
			get { return this.import; }
			set { this.import = value; }
		}

		public string Name
		{
			get { return this.name; }
			private set { this.name = value; }
		}

		public string City
		{
			get { return this.city; }
			set { this.city = value; }
		}

		public string State
		{
			get { return this.state; }
			set { this.state = value; }
		}

		public string TimeZone
		{
			get { return this.timeZone; }
			set { this.timeZone = value; }
		}

		public RadioCombo.RadioKinds?  Radio
		{
			get { return this.radio; }
			set { this.radio = value; }
		}
	}
}
