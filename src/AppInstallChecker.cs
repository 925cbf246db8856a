/*
 * Tracks which promoted apps from the downloaded config are not installed and chooses one of them
 * to show. Update walks the promo list every frame and starts one native package check at a time.
 * Apps reported as not installed are collected into canPromote until a pass finds nothing left
 * unchecked; a config update starts the passes again. Per-URL view counts are loaded by Initialize
 * and written in Save, and they let GetLowestViewed favour the least-seen URL.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Pattern;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class AppInstallChecker : WelrinorSingleton<AppInstallChecker> {
	public bool AllChecked = false;

	private string PP_KEY = "AppInstallChecker.ViewCount";
	private bool isChecking = false;

	private Dictionary<string, int> viewCount = new Dictionary<string, int>();

	public List<PromoApp> toPromote {
		get {
			if(WelrinorSingleton<ConfigDownloader>.HasInstance && WelrinorSingleton<ConfigDownloader>.Instance.config != null && WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote != null) {
				return WelrinorSingleton<ConfigDownloader>.Instance.config.toPromote;
			}
			// A shared empty list is returned instead of null when no config is available.
			return EMPTY_LIST;
		}
	}
	private List<PromoApp> EMPTY_LIST = new List<PromoApp>();

	public List<PromoApp> canPromote = new List<PromoApp>();

	public void Initialize() {
		viewCount = WelrinorJsonConvert.DeserializeObscuredPrefs<Dictionary<string, int>>(PP_KEY);
		if(viewCount == null) {
			viewCount = new Dictionary<string, int>();
		}
	}

	int GetViewCount(string url) {
		if(viewCount.ContainsKey(url)) {
			return viewCount[url];
		}
		return 0;
	}

	public string GetLowestViewed(List<string> urls) {
		if(urls == null || urls.Count == 0) {
			return null;
		}

		// Starting from a random URL, only a strictly lower count replaces it. With counts a:2,
		// b:0 and c:0, a start of c stays c, while a start of a ends at b.
		string ret = WelrinorRandom.pickRandom<string>(urls);

		foreach (string url in urls) {
			if(GetViewCount(ret) > GetViewCount(url)) {
				ret = url;
			}
		}

		return ret;
	}

	public void Viewed(string url) {
		if(!viewCount.ContainsKey(url)) {
			viewCount[url] = 0;
		}

		// The counts stay in memory until Save writes them to prefs.
		viewCount[url]++;
	}

	protected override void Save() {
		base.Save();
		ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(viewCount));
	}

	protected override void RefreshPause() {
		base.RefreshPause();
		Initialize();
	}

	void AddtoCanPromote(PromoApp orig) {
		// A copy is stored, built with the config's PromoAppDir. For that reason
		// CanPromoteContains compares iosId and package rather than references.
		canPromote.Add(new PromoApp(orig, WelrinorSingleton<ConfigDownloader>.Instance.config.PromoAppDir));
	}

	bool CanPromoteContains(PromoApp orig) {
		foreach (PromoApp item in canPromote) {
			if(item.iosId == orig.iosId && item.package == orig.package) {
				return true;
			}
		}
		return false;
	}

	void OnPackageCheckResult(AN_PackageCheckResult result) {
		// Can't use MonoBehaviour.name to determine whether the GameObject
		// has been destroyed since Unity overrides the "==" operator to
		// conflate "soon to be destroyed", "already destroyed", and
		// "actually null" in order to make comparisons against null still
		// succeed.
		if(this == null) {
			return;
		}

		// Clearing the in-flight flag lets a later Update start the next check.
		isChecking = false;
		UpdateStatusAndroid(result.packageName, result.IsSucceeded);
	}

	void UpdateStatusAndroid(string packageName, bool isInstalled) {
		foreach (var item in toPromote) {
			// Only the first entry with this package name is updated.
			if(item.package == packageName) {
				item.status = isInstalled? PromoApp.Status.INSTALLED : PromoApp.Status.NOT_INSTALLED;
				break;
			}
		}
	}

	/// <summary>
	/// Amazon builds need an amazonId and other builds need a package name. Update skips invalid
	/// entries.
	/// </summary>
	bool IsValidApp(PromoApp p) {
		if (p == null) {
			return false;
		}

		if (WelrinorLibSetting.IsAmazon()) {
			return !string.IsNullOrEmpty(p.amazonId);
		} else {
			return !string.IsNullOrEmpty(p.package);
		}
	}

	void Update() {
		if(AllChecked || toPromote == null) {
			return;
		}
		foreach (PromoApp item in toPromote) {
			if(!IsValidApp(item)) {
				continue;
			}

			if(item.status == PromoApp.Status.NOT_INSTALLED) {
				if(!CanPromoteContains(item)) {
					AddtoCanPromote(item);
				}
			} else if(item.status == PromoApp.Status.UNCHECKED) {
				// Returning here limits the work to one check request per frame. AllChecked is set
				// only after a pass finds no valid app still unchecked.
				Check(item);
				return;
			}
		}

		AllChecked = true;
	}

	void Start() {
		// Unsubscribing before subscribing keeps a repeated Start from attaching the handlers
		// twice.
		ConfigDownloader.ConfigUpdated -= UpdatePromoApps;
		ConfigDownloader.ConfigUpdated += UpdatePromoApps;

		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
		AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
		WelrinorLog.Info("Initialize: " + AndroidNativeUtility.Instance.name);

	}

	protected override void AppIsQuiting() {
		base.AppIsQuiting();

		ConfigDownloader.ConfigUpdated -= UpdatePromoApps;
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
	}

	public void UpdatePromoApps() {
		// A new config makes Update rescan, but canPromote is not cleared, so apps already in it
		// stay there.
		AllChecked = false;
	}

	public PromoApp GetAppToPromote() {
		if(canPromote == null || canPromote.Count == 0) {
			return null;
		}

		// Weighted pick: with weights 1 and 3 the total is 4. A roll of 0 selects the first app,
		// and a roll of 1 to 3 selects the second.
		int totalWeight = 0;
		foreach (var item in canPromote) {
			totalWeight += item.weightage;
		}

		int rand = UnityEngine.Random.Range(0, totalWeight);
		foreach (var item in canPromote) {
			rand -= item.weightage;

			if(rand < 0) {
				return item;
			}
		}
		//should never reach this line....
		return WelrinorRandom.pickRandom<PromoApp>(canPromote);
	}

	void Check(PromoApp app) {
		if(isChecking || app == null) {
			return;
		}

		if(WelrinorLibSetting.IsAmazon()) { //amazon can't check their package for now....
			return;
		}

		// An app whose package equals Communicator.PACKAGE is marked installed without a native
		// check, so it never enters canPromote.
		if(app.package == Communicator.PACKAGE) {
			app.status = PromoApp.Status.INSTALLED;
			return;
		}

		// With an empty package or no native utility, the app stays unchecked and Update tries it
		// again on the next frame.
		if(!string.IsNullOrEmpty(app.package) && AndroidNativeUtility.HasInstance) {
			isChecking = true;
			AndroidNativeUtility.Instance.CheckIsPackageInstalled(app.package);
		}
	}
}
