/*
 * A rate-the-app button that may offer a random coin reward. A click records the time, opens the
 * rate page and disables the button. OnApplicationPause treats a pause within 30 seconds of the
 * click as a trip to the store. On resume it awards the coins only if more than RATE_ME_DELAY
 * seconds have passed; otherwise it shows a fake-review dialog. At Awake the button destroys
 * itself when UniRate no longer wants to prompt and destroyIfRated is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Google2u.Localization;

namespace Welrinor
{
	[RequireComponent(typeof(Button))]
	public class RateCoinsButton : WelrinorButtonBase
	{
		public const int RATE_ME_DELAY = 10;
		public bool 	CAN_AWARD_RATE = false;
		public bool 	CAN_SHOW_AWARD_RATE = true;
		public Text 	coinsText 	= null;
		public int[] 	coins 		= null;
		public bool		destroyIfRated = true;
		private int 	offeredCoins;

		private bool 	addCoinsOnAppResume = false;
		private DateTime exitTime;

		protected void Awake()
		{
			base.Awake ();
			if (!UniRate.Instance.ShouldPromptForRating () && destroyIfRated) {
				this.gameObject.SetActive(false);
				Destroy(this.gameObject);
			}
		}

		protected void OnEnable()
		{
			base.OnEnable();
			this.button.interactable = true;
		}

		protected void Start()
		{
			if (CAN_AWARD_RATE && coins != null && coins.Length > 0) {
				// offeredCoins stays 0 unless awarding is enabled and coins has entries. A 0 offer
				// makes OnApplicationPause and AwardCoins skip all reward handling.
				offeredCoins = WelrinorRandom.pickRandom<int>(coins);
			}
			if(coinsText != null && CAN_SHOW_AWARD_RATE){
				// With display on but awarding off, the text shows 0.
				coinsText.text = offeredCoins.ToString();
			}
		}

		protected override void OnClick ()
		{
			base.OnClick ();
			exitTime = DateTime.UtcNow;
			UniRate.Instance.OpenRatePage();
			this.button.interactable = false;
		}

		private void AddingCoins ()
		{
			GlobalCoinsUI.Instance.AddCoinsDefault(offeredCoins);
		}

		private void AwardCoins ()
		{
			WelrinorLog.Info ("awarding: " + offeredCoins);
			if (offeredCoins == 0) {
				return;
			}
			
			// Coins are added only when the thank-you dialog closes, through its Closed event.
			WelrinorDialog.Instance.Show(TextStrings.GetFmt(rowIds.ID_ADDED_GOLD, offeredCoins), TextStrings.Get(rowIds.ID_THANK_YOU))
				.Closed += (string unused) => AddingCoins();
		}

		protected void OnApplicationPause (bool pause)
		{
			// Any pause or resume re-enables the button, even without an offer, so it can be
			// pressed again after returning.
			this.button.interactable = true;

			if (offeredCoins == 0) {
				return;
			}

			if (pause) {
				// Game is paused - user left to rate. But this will always happend when going to native IOS review form
				// So add a delay of 30 seconds so guarantee that the user indeed went to the app store 
				if (DateTime.UtcNow.Subtract(exitTime).TotalSeconds < 30d) {
					WelrinorLog.Dbg ("Adding  addCoinsOnAppResume");
					addCoinsOnAppResume = true;
				}
			}

			if (!pause && addCoinsOnAppResume) {
				// awarding coins to user
				// if less then 10 seconds, it was no completed rating ! 
				if (DateTime.UtcNow.Subtract (exitTime).TotalSeconds > RATE_ME_DELAY) {
					WelrinorLog.Dbg ("Giving coins ");
					AwardCoins();
					UniRate.Instance.ratedThisVersion = true;
					this.gameObject.SetActive(false);
				} else {
					WelrinorLog.Dbg ("faking  coins ");
					WelrinorDialog.Instance.Show (TextStrings.Get(rowIds.ID_FAKE_REVIEW_TEXT), string.Empty);
					UniRate.Instance.ratedThisVersion = false;
				}
				WelrinorLog.Dbg ("removing  addCoinsOnAppResume");
				addCoinsOnAppResume = false;
			}
		}
	}
}
