using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Welrinor
{
	/// <summary>
	/// One of the studio's other games, to promote while it is not installed.
	/// </summary>
	public class PromoApp
	{
		public enum Status
		{
			UNCHECKED,
			INSTALLED,
			NOT_INSTALLED
		}

		public int rankOrder;
		public int weightage;
		public string name;
		public string description;
		public string package;
		public string iosId;
		public string iosUrl;
		public string amazonId;
		public List<string> iconUrls = new List<string>();
		public List<string> interstitialUrls = new List<string>();
		/// <summary>
		/// Found on this device, so it is not part of the config.
		/// </summary>
		[JsonIgnore]
		public Status status = Status.UNCHECKED;

		public PromoApp()
		{
		}

		/// <summary>
		/// A copy whose relative icon and interstitial paths are made absolute against promoAppDir.
		/// </summary>
		public PromoApp(PromoApp orig, string promoAppDir)
		{
			rankOrder = orig.rankOrder;
			weightage = orig.weightage;
			name = orig.name;
			description = orig.description;
			package = orig.package;
			iosId = orig.iosId;
			iosUrl = orig.iosUrl;
			amazonId = orig.amazonId;
			status = orig.status;
			iconUrls = orig.iconUrls.Select(url => Absolute(url, promoAppDir)).ToList();
			interstitialUrls = orig.interstitialUrls.Select(url => Absolute(url, promoAppDir)).ToList();
		}

		private static string Absolute(string url, string dir)
		{
			return Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : new Uri(new Uri(dir), url).ToString();
		}
	}
}
