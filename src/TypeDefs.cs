/*
 * Declares the handler type for registration-change notifications, which receive an int socket.
 */
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient
{
	public delegate void OnRegistrationChangedHandler(int socket);
}
