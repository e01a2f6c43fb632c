// Stand-in for the studio's billing (IAPManager, IAPItem, IAPResult): nothing is ever paid; BuyProduct answers
// unpaid (false) at once. Test hook: IAPManager.TestPays makes the next purchases paid.
using System;
using UnityEngine;

public class IAPItem { }

public class IAPResult { }

public class IAPManager
{
    public static IAPManager Instance { get; } = new IAPManager();
    public static bool TestPays { get; set; }
    static IAPManager() => Host.Resetting += () => TestPays = false;

    public IAPItem GetIAPItemByID(int id) => new IAPItem();
    public string GetProdectPrice(int id) => "12";

    public void BuyProduct(int id, Action<bool, IAPResult> callback)
    {
        Debug.Log("IAP: BuyProduct " + id + (TestPays ? " paid" : " not paid"));
        callback?.Invoke(TestPays, new IAPResult());
    }
}
