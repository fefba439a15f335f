/*
 * Tints a UI Image halfway between its own starting color and the background color, keeps the
 * image's original alpha, and follows later background changes until it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockScreenColored : MonoBehaviour {

	private Color m_defaultColor;
	private Image m_image;
	
	private BackgroundController m_backgroundController {
		get { return BackgroundController.GetInstance(); }
	}


	// Use this for initialization
	public void Start () {
		m_image = GetComponent<Image>();
		m_defaultColor = m_image.color;
		ChangeColor(m_backgroundController.BackgroundColor());
		m_backgroundController.OnColorChanged += ChangeColor;
	}
	
	public void OnDestroy () {
		m_backgroundController.OnColorChanged -= ChangeColor;
	}

	private void ChangeColor(Color color) {
		// Default (1,1,1) with background (0,0,1) gives (0.5,0.5,1).
		Color tmpColor = (m_defaultColor + color) * 0.5f;
		tmpColor = new Color(tmpColor.r,tmpColor.g,tmpColor.b, m_defaultColor.a);
		m_image.color = tmpColor;
	}
}
