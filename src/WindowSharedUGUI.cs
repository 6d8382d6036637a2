/*
 * Shared overlay panel that keeps a remove-ads button in step with the purchase flag and offers
 * rating and purchase shortcuts. While enabled, it listens to the purchase manager's completed,
 * revoked and failed events, and for the remove-ads product it plays a sound and shows or hides
 * the button. Update also polls GameManager.productRemoveAdsPurchased and redraws whenever that
 * flag differs from the cached copy.
 */
using UnityEngine;

public class WindowSharedUGUI : MonoBehaviour {
	public GameObject buttonRemoveAds;
	public NavigationManager navigationManager;
	/// <summary>
	/// The flag value last applied to the button; Update compares against it to detect a change.
	/// </summary>
	private bool removeAdsPurchased;
	private readonly string cappedIdPurchase = "cappedIdPurchase";
	private readonly string cappedIdRevoke = "cappedIdRevoke";
	private readonly string cappedIdError = "cappedIdError";

	private void Start() {
		UpdateContent();
	}

	private void OnEnable() {
		// Subscribing here and unsubscribing in OnDisable keeps the static events from reaching
		// this panel while it is inactive.
		IAPManager.OnPurchaseCompleted += IAPManager_OnPurchaseCompleted;
		IAPManager.OnPurchaseRevoked += IAPManager_OnPurchaseRevoked;
		IAPManager.OnPurchaseFailed += IAPManager_OnPurchaseFailed;
	}

	private void OnDisable() {
		IAPManager.OnPurchaseCompleted -= IAPManager_OnPurchaseCompleted;
		IAPManager.OnPurchaseRevoked -= IAPManager_OnPurchaseRevoked;
		IAPManager.OnPurchaseFailed -= IAPManager_OnPurchaseFailed;
	}

	private void Update() {
		if (removeAdsPurchased != GameManager.productRemoveAdsPurchased) {
			UpdateContent();
		}
	}

	public void OnRemoveAdsClick() {
		SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
		PurchasableProduct removeAdsProduct = GameManager.purchasableProducts["DurableRemoveAds"];
		// A purchase starts only if the product is not already owned, and its outcome arrives
		// later through the event handlers below.
		if (!removeAdsProduct.IsOwned()) {
			removeAdsProduct.Purchase();
		}
	}

	public void OnRateClick() {
		SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
		GameManager.LinkToApp();
	}

    private void OnAboutClick() {
        if (navigationManager != null) {
            navigationManager.Navigate(WindowAbout.Tag);
        }
    }

	private void UpdateContent() {
		// Visibility of ads button
		if (buttonRemoveAds != null) {
			buttonRemoveAds.SetActive(!GameManager.productRemoveAdsPurchased);
		}

		removeAdsPurchased = GameManager.productRemoveAdsPurchased;
	}

	private void IAPManager_OnPurchaseCompleted(string productId) {
		// Events for any other product id are ignored.
		if (productId == "DurableRemoveAds") {
			SoundManager.PlayCappedSFX("Purchase", cappedIdPurchase, SoundManager.GetVolumeSFX(), SoundManager.GetPitchSFX(), Vector3.zero);
			buttonRemoveAds.SetActive(false);
		}
	}

	private void IAPManager_OnPurchaseRevoked(string productId) {
		if (productId == "DurableRemoveAds") {
			SoundManager.PlayCappedSFX("Swipe", cappedIdRevoke, SoundManager.GetVolumeSFX(), SoundManager.GetPitchSFX(), Vector3.zero);
			buttonRemoveAds.SetActive(true);
		}
	}

	private void IAPManager_OnPurchaseFailed(string productId) {
		if (productId == "DurableRemoveAds") {
			SoundManager.PlayCappedSFX("Error", cappedIdError, SoundManager.GetVolumeSFX(), SoundManager.GetPitchSFX(), Vector3.zero);
		}
	}
}
