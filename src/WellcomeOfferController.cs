// The welcome offer: from the first start it runs for offerDurationInHours, shown by its buttons
// (WellcomeOfferButton) with the time left, until it is bought or runs out. Its prices come from the store.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WellcomeOfferController : MonoBehaviour
{
	private static WellcomeOfferController instance = null;
	public static WellcomeOfferController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(WellcomeOfferController)) as WellcomeOfferController;
			}
			return instance;
		}
	}

	public List<GameObject> objectsOfWellcomeOffer = new List<GameObject>();
	public List<Text> timeOfWellcomeOffer = new List<Text>();

	/// <summary>The offer's in-app products, and the label that shows each one's price.</summary>
	public string[] productIds;
	public Text[] priceTexts;

	public int offerDurationInHours = 48;

	const string startTimeKey = "wellcomeOfferStartTime";
	const string boughtKey = "wellcomeOfferBought";

	int endTime;

	void Start()
	{
		if (GameDataManager.PlayerPrefsGetInt(boughtKey) == 1)
		{
			HideOffer();
			return;
		}

		int startTime = GameDataManager.PlayerPrefsGetInt(startTimeKey);
		if (startTime == 0)
		{
			startTime = GameTimer.Instance.GetNowSeconds();
			GameDataManager.PlayerPrefsSetInt(startTimeKey, startTime);
		}
		endTime = startTime + offerDurationInHours * 3600;
	}

	void Update()
	{
		int secondsLeft = endTime - GameTimer.Instance.GetNowSeconds();
		if (secondsLeft <= 0)
		{
			HideOffer();
			return;
		}

		string time = (secondsLeft / 3600) + ":" + (secondsLeft / 60 % 60).ToString("00") + ":" + (secondsLeft % 60).ToString("00");
		for (int i = 0; i < timeOfWellcomeOffer.Count; i++)
		{
			timeOfWellcomeOffer[i].text = time;
		}
	}

	void HideOffer()
	{
		for (int i = 0; i < objectsOfWellcomeOffer.Count; i++)
		{
			objectsOfWellcomeOffer[i].SetActive(false);
		}
		enabled = false;
	}

	public void UpdatePrices()
	{
		for (int i = 0; i < productIds.Length; i++)
		{
			priceTexts[i].text = PluginManager.GetInappFormattedPrice(productIds[i]);
		}
	}

	public void BuyStarterPack()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.starterPack);
	}

	public void BuyProPack()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.proPack);
	}

	/// <summary>A bought pack ends the offer: its buttons go and its board closes.</summary>
	public void WellcomeOfferSuccess()
	{
		GameDataManager.PlayerPrefsSetInt(boughtKey, 1);
		HideOffer();
		BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
	}
}
