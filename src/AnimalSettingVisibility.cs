/*
 * Shows or hides this object at start according to the user's animal setting.
 */
using UnityEngine;
using Welrinor;

public class AnimalSettingVisibility : MonoBehaviour {
	// Use this for initialization
	void Start () {
		gameObject.SetActive(WelrinorSingleton<WelrinorSetting>.Instance.userSetting.animalOn);
	}
}
