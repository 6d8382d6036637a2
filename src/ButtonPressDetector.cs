/*
 * Tracks whether a pointer is held down on this object, cleared by Reset or pointer release.
 */
using UnityEngine;

public class ButtonPressDetector : MonoBehaviour {
  public bool pressed;
  
  public void Reset() {
    pressed = false;
  }
  
  public void OnPointerDown() {
    pressed = true;
  }
  
  public void OnPointerUp() {
    pressed = false;
  }
}
