// Reads a received frame or sub-message into its Response class, found by protocol byte and message code.
using System;
using System.Collections.Generic;
using AlnoLor;
using LTNet;

public class ProtoManager
{
    private static ProtoManager instance;

    public static ProtoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ProtoManager();
            }
            return instance;
        }
    }

    private readonly Dictionary<long, Func<Response>> responses = new Dictionary<long, Func<Response>>();

    private ProtoManager()
    {
        Register(NetProtocols.LOGIN_PROTOCOL, 0, () => new LoginResponse());
        Register(NetProtocols.LITE_PROTOCOL, 0, () => new LiteResponse());
        Register(NetProtocols.REDIR_PROTOCOL, 0, () => new ServerRedirResponse());
        Register(NetProtocols.MESSAGE_PROTOCOL, 751, () => new ServerTimeResponse());
        Register(NetProtocols.MESSAGE_PROTOCOL, 754, () => new WorldChatCacheMessageResponse());
        Register(NetProtocols.MESSAGE_PROTOCOL, 805, () => new RankingResponse());
    }

    public void Register(byte protocol, uint code, Func<Response> create)
    {
        responses[((long)protocol << 32) | code] = create;
    }

    // Returns the filled response, or null when nothing is registered for (protocol, code).
    public Response TryDeserialize(byte protocol, uint code, DataStream reader)
    {
        Func<Response> create;
        if (!responses.TryGetValue(((long)protocol << 32) | code, out create))
        {
            LtLog.Warning("ProtoManager: no response for protocol " + protocol + " code " + code);
            return null;
        }
        Response response = create();
        response.Deserialize(reader);
        return response;
    }
}
