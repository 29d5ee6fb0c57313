/// <summary>
/// Pickup kinds, where Point is 0 and the default and Coin is 1.
/// </summary>
public enum PickupType
{
    Point,
    Coin
}
