/// <summary>
/// Declares callback signatures for completion, server data strings, and store purchase failure or
/// success with product, receipt and quantity.
/// </summary>
public delegate void OnEndCallback();

public delegate void OnSendWeChatResult();

public delegate void OnServerCallback(string data);

public delegate void OnStoreKitPurchaseProductFailedCallback(string error);

public delegate void OnStoreKitPurchaseProductSuccessCallback(string productIdentifier, string receipt, int quantity);
