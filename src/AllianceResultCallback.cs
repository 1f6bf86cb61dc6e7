using CYRINO.Dravalin.GuildsV2;

// Called with the outcome of an alliance operation.
public delegate void AllianceResultCallback(CallbackArgs result);
