/*
 * Supplies the game's active configuration. That is the config fetched by the Dalmelix user-device
 * manager when one exists, otherwise a locally built default listing six cross-promoted apps. The
 * default is built on the first read that needs it and reused afterwards. ConfigDownloaded lets
 * the code that receives a config notify ConfigUpdated subscribers. The static factories each
 * produce one fresh PromoApp, and the Config constructor calls them to fill toPromote.
 */
namespace Welrinor
{
	using System.Collections.Generic;
	using System;
	using UnityEngine;
	using Newtonsoft.Json;

	public class ConfigDownloader : WelrinorSingleton<ConfigDownloader>
	{
		private static Action ms;
		/// <summary>
		/// Starts as an empty lambda, so ConfigDownloaded can invoke it directly even before anyone
		/// subscribes.
		/// </summary>
		public static Action ConfigUpdated = () => {};

		/// <summary>
		/// Lazily created fallback that config returns when no fetched config is available. It is
		/// kept so repeated reads return the same instance.
		/// </summary>
		private Config defaultConfig;

		/// <summary>
		/// The fetched config wins whenever the manager instance exists and has a non-null
		/// lastFetchConfig. Otherwise the fallback is returned, so this getter never yields null.
		/// HasInstance is checked first, so a read does not go through Instance when no manager
		/// exists.
		/// </summary>
		public Config config
		{
			get{
				if(Dalmelix.API.DalmelixAPIUserDeviceManager.HasInstance && Dalmelix.API.DalmelixAPIUserDeviceManager.Instance.lastFetchConfig != null)
					return Dalmelix.API.DalmelixAPIUserDeviceManager.Instance.lastFetchConfig;
				if(defaultConfig == null) defaultConfig = new Config();
					return defaultConfig;
			}
		}

		/// <summary>
		/// Only a non-null config fires ConfigUpdated; a null argument raises no event.
		/// </summary>
		public void ConfigDownloaded(Config newConfig)
		{
			if(newConfig != null) ConfigUpdated();
		}

		#region promoApps
		/// <summary>
		/// Each factory returns a new PromoApp, so changing one instance does not affect another.
		/// Image entries are given as relative paths with no host.
		/// </summary>
		public static PromoApp newBabyWitch()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 30;
			app.weightage = 50;
			app.name = "Baby Witch";
			app.description = "Pop Bubbles with Baby Witch";
			app.package = "com.calvolin.BabyWitch";
			app.iosId = "1000614370";
			app.iosUrl = "babywitch://";
			// AddRange relies on PromoApp creating iconUrls and interstitialUrls itself, since the
			// factories never assign these lists.
			app.iconUrls.AddRange(new string[]{"babywitch/icons/1.png","babywitch/icons/2.png","babywitch/icons/3.png"});
			app.interstitialUrls.AddRange(new string[]{"babywitch/interstitials/1.png","babywitch/interstitials/2.png","babywitch/interstitials/3.png"});
			return app;
		}

		public static PromoApp newBubbleShooterWitch()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 11;
			app.weightage = 100;
			app.name = "Bubble Shooter Witch";
			app.description = "Pop Bubbles with Bubble Shooter Witch";

			app.package = "com.calvolin.BubbleShooterWitch";
			app.iosId = "1140629728";
			app.iosUrl = "bubbleshooterwitch://";
			// Eight icons and five interstitials here, while the other five factories each list
			// three icons.
			app.iconUrls.AddRange(new string[]{"bubbleshooterwitch/icons/1.png", "bubbleshooterwitch/icons/2.png", "bubbleshooterwitch/icons/3.png", "bubbleshooterwitch/icons/4.png", "bubbleshooterwitch/icons/5.png", "bubbleshooterwitch/icons/6.png", "bubbleshooterwitch/icons/7.png", "bubbleshooterwitch/icons/8.png"});
			app.interstitialUrls.AddRange(new string[]{"bubbleshooterwitch/interstitials/1.png", "bubbleshooterwitch/interstitials/2.png", "bubbleshooterwitch/interstitials/3.png", "bubbleshooterwitch/interstitials/4.png", "bubbleshooterwitch/interstitials/5.png"});
			return app;
		}

		public static PromoApp newBubbleBlossom()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 10;
			app.weightage = 100;
			app.name = "Bubble Blossom";
			app.description = "Pop Bubbles with Pretty Princess";

			app.package = "com.calvolin.BubbleBlossom";
			app.iosId = "1073332797";
			app.iosUrl = "bubbleblossom://";
			app.iconUrls.AddRange(new string[]{"bubbleblossom/icons/1.png","bubbleblossom/icons/2.png","bubbleblossom/icons/3.png"});
			app.interstitialUrls.AddRange(new string[]{"bubbleblossom/interstitials/1.png", "bubbleblossom/interstitials/2.png", "bubbleblossom/interstitials/3.png", "bubbleblossom/interstitials/4.png", "bubbleblossom/interstitials/5.png", "bubbleblossom/interstitials/6.png"});
			return app;
		}

		public static PromoApp newChocolateLand()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 50;
			app.weightage = 10;
			app.name = "Baby Chocolate Land";
			app.description = "Have you been to Chocolate Land?";
			app.package = "com.calvolin.BabyCandyCrush";
			app.iosId = "1041788031";
			app.iosUrl = "babychocolateland://";
			app.iconUrls.AddRange(new string[]{"babychocolateland/icons/1.png","babychocolateland/icons/2.png","babychocolateland/icons/3.png"});
			app.interstitialUrls.AddRange(new string[]{"babychocolateland/interstitials/1.png", "babychocolateland/interstitials/2.png", "babychocolateland/interstitials/3.png"});
			return app;
		}

		public static PromoApp newPetRescue()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 40;
			app.weightage = 15;
			app.name = "Baby Pet Rescue";
			app.description = "Match three pets for super fun";
			app.package = "com.calvolin.BabyPetRescue";
			app.iosId = "1067526634";
			app.iosUrl = "babypetrescue://";
			app.iconUrls.AddRange(new string[]{"babypetrescue/icons/1.png","babypetrescue/icons/2.png","babypetrescue/icons/3.png"});
			app.interstitialUrls.AddRange(new string[]{"babypetrescue/interstitials/1.png", "babypetrescue/interstitials/2.png", "babypetrescue/interstitials/3.png"});
			return app;
		}

		public static PromoApp newVeggieParty()
		{
			PromoApp app = new PromoApp();
			app.rankOrder = 15;
			app.weightage = 100;
			app.name = "Veggie Party";
			app.description = "Join Veggies for party !!!";
			app.package = "com.calvolin.VeggieParty";
			app.iosId = "1140639386";
			app.iosUrl = "veggieparty://";
			app.iconUrls.AddRange(new string[]{"veggieparty/icons/1.png","veggieparty/icons/2.png","veggieparty/icons/3.png"});
			app.interstitialUrls.AddRange(new string[]{"veggieparty/interstitials/1.png", "veggieparty/interstitials/2.png", "veggieparty/interstitials/3.png"});
			return app;
		}
		#endregion

		/// <summary>
		/// Serializable applies to the nested Config class below; the region directive between them
		/// does not change that.
		/// </summary>
		[Serializable]
		#region Config
		public class Config
		{
			/// <summary>
			/// Every new Config is a full default. It takes its creation time from UnbiasedTime
			/// converted to UTC, plus a default Setting, the promo directory, empty award and
			/// whitelist lists, and six promo apps.
			/// </summary>
			public Config ()
			{
				DateCreated = UnbiasedTime.Instance.Now().ToUniversalTime();
				setting = new Setting();

				PromoAppDir = "https://s3.amazonaws.com/calvolin.com/crosspromo/";

				toPromote = new List<PromoApp>();
				toAward = new List<AdminGift>();
				whiteList = new List<string>();

				// The apps are added in this fixed order, which is not rankOrder order: their
				// ranks come out as 10, 11, 40, 15, 30, 50.
				toPromote.Clear();
				toPromote.Add(newBubbleBlossom());
				toPromote.Add(newBubbleShooterWitch());
				toPromote.Add(newPetRescue());
				toPromote.Add(newVeggieParty());
				toPromote.Add(newBabyWitch());
				toPromote.Add(newChocolateLand());
			}

			public class Setting
			{
				public Setting()
				{
					MinGap = 90;
					Adjust = 1f;
					NewLevelsTime = DateTime.MinValue;
				}

				public int MinGap { get; set; }
				public float Adjust { get; set; }
				public DateTime NewLevelsTime { get; set; }

				public override string ToString()
				{
					return string.Format("[Setting: MinGap={0}, Adjust={1}, NewLevelsTime = {2}]", MinGap, Adjust, NewLevelsTime.ToWelrinorUtcString());
				}
			}

			#region Properties
			public DateTime DateCreated{ get; set;}
			public Setting setting{ get; set;}
			public string PromoAppDir{ get; set;}
			public List<PromoApp> toPromote{ get; set;}
			public List<AdminGift> toAward{ get; set;}
			public List<string> whiteList{ get; set;}
			#endregion

			/// <summary>
			/// Prints the whole config as indented JSON through the ignore-null serializer, so null
			/// members do not appear.
			/// </summary>
			public override string ToString ()
			{
				return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Formatting.Indented);
			}
		}
		#endregion
	}
}
