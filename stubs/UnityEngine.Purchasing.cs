// Stand-in for Unity IAP's store: no store is reached. A purchase button answers unpaid and prints so; only
// a test's own call sets the store to paid, and then the purchase completes.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	public class Product
	{
	}

	public class IAPButton : MonoBehaviour
	{
		public static bool paid;
		public string productId;
		public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(PurchaseProduct);
		}

		public void PurchaseProduct()
		{
			Console.WriteLine("purchase " + productId + ": " + (paid ? "paid" : "not paid"));
			if (paid) onPurchaseComplete.Invoke(new Product());
		}
	}
}
