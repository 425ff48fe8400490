// Loads a config of the plugin manager: a plain key/value XML (<config><KEY>value</KEY>...</config>)
// read from a URL through WWW; raises XmlLoadEvent with its values or XmlLoadFailEvent with the URL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class XmlLoader : MonoBehaviour
{
	public static XmlLoader instance;

	public event AdAction<Dictionary<string, string>> XmlLoadEvent;

	public event AdActionString XmlLoadFailEvent;

	public void LoadXml(string url)
	{
		StartCoroutine(Load(url));
	}

	private IEnumerator Load(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		Dictionary<string, string> config = null;
		if (www.error == null)
		{
			try
			{
				config = Parse(www.text);
			}
			catch (Exception ex)
			{
				PMLogger.LogWarning("XmlLoader: " + url + " is not a config: " + ex.Message);
			}
		}
		if (config == null)
		{
			if (XmlLoadFailEvent != null)
				XmlLoadFailEvent(url);
		}
		else if (XmlLoadEvent != null)
		{
			XmlLoadEvent(config);
		}
	}

	/// Values of a key/value XML, one element per key under the root.
	public static Dictionary<string, string> Parse(string xml)
	{
		Dictionary<string, string> config = new Dictionary<string, string>();
		foreach (XElement element in XDocument.Parse(xml).Root.Elements())
			config[element.Name.LocalName] = element.Value.Trim();
		return config;
	}
}
