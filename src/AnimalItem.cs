/*
 * Hides an animal entry on enable if the animal is locked outside test mode or if the user has
 * animals switched off. It also gives the animal's localized name.
 */
using UnityEngine;
using Google2u.Localization;
using Welrinor;

public class AnimalItem : MonoBehaviour {
	public Animals me;
	public bool unlockedOnly = false;
	public bool respectAnimalSetting = true;

	void OnEnable () {
		// TEST skips only the unlock check; the user's animal setting below still applies in test
		// mode.
		if(!AppConfig.TEST && unlockedOnly && !WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(me)) {
			gameObject.SetActive(false);
		}

		if(respectAnimalSetting && !WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn) {
			gameObject.SetActive(false);
		}
	}

	public string GetName() {
		switch(me) {
			case Animals.CHICKEN:
				return TextStrings.Get(rowIds.ID_CHICKEN);
			case Animals.DOG:
				return TextStrings.Get(rowIds.ID_DOG);
			case Animals.DUCK:
				return TextStrings.Get(rowIds.ID_DUCK);
			case Animals.PEACOCK:
				return TextStrings.Get(rowIds.ID_PEACOCK);
			case Animals.TURTLE:
				return TextStrings.Get(rowIds.ID_TURTLE);
			case Animals.BLUE_BIRD:
				return TextStrings.Get(rowIds.ID_BLUEBIRD);
			case Animals.PELICAN:
				return TextStrings.Get(rowIds.ID_PELICAN);
			case Animals.WOODPECKER:
				return TextStrings.Get(rowIds.ID_WOODPECKER);
		}

		// Any animal without a case above gets an empty name.
		return string.Empty;
	}
}
