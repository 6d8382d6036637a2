/*
 * Shows a power value as the fill amount of an image, clamped to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerGaugeUGUI : MonoBehaviour {
  public Image imagePower;
  
  public void SetPower(float power) {
    float powerNormalized = Mathf.Clamp(power, 0f, 1f);
    imagePower.fillAmount = powerNormalized;
  }
}
