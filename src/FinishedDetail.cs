/*
 * Fills one results row with a description and a coin amount whose digit groups are split by
 * spaces.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishedDetail : MonoBehaviour
{
	public Text descriptionText;
	public Text coinsText;

	public void Initialize(string description, int coins)
	{
		descriptionText.text = description;
		coinsText.text = coins.ToString ("#,##0").Replace(",", " ");
	}

}
