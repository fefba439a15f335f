/*
 * Fills one leaderboard row from a 0-based index, a Facebook id and a score: the index picks the
 * medal, the repeating tint and the default rank text. A loading label and default picture are
 * shown until FacebookPlugin supplies the name and picture.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LeaderboardCard : MonoBehaviour {

	[SerializeField]
	private Color[] colors;

	[SerializeField]
	private Graphic[] coloredGraphics;

	[SerializeField]
	private Image facebookImage;

	[SerializeField]
	private Text facebookName;

	[SerializeField]
	private Text scoreLabel;

	[SerializeField]
	private Text rankLbel;

	[SerializeField]
	private Sprite m_defaultPicture;

	[SerializeField]
	private Image m_medal;

	[SerializeField]
	private Sprite[] m_medalSprites;

	public void SetupCard(int index ,string facebookId , string score, string customRank = "")
	{

		try
		{
			// With three medal sprites, indexes 0 to 2 get a medal and every later row hides it.
			if(index < m_medalSprites.Length)
			{
				m_medal.gameObject.SetActive(true);
				m_medal.sprite = m_medalSprites[index];
			}
			else
			{
				m_medal.gameObject.SetActive(false);
			}

			// Colours repeat: with two colours, index 5 uses colors[1]; an empty array divides by
			// zero, which the catch below only logs.
			int colorIndex = index % colors.Length;

			foreach(Graphic graphic in coloredGraphics)
			{
				graphic.color = colors[colorIndex];
			}

			if(string.IsNullOrEmpty(customRank))
			{
				rankLbel.text = (index + 1).ToString();
			}
			else
			{
				rankLbel.text = customRank;
			}


		    scoreLabel.text = score;

			facebookName.text = Localization.CurrentLanguage.GetString("LOADING");

			facebookImage.sprite = m_defaultPicture;

			FacebookPlugin.GetInstance().GetUserName(facebookId,this.addAction<string>( (username) =>{

				// These checks skip the update if the card was destroyed before the reply arrived.
				if(facebookName)
				{
					facebookName.text = username;
				}

			}));

			FacebookPlugin.GetInstance().GetuserPicture(facebookId,this.addAction<Sprite>( (sprite) =>{
				
				if(sprite != null && facebookImage)
				{
					facebookImage.sprite = sprite;
				}
				
			}));


		}catch(Exception e)
		{
			Debug.Log(e);
		}
	}
}
