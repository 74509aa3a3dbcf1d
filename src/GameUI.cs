/*
 * Writes myMoney, after "$ ", and the Fuel pref into the HUD's two texts whenever UpdateTaxiHUD is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
	public static GameUI manager;
	public float myMoney;
	[SerializeField]Text m_MoneyText,m_FuelText;
	void Awake ( )
	{
		manager = this;
	}
	public void UpdateTaxiHUD ( )
	{
		m_MoneyText.text = "$ " + myMoney;
		m_FuelText.text = "" + PlayerPrefs.GetFloat ("Fuel");
	}
}
