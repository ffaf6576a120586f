/*
 * Bit flags choosing which result outcomes trigger a delayed email; values combine with bitwise
 * OR.
 */
using System;

namespace NationalInstruments.Skyline.TestMonitorClient.EmailNotifications
{
	[Flags]
	internal enum DelayedEmailOptions
	{
		None = 0,
		SendOnErrored = 1 << 0,
		SendOnFailed = 1 << 1,
		SendOnTerminated = 1 << 2,
		SendOnPassed = 1 << 3,
	}
}
