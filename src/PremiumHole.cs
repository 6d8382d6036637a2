/// <summary>
/// Plain data record for one hole: identifier, display name, par and unlock flag.
/// </summary>
public class PremiumHole
{
    public string id;
    public string name;
    public int par;
    public bool unlocked;
}
