/// <summary>
/// The currency a cost is paid in.
/// </summary>
public enum ECurrencyType
{
    Coins,
    Gems
}
