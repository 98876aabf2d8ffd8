// Stand-in for the app store's billing. The store answers unpaid: every purchase is refused and
// nothing is granted (no AdOff key, no coins).
using UnityEngine;

/// <summary>
/// In-app purchases as the shop and the coin view ask for them.
/// </summary>
public class Purchaser : Singleton<Purchaser>
{
    public void NoAdsBuy()
    {
        Refuse("NoAds");
    }

    public void Coin1Buy()
    {
        Refuse("Coin1");
    }

    public void Coin2Buy()
    {
        Refuse("Coin2");
    }

    public void Coin3Buy()
    {
        Refuse("Coin3");
    }

    void Refuse(string product)
    {
        Debug.Log("[store] " + product + " refused: not paid");
    }
}
