using System;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// Plays Unity's part and no more: the first scene holds the Preloader, and the home scene's objects
/// are built when the Preloader loads it (the scenes are not written; this stands in for them).
/// </summary>
public static class Launcher
{
	static bool listening;

	/// <summary>A fresh engine on dataFolder, with scene 0 holding the Preloader.</summary>
	public static void Launch(string dataFolder)
	{
		Host.Reset(dataFolder);
		if (!listening)
		{
			listening = true;
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.buildIndex == Constants.Levels.HOME)
				{
					BuildHome();
				}
			};
		}
		new GameObject("Preloader").AddComponent<Preloader>();
	}

	static T Add<T>(Transform parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	static Sprite Blank(string name)
	{
		var tex = new Texture2D(32, 32, TextureFormat.ARGB32, false);
		tex.name = name;
		return Sprite.Create(tex, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 100);
	}

	/// <summary>The home scene's objects, set up as the scene file would before they wake.</summary>
	public static void BuildHome()
	{
		var canvas = new GameObject("Canvas");
		canvas.SetActive(false);
		var root = canvas.AddComponent<Canvas>().transform;

		Add<UpdateCoinsUI>(root, "Coins").gameObject.AddComponent<Text>();
		Add<SaleFooter>(root, "SaleFooter").saleObjs = new GameObject[0];
		Add<ContactUsButton>(root, "ContactUs");
		Add<AchievementsButton>(root, "Achievements");
		Add<PlusOneButton>(root, "PlusOne");
		Add<LeaderboardButton>(root, "Leaderboard");
		var rate = Add<RateCoinsButton>(root, "RateCoins");
		rate.CAN_AWARD_RATE = true;
		rate.coins = new[] { 10, 20, 30 };
		rate.coinsText = Add<Text>(rate.transform, "Offered");

		var buy = Add<BuyDialog>(root, "BuyDialog");
		foreach (var field in typeof(BuyDialog).GetFields().Where(f => f.FieldType == typeof(Sprite)))
		{
			field.SetValue(buy, Blank(field.Name));
		}
		Add<RateDialog>(root, "RateDialog").content = Add<RateDialogUI>(root, "RateContent");
		Add<ChartboostState>(root, "Ads");

		var walk = Add<AnimalWalk>(root, "AnimalWalk");
		var mover = Add<splineMove>(walk.transform, "Mover");
		mover.waypoints = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 0), new Vector3(6, 0, 0) };
		foreach (Action point in new Action[] { walk.FirstPoint, walk.SecondPoint, walk.ThirdPoint, walk.FourthPoint })
		{
			var e = new UnityEvent();
			e.AddListener(() => point());
			mover.events.Add(e);
		}
		foreach (Animals animal in Enum.GetValues(typeof(Animals)))
		{
			if (animal != Animals.NONE)
			{
				var animator = Add<AnimalAnimator>(mover.transform, animal.ToString());
				animator.me = animal;
				animator.GetComponent<SpriteRenderer>().sprite = Blank(animal.ToString().ToLowerInvariant() + "_0");
			}
		}

		canvas.SetActive(true);
	}
}
