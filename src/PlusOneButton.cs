/*
 * Shows a native +1 button only to users in their 2nd to 19th app session who have clicked it
 * fewer than 10 times. Each click raises a counter that is saved in PlayerPrefs, so clicks carry
 * over between runs. The button is created once in Start, and enabling or disabling the component
 * then shows or hides it.
 */
using UnityEngine;

public class PlusOneButton : MonoBehaviour
{
    private const string PP_KEY = "PlusOneIndex";
    private const string PlusUrl = "https://market.android.com/details?id=com.example.babybubblebird";
    private AN_PlusButton plusButton;

    private int clickIndex;

    public TextAnchor anchor = TextAnchor.LowerRight;


    // Use this for initialization
    private void Start()
    {
        // The saved click count defaults to 0 on first run, so new installs pass the click check.
        clickIndex = PlayerPrefs.GetInt(PP_KEY, 0);
        // With a session count of 1 or of 20 and more, or 10 stored clicks, plusButton stays null,
        // so OnEnable and OnDisable do nothing for this instance.
        if (clickIndex < 10 &&
            Welrinor.WelrinorSingleton<Welrinor.LocalAnalytics>.Instance.GetAppSessionCount() >= 2 &&
            Welrinor.WelrinorSingleton<Welrinor.LocalAnalytics>.Instance.GetAppSessionCount() < 20)
        {
            plusButton = new AN_PlusButton(PlusUrl,
                                           AN_PlusBtnSize.SIZE_STANDARD,
                                           AN_PlusBtnAnnotation.ANNOTATION_NONE);
            plusButton.SetGravity(anchor);
            plusButton.ButtonClicked += ButtonClicked;

            plusButton.Show();
            plusButton.Refresh();
        }
        else
        {
            WelrinorLog.Warn("Not showing plus one to new or old user: " + clickIndex);
        }
    }

    /// <summary>
    /// On the first enable this runs before Start, while plusButton is still null, so Start does
    /// the first Show.
    /// </summary>
    void OnEnable()
    {
        if (plusButton != null)
        {
            plusButton.Show();
        }
    }

    void OnDisable()
    {
        if (plusButton != null)
        {
            plusButton.Hide();
        }
    }

    private void ButtonClicked()
    {
        clickIndex++;
        // Saved right away so that the count still holds if the app is closed without a clean
        // shutdown.
        PlayerPrefs.SetInt(PP_KEY, clickIndex);
    }
}
