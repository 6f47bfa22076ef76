/// <summary>
/// The player's upgradable stats; UpgradeBox's four buttons pass them as ints in this order.
/// </summary>
public enum StatType
{
    health,
    energy,
    hunger,
    water
}
