// Stand-in for the app store's billing plug-in. There is no store here and nothing is ever paid
// for: a purchase or a restore answers unpaid and calls nothing back. Only a test's own call may
// set paid; then a purchase calls back and is remembered, and a restore calls back for each one.
using System;
using System.Collections.Generic;

public static class Store
{
    public static bool paid = false;
    static readonly List<string> bought = new List<string>();

    public static void Purchase(string product, Action onPurchased)
    {
        if (!paid)
            return;
        bought.Add(product);
        onPurchased();
    }

    public static void Restore(Action<string> onRestored)
    {
        if (!paid)
            return;
        foreach (string product in bought)
            onRestored(product);
    }
}
