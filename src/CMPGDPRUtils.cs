// Stand-in for the CMP SDK's GDPR helper: the country is the machine's region, the consent is kept in prefs.
using System;
using System.Globalization;
using UnityEngine;

public class CMPGDPRUtils
{
	// The EU/EEA countries and the UK, where the GDPR applies.
	static readonly string[] enforcedCountries = {
		"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU",
		"MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB"
	};

	static CMPGDPRUtils instance;
	public static CMPGDPRUtils Instance
	{
		get
		{
			if (instance == null)
				Initialize();
			return instance;
		}
	}

	public static void Initialize()
	{
		instance = new CMPGDPRUtils();
		Debug.Log("[CMP] GDPR initialized, enforced country: " + instance.checkIsGDPREnforcedCountry());
	}

	public bool checkIsGDPREnforcedCountry()
	{
		return Array.IndexOf(enforcedCountries, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;
	}

	public void setGDPRAgreedAdStayInformed(bool agreed)
	{
		PlayerPrefs.SetInt("GDPRAgreedAdStayInformed", agreed ? 1 : 0);
		PlayerPrefs.Save();
		Debug.Log("[CMP] GDPR agreed to stay informed by ads: " + agreed);
	}
}
