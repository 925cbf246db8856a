/*
 * A button component whose click also passes the Button and time to
 * WelrinorTween.ButtonInteractable. Enabling it sets the button interactable again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welrinor {
    [RequireComponent(typeof(Button))]
    public class WelrinorButtonInteractable : WelrinorButtonBase {
        public float time = 1.0f;

        protected override void OnClick() {
            base.OnClick();
            WelrinorTween.Instance.ButtonInteractable(button, time);
        }

        protected void OnEnable() {
            base.OnEnable();
            // Re-enabling makes a button that an earlier click left non-interactable usable again.
            IsInteractable = true;
        }

        /// <summary>
        /// Reads false and ignores writes while button is null.
        /// </summary>
        public bool IsInteractable {
            get {
                if(button != null) {
                    return button.interactable;
                }
                return false;
            }
            set {
                if(button != null) {
                    button.interactable = value;
                }
            }
        }

        public void FireClick() {
            // Calls Awake when button is still null, then invokes the onClick listeners directly,
            // regardless of the interactable state.
            if(button == null) {
                Awake();
            }
            button.onClick.Invoke();
        }
    }
}
