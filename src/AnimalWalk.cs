/*
 * Runs a recurring animal walk along a spline. Awake hides every child animal and keeps the
 * unlocked ones. Start then shows one after a delay, sends it along the path in a random
 * direction, and reschedules itself until GameOver is called. The four point methods pause the
 * mover, change its speed and show or hide it, with isStraight deciding which of them acts which
 * way.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
 using SWS;

public class AnimalWalk : MonoBehaviour {
	bool isTest = AppConfig.TEST;

	splineMove animalMover;
	List<AnimalAnimator> unlockedAnims;
	bool isStraight = false;
	AnimalAnimator animal = null; //could be null

	bool isGameOver = false;

	public void FirstPoint() {
		animalMover.gameObject.SetActive(isStraight);
	}

	public void SecondPoint() {
		PauseAnim(1);
		animalMover.ChangeSpeed(isStraight ? 0.5f : 0.7f);
	}

	public void ThirdPoint() {
		PauseAnim(2);
		animalMover.ChangeSpeed(!isStraight ? 0.5f : 0.7f);
	}

	public void FourthPoint() {
		animalMover.gameObject.SetActive(!isStraight);
	}

	public void GameOver() {
		isGameOver = true;
	}

	void PauseAnim(float delay) {
		animalMover.Pause();
		if(animal!=null) {
			animal.StopAnim();
		}
		// After delay seconds the walk resumes and the animation restarts. The call is tied to
		// this object, so OnDestroy cancels it.
		LeanTween.delayedCall(gameObject, delay, () => {
			if(animal!=null) {
				animal.StartAnim();
			}
			animalMover.Resume();
		});
	}

	void Awake () {
		animalMover = GetComponentInChildren<splineMove>();

		unlockedAnims = new List<AnimalAnimator>();
		var tempAnimations = GetComponentsInChildren<AnimalAnimator>(true);

		foreach (var item in tempAnimations) {
			if(WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(item.me)) {
				unlockedAnims.Add(item);
			}

			item.gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		// The no-argument call hides every animal before the first appearance. Test mode waits 1
		// second instead of 7 to 12.
		if(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn && unlockedAnims.Count > 0) {
			EnableAnimal();
			LeanTween.delayedCall(gameObject, isTest ? 1f : Random.Range(7f, 12f), () => {
				ShowAnimal();
			});
		}
		else {
			gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		LeanTween.cancel(gameObject);
	}

	void ShowAnimal() {
		if(isGameOver) {
			return;
		}

		// The animal the unlock manager names for the current level is preferred. The random
		// fallback runs only while no animal has been chosen yet; later it keeps the previous one.
		Animals ret = WelrinorSingleton<UnlockManager>.Instance.ToUnlockAnimal(GlobalData.GetCurrentLevel(), false);

		foreach (AnimalAnimator item in unlockedAnims) {
			if(item.me == ret) {
				animal = item;
				break;
			}
		}

		if(animal == null) {
			animal = WelrinorRandom.pickRandom<AnimalAnimator>(unlockedAnims);
		}

		isStraight = WelrinorRandom.getRandomBool();

		EnableAnimal(animal);

		// Straight walks run the path forward turned 180 degrees; other walks run it in reverse
		// with no rotation.
		animalMover.reverse = !isStraight;
		animalMover.transform.rotation = Quaternion.Euler(new Vector3(0, isStraight ? 180 : 0, 0));

		animalMover.StartMove();
		// The next walk comes 40 to 60 seconds later, or 18 to 22 in test mode.
		LeanTween.delayedCall(gameObject, AnimalRepeatRate(), () =>{
			ShowAnimal();
		});
	}

	void EnableAnimal(AnimalAnimator toShow = null) {
		foreach (AnimalAnimator item in unlockedAnims) {
			if(item!=null) {
				item.gameObject.SetActive(false);
			}
		}

		if(toShow != null) {
			toShow.gameObject.SetActive(true);
		}
	}

	float AnimalRepeatRate() {
		if(isTest) {
			return Random.Range(18f, 22f);
		} else {
			return Random.Range(40f, 60f);
		}
	}
}
