/*
 * Flags enum: Continue is zero, so Cancel|ShowMessageBox combine to 3.
 */
using System;

namespace Zenvatec.TapWatch.Databases
{
	[Flags]
	public enum ActionToTake : int
	{
		Continue = 0x00000000,
		Cancel = 0x00000001,
		ShowMessageBox = 0x00000002
	}
}
