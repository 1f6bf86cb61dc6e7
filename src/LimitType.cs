// Time-limited gift packages, in the order they are offered; the value is the gift id (PlayerPrefs limit_gift_id + 1).
public enum LimitType
{
    A = 1,
    B = 2,
    C = 3,
    D = 4,
}
