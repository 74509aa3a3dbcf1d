/*
 * Runs the fuel shop panel. Fuel and money are stored in PlayerPrefs under "Fuel" and "Money".
 * OnEnable marks the offers the saved money cannot cover, and it replaces the ad offer with a
 * rating button when no rewarded video is ready. OnDisable undoes the money marks. Each purchase
 * path deducts money where there is a price and raises the static SetFuel event with the gallons
 * granted, leaving the fuel total to subscribers. It then updates GameUI's money and HUD and shows
 * a success panel whose rays Update spins. The panel will not close while saved fuel is zero or
 * below.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FuelScreen : MonoBehaviour
{
	[SerializeField]GameObject m_WarningGameObj;
	/// <summary>
	/// Raised with the number of gallons granted; nothing in this class writes "Fuel" itself.
	/// </summary>
	public static event Action<float> SetFuel;
	/// <summary>
	/// Set only when the panel opened with no fuel and a warning object exists, so closing can give
	/// play back to GameControl.
	/// </summary>
	bool m_IsFuelOver;
	[SerializeField]float m_FullTankValue;
	[SerializeField]float m_5GallonValue;
	[SerializeField]Text m_FullTankValueText,m_5GallonValueText;
	[SerializeField]GameObject m_FullTankNotEnoughMoney,m_FullTankValueBG,m_5GallonNotEnoughMoney,m_5GallonValueBG,m_PurchaseSuccess;
	[SerializeField]Text m_PurchaseText;
	[SerializeField]Transform m_GodRays;
	[SerializeField]float m_GodRaysSpeed;
	[SerializeField]GameObject m_1Gallon,m_RateUs,m_FuelPopUp;
	[SerializeField]Text m_FuelPopUpMessage;
	[SerializeField]AudioSource m_FullFuelAudioSource;
	void OnEnable ( )
	{
		if ( PlayerPrefs.GetFloat ("Fuel") <= 0 )
		{
			if(m_WarningGameObj)
			{
				m_WarningGameObj.SetActive(true);
				m_IsFuelOver = true;
			}
		}
		m_FullTankValueText.text = "$ " + m_FullTankValue;
		m_5GallonValueText.text = "$ " + m_5GallonValue;
		// When money is below a price, that offer's price background is swapped for a
		// not-enough-money marker; OnDisable turns both pairs back.
		if(PlayerPrefs.GetFloat ("Money") < m_FullTankValue)
		{
			m_FullTankNotEnoughMoney.SetActive(true);
			m_FullTankValueBG.SetActive(false);
		}
		if(PlayerPrefs.GetFloat ("Money") < m_5GallonValue)
		{
			m_5GallonNotEnoughMoney.SetActive(true);
			m_5GallonValueBG.SetActive(false);
		}
		// With no rewarded video ready, the one-gallon ad offer is hidden and the rate-us button
		// is shown.
		if(!IronSource.Agent.isRewardedVideoAvailable())
		{
			m_1Gallon.SetActive(false);
			m_RateUs.SetActive(true);
		}

	}
	void OnDisable ( )
	{
		if(m_WarningGameObj)
		{
			m_WarningGameObj.SetActive(false);
		}
		m_FullTankNotEnoughMoney.SetActive(false);
		m_FullTankValueBG.SetActive(true);
		m_5GallonNotEnoughMoney.SetActive(false);
		m_5GallonValueBG.SetActive(true);


	}
	public void OnBuyFullTank()
	{
	  // With more than 4 gallons saved, a paid top-up is refused and a popup is shown instead.
	  if(PlayerPrefs.GetFloat("Fuel")>4)
	  {
		  ShowFuelPopUp("You have got enough fuel.");
		  return;
	  }
	  if(PlayerPrefs.GetFloat("Money")>=m_FullTankValue)
	  {
		  // Example: with Money at 30 and a price of 20, 10 is saved and 5 gallons are granted;
		  // money below the price does nothing.
		  PlayerPrefs.SetFloat("Money",PlayerPrefs.GetFloat("Money")-m_FullTankValue);
		  float val=5f;
		  if(SetFuel!=null)
		  {
			  SetFuel(val);
		  }
		  if(GameUI.manager)
		  {
			   GameUI.manager.myMoney = PlayerPrefs.GetFloat("Money");
		  		GameUI.manager.UpdateTaxiHUD();
		  }
		  if(m_WarningGameObj)
		  {
			  m_WarningGameObj.SetActive(false);
		  }
		  m_PurchaseText.text="You recieved "+val+" gallons of fuel";
		  m_PurchaseSuccess.SetActive(true);
		  // Reports the new balance as the leaderboard score, with the fraction dropped.
		  GPGSManager.Instance.AddToLeaderBorad (PlayerPrefs.GetFloat ("Money"));
	  }
	}
	public void OnBuy5Gallon()
	{
	  if(PlayerPrefs.GetFloat("Fuel")>4)
	  {
		  ShowFuelPopUp("You have got enough fuel.");
		  return;
	  }
	  if(PlayerPrefs.GetFloat("Money")>=m_5GallonValue)
	  {
		  PlayerPrefs.SetFloat("Money",PlayerPrefs.GetFloat("Money")-m_5GallonValue);
		  // This offer grants 2.5 gallons.
		  float val=2.5f;
		  if(SetFuel!=null)
		  {
			  SetFuel(val);
		  }
		  if(GameUI.manager)
		  {
		  GameUI.manager.myMoney = PlayerPrefs.GetFloat("Money");
		  GameUI.manager.UpdateTaxiHUD();
		  }
		  if(m_WarningGameObj)
		  {
			  m_WarningGameObj.SetActive(false);
		  }
		  m_PurchaseText.text="You recieved "+val+" gallons of fuel";
		  m_PurchaseSuccess.SetActive(true);
		  GPGSManager.Instance.AddToLeaderBorad (PlayerPrefs.GetFloat ("Money"));
	  }
	}
	bool _giveFuel;
	public void OnBuy1Gallon()
	{
		GPGSManager.Instance.AddToLeaderBorad (PlayerPrefs.GetFloat ("Money"));
		_giveFuel=false;
		Debug.Log("Ads : " + IronSource.Agent.isRewardedVideoAvailable());
		if(IronSource.Agent.isRewardedVideoAvailable())
		{
			// The grant below follows straight after this call, within the same method.
			IronSource.Agent.showRewardedVideo ();
			_giveFuel=true;
		}
		if(_giveFuel)
		{
			 float val=1;
			  if(SetFuel!=null)
			  {
				  SetFuel(val);
			  }
			  if(GameUI.manager)
			  {
			  GameUI.manager.myMoney = PlayerPrefs.GetFloat("Money");
			  GameUI.manager.UpdateTaxiHUD();
			  }
			  if(m_WarningGameObj)
			  {
				  m_WarningGameObj.SetActive(false);
			  }
			  m_PurchaseText.text="You recieved "+val+" gallons of fuel";
			  m_PurchaseSuccess.SetActive(true);
		}
	}
	/// <summary>
	/// With zero or less saved fuel the click does nothing, so the panel stays open. Otherwise the
	/// panel closes and, if it opened empty, GameControl's CanPlay is set.
	/// </summary>
	public void OnCloseButton()
	{
		if(PlayerPrefs.GetFloat("Fuel")<=0)
		{
		}else
		{
			gameObject.SetActive(false);
			if(m_IsFuelOver)
			{
				GameControl.manager.CanPlay=true;
				m_IsFuelOver=false;
			}
		}
	}
	public void OnRateUsClick()
	{
		// The store page opens in every case, but the 5 gallons and the success panel come only
		// when SetFuel has subscribers.
		Application.OpenURL ("market://details?id=com.bribevel.busdriversimulator2018");
		if(SetFuel!=null)
		{
			SetFuel(5);
			m_PurchaseText.text="You recieved "+5f+" gallons of fuel";
		  m_PurchaseSuccess.SetActive(true);
		}

	}
	/// <summary>
	/// Fills the tank by raising SetFuel with 5, then shows the full-tank popup and plays its
	/// sound.
	/// </summary>
	public void SetFuelFull()
	{
		if(SetFuel!=null)
		{
		SetFuel(5);
		}
		ShowFuelPopUp("Your fuel tank is full.");
		m_FullFuelAudioSource.Play();
	}
	void ShowFuelPopUp(string message)
	{
		m_FuelPopUpMessage.text=message;
		m_FuelPopUp.SetActive(true);
	}
	void Update ( )
	{
		if(m_PurchaseSuccess.activeSelf)
		{
			// While the success panel is active, the rays spin about their z axis at
			// m_GodRaysSpeed times 45 degrees per second; a speed of 2 gives 90 degrees per
			// second.
			m_GodRays.Rotate(Vector3.forward * m_GodRaysSpeed * 45 * Time.deltaTime);
		}
	}
}
