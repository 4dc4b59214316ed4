// Stand-in for the app store behind Unity IAP (not Unity's API). It holds the configured products and
// answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined) on a later frame, as a store does.
// Only a test's own call to PayNextPurchase() lets the next purchase through as paid (ProcessPurchase).
namespace UnityEngine.Purchasing
{
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private static bool payNext;
		private readonly IStoreListener listener;
		private readonly ProductCollection collection = new ProductCollection();

		public StandInStore(IStoreListener listener, ConfigurationBuilder builder)
		{
			this.listener = listener;
			payNext = false;
			foreach (ProductDefinition d in builder.products)
				collection.all.Add(new Product { definition = d, availableToPurchase = true });
		}

		public static void PayNextPurchase() { payNext = true; }

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(Product product)
		{
			bool paid = payNext;
			payNext = false;
			new GameObject("StandInStore").AddComponent<Answer>().answer = () =>
			{
				if (paid)
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			};
		}

		// The store's answer, given on the next frame.
		class Answer : MonoBehaviour
		{
			public System.Action answer;

			void Update()
			{
				answer();
				Destroy(gameObject);
			}
		}

		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

		public void RestoreTransactions(System.Action<bool> callback) { callback(false); }
	}
}
