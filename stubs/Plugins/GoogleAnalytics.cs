// Stand-in for Stan's Assets' Google Analytics plug-in. The client builds real Measurement
// Protocol hits (key=value pairs); the analytics server is not rebuilt, so a sent hit is appended
// as one line to analytics.log in the data folder and printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;

public enum GoogleAnalyticsHitType
{
	APPVIEW,
	EVENT,
	TRANSACTION,
	ITEM
}

public class GoogleAnalytics : SA.Pattern.Singleton<GoogleAnalytics>
{
	static GoogleAnalyticsClient client;

	public static GoogleAnalyticsClient Client
	{
		get { return client ?? (client = new GoogleAnalyticsClient()); }
	}

	static GoogleAnalytics()
	{
		Host.Resetting += () => client = null;
	}

	/// <summary>Settings: the campaign the app was installed from (STUB_CAMPAIGN_SOURCE, _NAME, _CONTENT).</summary>
	public string CampaignSource
	{
		get { return Environment.GetEnvironmentVariable("STUB_CAMPAIGN_SOURCE"); }
	}

	public string CampaignName
	{
		get { return Environment.GetEnvironmentVariable("STUB_CAMPAIGN_NAME"); }
	}

	public string CampaignContent
	{
		get { return Environment.GetEnvironmentVariable("STUB_CAMPAIGN_CONTENT"); }
	}

	public static void Send(string request)
	{
		File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), request + "\n");
		Debug.Log("[analytics] " + request);
	}
}

public class GoogleAnalyticsClient
{
	static readonly string[] HitTypes = { "screenview", "event", "transaction", "item" };
	readonly List<KeyValuePair<string, string>> hit = new List<KeyValuePair<string, string>>();
	readonly List<KeyValuePair<string, string>> nextHit = new List<KeyValuePair<string, string>>();
	string userId;
	bool sent;

	public string lastScreenName { get; private set; }

	void Add(string key, object value)
	{
		// What is set after a hit was sent goes with the next hit.
		(sent ? nextHit : hit).Add(new KeyValuePair<string, string>(key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
	}

	public void CreateHit(GoogleAnalyticsHitType hitType)
	{
		hit.Clear();
		sent = false;
		Add("v", 1);
		Add("t", HitTypes[(int)hitType]);
		if (userId != null)
		{
			Add("uid", userId);
		}
		hit.AddRange(nextHit.Where(p => p.Key != "uid"));
		nextHit.Clear();
	}

	public void Send()
	{
		sent = true;
		GoogleAnalytics.Send(string.Join("&", hit.Select(p => p.Key + "=" + WebUtility.UrlEncode(p.Value))));
	}

	public void SendEventHit(string category, string action, string label, int value = -1)
	{
		CreateHit(GoogleAnalyticsHitType.EVENT);
		SetEventCategory(category);
		SetEventAction(action);
		SetEventLabel(label);
		if (value != -1)
		{
			SetEventValue(value);
		}
		Send();
	}

	public void SetScreenName(string name)
	{
		lastScreenName = name;
		Add("cd", name);
	}

	public void SetUserId(string id)
	{
		userId = id;
		Add("uid", id);
	}

	public void SetCampaignSource(string source) { Add("cs", source); }
	public void SetCampaignName(string name) { Add("cn", name); }
	public void SetCampaignMedium(string medium) { Add("cm", medium); }
	public void SetEventCategory(string category) { Add("ec", category); }
	public void SetEventAction(string action) { Add("ea", action); }
	public void SetEventLabel(string label) { Add("el", label); }
	public void SetEventValue(int value) { Add("ev", value); }
	public void SetDocumentTitle(string title) { Add("dt", title); }
	public void SetDocumentPath(string path) { Add("dp", path); }
	public void SetTransactionID(string id) { Add("ti", id); }
	public void SetTransactionAffiliation(string affiliation) { Add("ta", affiliation); }
	public void SetCurrencyCode(string code) { Add("cu", code); }
	public void SetTransactionRevenue(float revenue) { Add("tr", revenue); }
	public void SetTransactionShipping(float shipping) { Add("ts", shipping); }
	public void SetTransactionTax(float tax) { Add("tt", tax); }
	public void SetItemName(string name) { Add("in", name); }
	public void SetItemCode(string code) { Add("ic", code); }
	public void SetItemPrice(float price) { Add("ip", price); }
	public void SetItemQuantity(int quantity) { Add("iq", quantity); }
	public void SetItemCategory(string category) { Add("iv", category); }
	public void SetCustomDimension(int index, string value) { Add("cd" + index, value); }
}
