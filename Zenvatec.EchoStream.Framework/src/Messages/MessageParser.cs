/*
 * Defines internal string names for parser value types and statement keywords, plus the uint
 * marker ParserTypes.Default; none of it is visible outside this assembly.
 */
using System;
using System.Collections.Generic;

using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Messages
{
	internal static class ParserTypes
	{
		public const string Uint = "uint";
		public const string Float = "float";
		public const string Bool = "bool";
		public const string List = "list";
		/// <summary>
		/// 0xFFFFFFFF is uint.MaxValue, 4294967295, with all 32 bits set.
		/// </summary>
		public const uint Default = 0xFFFFFFFF;
	}

	internal static class Statement
	{
		public const string Name = "name";
		public const string Size = "size";
		public const string Prefix = "prefix";
		public const string Action = "action";
		public const string Source = "source";
		public const string Select = "select";
	}
}
