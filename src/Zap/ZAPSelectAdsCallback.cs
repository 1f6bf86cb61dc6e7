/*
 * Callback that returns the ads and the errors, each keyed by string, along with the raw JSON.
 */
using System.Collections.Generic;

namespace Zap
{
	public delegate void ZAPSelectAdsCallback(Dictionary<string, Ad[]> ads,
		Dictionary<string, AdError> errors,
		Dictionary<string, object> responseJson);
}
