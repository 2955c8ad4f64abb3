// Stand-in for the store API (UnityEngine.Purchasing): UnityPurchasing.Initialize and the
// store it hands to the listener. Written from the callers in src/Purchaser.cs.
//
// This is a billing stand-in: there is no store and no money. Every purchase answers
// unpaid (OnPurchaseFailed with PaymentDeclined) unless a test has called
// PayNextPurchaseForTests() first. Nothing else makes it pay.

using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // The stand-in's own price list, in the order the products are added; later ones take the last.
        private static readonly string[] prices = { "$0.99", "$1.99", "$4.99", "$9.99" };

        // Test-only state. Set only through the *ForTests methods below.
        private static bool payNextPurchase;
        private static readonly List<string> unconsumedPurchases = new List<string>();

        // Test only: the next purchase (one only) is paid and goes to ProcessPurchase.
        public static void PayNextPurchaseForTests()
        {
            payNextPurchase = true;
        }

        // Test only: a paid purchase of productId that was never consumed. The next
        // Initialize delivers it through ProcessPurchase, after OnInitialized.
        public static void LeaveUnconsumedPurchaseForTests(string productId)
        {
            unconsumedPurchases.Add(productId);
        }

        // Test only: forget the two settings above.
        public static void ResetForTests()
        {
            payNextPurchase = false;
            unconsumedPurchases.Clear();
        }

        /// <summary>Seconds of real time the store takes to answer, as a store does.</summary>
        public const float ConnectSeconds = 1f;

        // The answer comes later, on the main thread, as the store's does.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(Connect(listener, builder));
        }

        private static IEnumerator Connect(IStoreListener listener, ConfigurationBuilder builder)
        {
            yield return new WaitForSecondsRealtime(ConnectSeconds);
            StoreController controller = new StoreController(listener);
            for (int i = 0; i < builder.products.Count; i++)
                controller.products.Add(new Product(builder.products[i], new ProductMetadata(prices[Math.Min(i, prices.Length - 1)])));

            listener.OnInitialized(controller, new ExtensionProvider());

            // Hand over purchases left unconsumed; a Complete result consumes them.
            foreach (string productId in new List<string>(unconsumedPurchases))
            {
                Product product = controller.products.WithID(productId);
                if (product == null)
                {
                    Console.WriteLine("[Store stand-in] unconsumed purchase of unknown product '" + productId + "' ignored");
                    continue;
                }
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (result == PurchaseProcessingResult.Complete)
                    unconsumedPurchases.Remove(productId);
            }
        }

        // Called by the store controller for each purchase.
        private static bool TakePayment()
        {
            bool paid = payNextPurchase;
            payNextPurchase = false;
            return paid;
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection productCollection = new ProductCollection();

            public StoreController(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products
            {
                get { return productCollection; }
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }

                if (TakePayment())
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("[Store stand-in] no billing here: purchase of '" + product.definition.id + "' declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                IStoreExtension apple = new AppleExtensions();
                if (apple is T)
                    return (T)apple;
                return default(T);
            }
        }

        // There is nothing to restore: the callback is told the restore went through.
        private class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}
