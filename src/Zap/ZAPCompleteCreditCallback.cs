/*
 * Callback for a credit completion, carrying a duplicate flag, error text and code, and the raw
 * JSON.
 */
using System.Collections.Generic;

namespace Zap
{
	public delegate void ZAPCompleteCreditCallback(AdCredit credit,
		string type,
		string value,
		bool isDuplicate,
		string error,
		long errorCode,
		Dictionary<string, object> responseJson);
}
