/*
 * Tests the home scene's animal walker, the animal animator and item components, the coin counter
 * and the plus-one button. Most tests launch the game into the test data folder and step time with
 * Host.Run.
 */
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;
using Xunit;

public class HomeSceneTests : GameTest
{
	[Fact]
	public void AnUnlockedAnimalWalksPausesAndHidesAtTheEnd()
	{
		AppConfig.TEST = true;
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(30);
		Launch(2.5f);
		var shown = Host.Find("Mover").GetComponent<splineMove>().GetComponentsInChildren<AnimalAnimator>(false);
		var animal = Assert.Single(shown);
		Assert.True(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(animal.me));
		Host.Run(1);
		// One more second into the walk, the animal pauses, seen as its Animator switched off.
		// Twelve more seconds end the walk, and the mover is gone.
		Assert.False(animal.GetComponent<Animator>().enabled);
		Host.Run(12);
		Assert.Null(Host.Find("Mover"));
	}

	[Fact]
	public void WithAnimalsOffTheWalkerSwitchesOff()
	{
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(30);
		Launcher.Launch(Folder);
		// Animals are switched off after Launcher.Launch but before any time is run.
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn = false;
		Host.Run(1);
		Assert.Null(Host.Find("AnimalWalk"));
	}

	[Fact]
	public void TheAnimatorFreezesOnTheEndingFrameAndItemsFollowUnlocks()
	{
		var animator = new GameObject("dog").AddComponent<AnimalAnimator>();
		var sprite = animator.GetComponent<SpriteRenderer>();
		sprite.sprite = Sprite.Create(new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = "dog_3" }, new Rect(0, 0, 2, 2), Vector2.zero, 100);
		// After StopAnim, a frame on sprite dog_3 leaves the Animator speed at 3. Once the sprite
		// is dog_0, the Animator is disabled.
		animator.StopAnim();
		Host.Frame();
		Assert.Equal(3f, animator.GetComponent<Animator>().speed);
		sprite.sprite = Sprite.Create(new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = "dog_0" }, new Rect(0, 0, 2, 2), Vector2.zero, 100);
		Host.Frame();
		Assert.False(animator.GetComponent<Animator>().enabled);
		animator.StartAnim();
		Assert.True(animator.GetComponent<Animator>().enabled);

		var go = new GameObject("item");
		go.SetActive(false);
		var item = go.AddComponent<AnimalItem>();
		// An unlocked-only item turns itself off on enable until level 50 unlocks the pelican, and
		// turns off again once animals are switched off.
		item.me = Animals.PELICAN;
		item.unlockedOnly = true;
		go.SetActive(true);
		Assert.False(go.activeSelf);
		Assert.Equal("Pelican", item.GetName());
		WelrinorSingleton<ScoreManager>.Instance.CheckLevelsAreUnlocked(50);
		go.SetActive(true);
		Assert.True(go.activeSelf);
		WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn = false;
		go.SetActive(false);
		go.SetActive(true);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void TheCoinsTextCountsUpToTheNewTotal()
	{
		Launch(1);
		var text = Host.Find("Coins").GetComponent<Text>();
		Assert.Equal("0", text.text);
		WelrinorSingleton<ItemManager>.Instance.AddGems(15000);
		Host.Run(0.5f);
		// Half a second in, the text shows neither the old nor the new total, so the count is
		// still running; by 1.1 seconds it reads 15K.
		Assert.DoesNotContain(text.text, new[] { "0", "15K" });
		Host.Run(0.6f);
		Assert.Equal("15K", text.text);
	}

	[Fact]
	public void ThePlusOneButtonShowsFromTheSecondSessionAndCountsClicks()
	{
		Launch(1);
		// The first session hides the plus-one button. The second shows it, and a click moves
		// PlusOneIndex to 1, while an index of 10 hides it again.
		Assert.True(Logged("Not showing plus one to new or old user: 0"));
		Assert.False(AN_PlusButton.Click());

		Relaunch(1);
		Assert.True(AN_PlusButton.Click());
		Assert.Equal(1, PlayerPrefs.GetInt("PlusOneIndex", 0));
		Host.Find("PlusOne").SetActive(false);
		Assert.False(AN_PlusButton.Last.IsShown);

		PlayerPrefs.SetInt("PlusOneIndex", 10);
		Relaunch(1);
		Assert.False(AN_PlusButton.Click());
	}
}
