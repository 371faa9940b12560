// Stand-in for the platform's app store (extra heroes and dungeons): it always answers unpaid.
using System;
using System.Collections.Generic;

namespace Platform
{
    public static class Store
    {
        static readonly HashSet<string> purchased = new();

        public static bool IsPurchased(string productId) => purchased.Contains(productId);

        public static void Purchase(string productId, Action<bool> finished)
        {
            Console.WriteLine($"[store] purchase of {productId} refused: unpaid");
            finished(false);
        }

        // Only for a test's own call: nothing in the game can set a purchase.
        public static void SetPurchased(string productId) => purchased.Add(productId);

        // Only for a test's own call, to leave the store unpaid again after it.
        public static void ClearPurchases() => purchased.Clear();
    }
}
