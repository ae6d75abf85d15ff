/*
 * Outcome codes returned by command and task Execute methods; Success is 0, and None is the last
 * value.
 */
using System;

namespace TaldaLia
{
	public enum Result { Success = 0, ErrorTimeout = 1, ErrorResponse = 2, ErrorBattery = 3, ErrorNotAllowed = 4, ErrorAbort = 5, ErrorClosed = 6, ErrorCrc = 7, Exception = 8, ErrorUpdate300Required = 9, ErrorUpdate320Required = 10, ErrorUpdate400Required = 11, ErrorTesterSelftest = 12, None = 13 }
}
