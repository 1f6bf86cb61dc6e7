// Failure of a mobile-storage operation.
public delegate void MobileStorageOpErrorHandler(string statusCode, string statusDetail);
