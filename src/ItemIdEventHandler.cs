// Told about an item (by id) and what happened to it (e.g. a land plot "completed" or "buythrough").
public delegate void ItemIdEventHandler(string id, string action);
