/*
 * Routes an HTTP result back to its request: status 200 goes to HandleSuccess with the body, and
 * any other status, including -2, goes to HandleExceptionAsResult.
 */
using UnityEngine;

namespace Economy {
public class ZSRCallbackImp : IZSRCallback
{
    public void Handle(int statusCode, HTTP.LTEconomyHeaders headers, string responseBody, ZSRRequest zsrReq)
    {
        if (statusCode == -2)
        {
            zsrReq.HandleExceptionAsResult (responseBody);
            return;
        }

        // The service isn't currently available, so handle retry logic.
        if (statusCode != 200)
        {
            zsrReq.HandleExceptionAsResult (responseBody);
            return;
        }

        zsrReq.HandleSuccess(responseBody);
        return;
    }
}
}
