/*
 * A menu window for browsing premium holes with a slider or prev/next buttons. Each selection
 * previews its hole by swapping the hole the menu controller has spawned. The start button is
 * enabled only when that hole is unlocked or the bundle is bought. Opening the window resets to
 * the first hole, and leaving it restores the current course's hole.
 */
using UnityEngine;

public class WindowPremiumHoles : NavigationElement {

	public static readonly string Tag = "WindowPremiumHoles";

	public MenuController menuController;

	public UISlider sliderHole;
	public UILabel labelHole;

	public UIButton buttonPrevHole;
	public UIButton buttonNextHole;
	public UIButton buttonUnlockAll;
	public UIButton buttonStart;

	public GameObject panelLock;

	private int selectedHole;

	private void OnEnable() {

		sliderHole.onValueChange += OnSliderHoleChanged;
		IAPManager.OnPurchaseCompleted += IAPManager_OnPurchaseCompleted;
	}

	private void OnDisable() {

		sliderHole.onValueChange -= OnSliderHoleChanged;
		IAPManager.OnPurchaseCompleted -= IAPManager_OnPurchaseCompleted;
	}

	public override void OnNavigatedTo (params object[] args) {

		SA_Singleton<AndroidGoogleAnalytics>.Instance.SendView("PremiumHoles");

		selectedHole = 0;

		sliderHole.numberOfSteps = GameManager.premiumHoles.Length;

		UpdateHole(true);
	}

	public override void OnNavigatedFrom () {
		
		// Passes false so the restored hole is spawned as a regular, non-premium hole.
		ReplaceHole(GameManager.GetCurrentCourse().GetPrefabName(), false);
	}

	private void OnUnlockAllClick() {

		PurchasableProduct product = GameManager.purchasableProducts["DurablePremiumHoles"];

		if(!product.IsOwned()) {
			product.Purchase();
		}
	}

	private void IAPManager_OnPurchaseCompleted(string productId) {

		if(productId == "DurablePremiumHoles") {
			UpdateUI();
		}
	}

	private void OnStartClick() {

		GameManager.premiumHole = selectedHole;

		GameManager.LoadLevel(true);
	}

	private void OnPrevHole() {
		selectedHole--;
		UpdateHole(true);
	}

	private void OnNextHole() {
		selectedHole++;
		UpdateHole(true);
	}

	private bool HasPrevHole() {
		return selectedHole > 0;
	}

	private bool HasNextHole() {
		return selectedHole < GameManager.premiumHoles.Length - 1;
	}

	private void OnSliderHoleChanged(float value) {
		// Maps the normalized slider value back to an index; with 5 steps, 0.5 × 4 gives 2, the
		// third hole.
		selectedHole = Mathf.RoundToInt(sliderHole.sliderValue * (sliderHole.numberOfSteps - 1));
		// False avoids writing the slider back from inside its own change handler.
		UpdateHole(false);
	}

	private void UpdateHole(bool updateSlider) {

		if(updateSlider) {
			// Inverse of the slider mapping; with 5 steps, index 2 gives 0.25 × 2 = 0.5.
			sliderHole.sliderValue = (1f / (sliderHole.numberOfSteps - 1)) * selectedHole;
		}

		// D3 pads to three digits, so index 4 shows 005 and yields prefab PremiumHole005.
		labelHole.text = (selectedHole + 1).ToString("D3");

		buttonPrevHole.isEnabled = HasPrevHole();
		buttonNextHole.isEnabled = HasNextHole();

		ReplaceHole(string.Format("PremiumHole{0}", (selectedHole + 1).ToString("D3")));

		UpdateUI();
	}

	private void ReplaceHole(string prefabName, bool isPremium = true) {

		// Respawns only when the name differs, keeping the existing instance when it is already
		// shown.
		if(prefabName != menuController.GetHoleName()) {
			menuController.DestroyHole();
			menuController.SpawnHole(prefabName, isPremium);
		}
	}

	private void UpdateUI() {

		buttonStart.isEnabled = GameManager.premiumHoles[selectedHole].unlocked || GameManager.productPremiumHolesPurchased;
		buttonUnlockAll.isEnabled = !GameManager.productPremiumHolesPurchased;

		panelLock.SetActive(!buttonStart.isEnabled);
	}
}
