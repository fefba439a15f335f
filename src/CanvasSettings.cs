/*
 * Singleton that converts screen values into canvas units by dividing them by the canvas's
 * horizontal scale. The scale is read from its RectTransform on first use and then cached.
 */
using UnityEngine;

public class CanvasSettings : MonoBehaviour {
  private static CanvasSettings s_instance;
  float m_canvasScaleFactor;

  public static CanvasSettings GetInstance() {
    return s_instance;
  }

  float CanvasScaleFactor {
    get {
      // Zero marks the cache as not yet read, so a scale of exactly 0 is read again on every call.
      if (m_canvasScaleFactor == 0)
        m_canvasScaleFactor = GetComponent<RectTransform>().localScale.x;
      return m_canvasScaleFactor;
    }
  }

  void Awake() {
    if (s_instance == null) {
      s_instance = this;
    } else {
      // Only this component is removed, and its GameObject stays.
      Destroy(this);
    }
  }

  public float Convert(float point) {
    return point / CanvasScaleFactor;
  }


  public Vector3 Convert(Vector3 position) {
    return position / CanvasScaleFactor;
  }

}
