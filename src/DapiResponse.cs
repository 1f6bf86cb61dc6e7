using System.Collections.Generic;

// The answer to a call of the publisher's API (DAPI).
public class DapiResponse
{
    public bool Error;
    public int StatusCode;
    public string ErrorMessage;
    public Dictionary<string, object> Data;
}
