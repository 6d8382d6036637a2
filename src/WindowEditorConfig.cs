/*
 * Edits a hole's par and name, writing both straight into the editor controller's holePar and
 * holeName. The par is shown three ways: a ten-step slider, a two-digit label and prev/next
 * buttons. UpdatePar keeps all three in line after any change. The name is typed on the device's
 * touch keyboard and copied into the label and the controller each frame while the keyboard is
 * open.
 */
using UnityEngine;
using UnitySampleAssets.ImageEffects;

public class WindowEditorConfig : NavigationElement
{
	public static readonly string Tag = "WindowEditorConfig";
	
	public GameObject windowShared;
	public Grayscale grayscaleEffect;
	public EditorController editorController;
	
	public UISlider sliderPar;
	public UILabel labelPar;
	public UIButton buttonPrevPar;
	public UIButton buttonNextPar;
	public UILabel labelName;

    private TouchScreenKeyboard keyboard;

	/// <summary>
	/// Initialize
	/// </summary>
	public override void OnNavigatedTo(params object[] args)
	{
		// Show banner ad
		AdMobManager.ShowBannerAd(TextAnchor.LowerCenter, GADBannerSize.BANNER);
		
		// Analytics
		AndroidGoogleAnalytics.Instance.SendView("EditorConfig");

		windowShared.SetActive(true);
		
		// Course
		sliderPar.numberOfSteps = 10;
		// This pushes the stored par onto the slider; the step count must be set first, because
		// the slider position is computed from it.
		UpdatePar(true);
		
		labelName.text = editorController.holeName;
	}

	public override void OnNavigatedFrom()
	{
		// Hide banner ad
		AdMobManager.HideBannerAd();
		
		// Writing the label text back on leave keeps the stored name equal to what was last shown.
		editorController.holeName = labelName.text;
		
		windowShared.SetActive(false);
	}

	private void Update()
	{
        if (keyboard != null && keyboard.active)
        {
            labelName.text = keyboard.text;
            editorController.holeName = labelName.text;
        }
    }
	
	private void OnEnable()
	{
		sliderPar.onValueChange += OnSliderParChanged;
	}
	
	private void OnDisable()
	{
		sliderPar.onValueChange -= OnSliderParChanged;
	}

	private void OnBackClicked()
	{
		navigationManager.Navigate(WindowEditorMenu.Tag);
	}

	private bool HasPrevPar()
	{
		return editorController.holePar > 0;
	}

	private bool HasNextPar()
	{
		// The upper limit comes from GameManager.courses, so Next stops at courses.Length - 1.
		return editorController.holePar < GameManager.courses.Length - 1;
	}

	private void OnPrevPar()
	{
		editorController.holePar--;
		UpdatePar(true);
	}

	private void OnNextPar()
	{
		editorController.holePar++;
		UpdatePar(true);
	}

	private void OnSliderParChanged(float value)
	{
		// This converts the slider position back to a step: with 10 steps, a value of 0.333 gives
		// 0.333 × 9 ≈ 3. The slider is not rewritten here, since the change came from it.
		editorController.holePar = Mathf.RoundToInt(sliderPar.sliderValue * (sliderPar.numberOfSteps - 1f));
		UpdatePar(false);
	}

	private void UpdatePar(bool updateSlider)
	{
		if (updateSlider)
			sliderPar.sliderValue = (1f / (sliderPar.numberOfSteps - 1)) * editorController.holePar;

		// The par is zero-padded to two digits, so 3 shows as "03".
		labelPar.text = editorController.holePar.ToString("D2");
		buttonPrevPar.isEnabled = HasPrevPar();
		buttonNextPar.isEnabled = HasNextPar();
	}

	public void OnNameClicked()
	{
	    OpenTouchScreenKeyboard();
	}

    private void OpenTouchScreenKeyboard()
    {
        // The keyboard opens empty; Update copies typed text only while keyboard.active is true.
        keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
        keyboard.text = "";
    }
}
