// The farm's storages: the barn (vault), the silo, or both.
public enum FarmStorageType
{
    Barn = 0,
    Silo = 1,
    All = 2,
}
