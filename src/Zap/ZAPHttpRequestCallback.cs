/*
 * Callback that receives an HTTP response body as a string.
 */
using System;

namespace Zap
{
	public delegate void ZAPHttpRequestCallback(String response);
}
