/*
 * A persistent singleton holding the equipped bubble sprite set and background color. On the first
 * instance, Start reads the saved ids from SecureData and applies both, using a default when
 * CheckItem fails for the stored id. SetupSkin and SetupBackground raise OnUnselect with the old
 * id, apply the new one, save it if asked, then raise OnSelect with the new id. GetSprite reads
 * from whichever set was applied last.
 */
using UnityEngine;

public class SkinController : MonoBehaviour {

	public enum spriteKind {
	
		Normal, Selected, Death, DeathSelected, Frozen, Simple
	
	}

	[System.Serializable]
	private struct BubbleSprites {
		public Sprite Normal;
		public Sprite Selected;
		public Sprite Frozen;
		public Sprite Death;
		public Sprite DeathSelected;
		public Sprite Simple;
	}

	public delegate void onSpriteChanged();

	public delegate void onUnselect(string id);

	public delegate void onSelect(string id);

	public event onSpriteChanged OnSpriteChanged;
	public event onUnselect OnUnselect;
	public event onSelect OnSelect;

	private static SkinController s_instance;

	[SerializeField]
	private BubbleSprites m_regular;

	[SerializeField]
	private BubbleSprites m_octagonal;

	[SerializeField]
	private BubbleSprites m_star;

	[SerializeField]
	private BubbleSprites m_square;

	/// <summary>
	/// Assigned from one of the four serialized sets; as a struct, it holds a copy of that set.
	/// </summary>
	private BubbleSprites m_selectedSprites;

	private BackgroundController m_backgroundController {

		get {

			return BackgroundController.GetInstance();

		}

	}

	public static SkinController GetInstance() {

		return s_instance;
	
	}
	
	public void Start() {

		// Unity object truthiness is false while no instance is set or after it is destroyed.
		// Later instances skip setup and are left alive.
		if (false == s_instance) {
		
			s_instance = this;
		
			DontDestroyOnLoad(this.gameObject);

			this.SetupSkin(this.EquippedBubbleForm(), save: true);
			this.SetupBackground(this.EquippedBG(), save: true);

		}
	
	}

	public string EquippedBG() {


		string id = SecureData.Get("SK_BACKGROUND_EQUIPPED", "cs_bg_black");

		// An id that fails CheckItem falls back to black.
		if (false == SoomlaPlugin.GetInstance().CheckItem(id)) {
			id = "cs_bg_black";
		}

		return id;

	}

	public string EquippedBubbleForm() {
		
		string id = SecureData.Get("SK_BUBBLE_SPRITE", "cs_bs_normal");

		// An id that fails CheckItem falls back to the normal form.
		if (false == SoomlaPlugin.GetInstance().CheckItem(id)) {
			id = "cs_bs_normal";
		}

		return id;

	}

	/// <summary>
	/// OnUnselect runs before the save because it reads the stored id, which is the old one at that
	/// point. An unknown skinId keeps the previous sprite set but is still saved and announced.
	/// </summary>
	public void SetupSkin(string skinId, bool save = true) {

		if (null != this.OnUnselect) {

			this.OnUnselect(this.EquippedBubbleForm());

		}

		if (skinId == "cs_bs_normal") {

			m_selectedSprites = m_regular;

		} else if (skinId == "cs_bs_octagonal") {

			m_selectedSprites = m_octagonal;

		} else if (skinId == "cs_bs_square") {

			m_selectedSprites = m_square;

		} else if (skinId == "cs_bs_star") {

			m_selectedSprites = m_star;

		}
		
		if (save) {
			
			SecureData.Save("SK_BUBBLE_SPRITE", skinId);
			
		}
		
		if (null != this.OnSpriteChanged) {
			
			this.OnSpriteChanged();
			
		}

		if (null != OnSelect) {

			OnSelect(skinId);

		}
		
	}

	/// <summary>
	/// Same order as SetupSkin: the old id is unselected before the new one is saved.
	/// </summary>
	public void SetupBackground(string backgroundId, bool save = true) {

		if (null != OnUnselect) {

			OnUnselect(this.EquippedBG());

		}

		m_backgroundController.PaintBackgroundColor(this.GetColorFromPurchase(backgroundId));

		if (save) {
			
			SecureData.Save("SK_BACKGROUND_EQUIPPED", backgroundId);
			
		}

		if (null != OnSelect) {

			OnSelect(backgroundId);

		}
	}

	/// <summary>
	/// A kind not matched by any branch falls back to Normal.
	/// </summary>
	public Sprite GetSprite(spriteKind kind) {

		if (kind == spriteKind.Normal) {

			return m_selectedSprites.Normal;

		} else if (kind == spriteKind.Selected) {

			return m_selectedSprites.Selected;

		} else if (kind == spriteKind.Frozen) {

			return m_selectedSprites.Frozen;

		} else if (kind == spriteKind.Death) {

			return m_selectedSprites.Death;

		} else if (kind == spriteKind.DeathSelected) {

			return m_selectedSprites.DeathSelected;

		} else if (kind == spriteKind.Simple) {

			return m_selectedSprites.Simple;

		}

		return m_selectedSprites.Normal;

	}

	/// <summary>
	/// Orange and purple are built from RGB values; any unknown id gives black.
	/// </summary>
	private Color GetColorFromPurchase(string id) {

		if (id == "cs_bg_black") {

			return Color.black;

		} else if (id == "cs_bg_grey") {

			return Color.grey;

		} else if (id == "cs_bg_red") {

			return Color.red;

		} else if (id == "cs_bg_orange") {

			return new Color(1f, .5f, 0f, 1f);

		} else if (id == "cs_bg_yellow") {

			return Color.yellow;

		} else if (id == "cs_bg_green") {

			return Color.green;

		} else if (id == "cs_bg_cyan") {

			return Color.cyan;

		} else if (id == "cs_bg_blue") {

			return Color.blue;

		} else if (id == "cs_bg_purple") {

			return new Color(.5f, 0f, .5f, 1f);

		} else if (id == "cs_bg_magenta") {

			return Color.magenta;

		}


		return Color.black;

	}

}
