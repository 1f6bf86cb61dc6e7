/*
 * Callback for a report, carrying a success flag, the events that were sent, and the JSON
 * response.
 */
using System.Collections.Generic;

namespace Zap
{
	public delegate void ZAPReportCallback(bool wasSuccess,
		List<object> originalEvents,
		Dictionary<string, object> responseJson);
}
