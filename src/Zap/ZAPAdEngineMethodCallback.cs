/*
 * Callback that receives a parsed JSON response as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace Zap
{
	public delegate void ZAPAdEngineMethodCallback(Dictionary<string, object> responseJson);
}
