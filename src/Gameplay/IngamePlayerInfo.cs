/*
 * Drives an in-game player stat panel made of paired Unity UI Text components, with one label and
 * one value for each of level, exp, attack rating, defense rating and gold. Callers set labels and
 * values separately, then show or hide them in two groups: level/exp, and attack, defense and
 * gold. Several methods reuse the level and exp slots to show a score instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Gameplay
{
	//게임 중 나오는 player들의 정보
	public class IngamePlayerInfo : MonoBehaviour
	{
		//Prefix
		public Text textLevel;
		public Text textExp;
		public Text textAttRating;
		public Text textDefRating;
		public Text textGold;
		//Values
		public Text valueLevel;
		public Text valueExp;
		public Text valueAttRating;
		public Text valueDefRating;
		public Text valueGold;

		//전부 표시( 중립 ) 
		public void SetStatLabels(string a_strLevelPrefix, string a_strExpPrefix, string a_strAttPrefix, string a_strDefPrefix, string a_strGoldPrefix)
		{
			textLevel.text			= a_strLevelPrefix;
			textExp.text			= a_strExpPrefix;
			textAttRating.text		= a_strAttPrefix;
			textDefRating.text		= a_strDefPrefix;
			textGold.text			= a_strGoldPrefix;
		}

		//전부 표시( 중립 ) 
		public void SetStatValues(string a_strLevelValue, string a_strExpValue, string a_strAttValue, string a_strDefValue, string a_strGoldValue)
		{
			valueLevel.text			= a_strLevelValue;
			valueExp.text			= a_strExpValue;
			valueAttRating.text		= a_strAttValue;
			valueDefRating.text		= a_strDefValue;
			valueGold.text			= a_strGoldValue;
		}


		/// <summary>
		/// Turns the level/exp group into a score readout, with "???" as the level label. It makes
		/// that whole group visible and hides the other group.
		/// </summary>
		public void ShowUnknownLevelAndScore()
		{
			textLevel.text			= "???";
			textExp.text			= "Score:";
			textLevel.gameObject.SetActive(true);
			textExp.gameObject.SetActive(true);
			valueLevel.gameObject.SetActive(true);
			valueExp.gameObject.SetActive(true);
			//AttRating, DefRating, Gold 감춤
			SetRatingAndGoldActive(false);
		}

		//메인화면에서 정보를 표시
		public void SetScoreDisplay(string a_strLevelValue, string a_strScoreValue)
		{
			textLevel.text			= a_strLevelValue;
			textExp.text			= "Score:";
			// The level string goes into the label slot, so the value slot is blanked to avoid
			// showing stale text beside it.
			valueLevel.text			= "";
			valueExp.text			= a_strScoreValue;
		}

		//Level, Exp 표시여부
		public void SetPanelVisibility(bool a_bUpperShow, bool a_bShow)
		{
			// The first flag drives the attack, defense and gold group, and the second drives
			// level/exp. The two groups are toggled independently.
			SetRatingAndGoldActive(a_bUpperShow);
			textLevel.gameObject.SetActive(a_bShow);
			textExp.gameObject.SetActive(a_bShow);
			valueLevel.gameObject.SetActive(a_bShow);
			valueExp.gameObject.SetActive(a_bShow);
		}

		//AttRating, DefRating, Gold 표시여부
		public void SetRatingAndGoldActive(bool a_bShow)
		{
			textAttRating.gameObject.SetActive(a_bShow);
			textDefRating.gameObject.SetActive(a_bShow);
			textGold.gameObject.SetActive(a_bShow);
			valueAttRating.gameObject.SetActive(a_bShow);
			valueDefRating.gameObject.SetActive(a_bShow);
			valueGold.gameObject.SetActive(a_bShow);
		}

		//전체적으로 표시는 되는데 지원하지 않는 옵션
		public void SetDefenseAndGold(string a_strDefValue, string a_strGoldValue)
		{
			// Both strings are written to label Texts, not value Texts. Only the labels are
			// activated, so the matching value Texts keep whatever active state they had.
			textDefRating.text = a_strDefValue;
			textGold.text = a_strGoldValue;
				
			textDefRating.gameObject.SetActive(true);
			textGold.gameObject.SetActive(true);
		}
	}
}
