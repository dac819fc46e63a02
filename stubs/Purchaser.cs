// Stand-in for the billing service (not rebuilt): it always answers unpaid and grants nothing.
using UnityEngine;

public class Purchaser
{
    public static Purchaser Instance = new Purchaser();

    public void Buy20000Carrots()
    {
        Debug.Log("Purchaser: 20000 carrots not bought, nothing was paid");
    }

    public void Carrots(int amount)
    {
        Debug.Log(string.Format("Purchaser: {0} carrots not bought, nothing was paid", amount));
    }

    public void RestorePurchases()
    {
        Debug.Log("Purchaser: nothing was restored");
    }
}
