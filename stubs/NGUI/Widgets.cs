// Stand-in for the NGUI widgets the windows use: UILabel, UISprite, UIButton, UISlider, UICheckbox, UIEventListener.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);
	public OnValueChange onValueChange;
	public int numberOfSteps = 0;
	float mValue = 1f;

	/// <summary>0..1; with more than one step the value snaps to the nearest step. A change raises onValueChange.</summary>
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Math.Clamp(value, 0f, 1f);
			if (numberOfSteps > 1)
				v = MathF.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (onValueChange != null) onValueChange(v);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	bool mChecked;

	/// <summary>Checking a box that has a radioButtonRoot unchecks the other boxes under that root.</summary>
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			mChecked = value;
			if (!value || radioButtonRoot == null) return;
			foreach (UICheckbox box in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (box != this) box.mChecked = false;
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	/// <summary>What a tap on the widget does: raises onClick with this object.</summary>
	public void Click()
	{
		if (onClick != null) onClick(gameObject);
	}
}
