using UnityEngine;
using UnityEngine.UI;
using Welrinor;

/// <summary>
/// Update coins ui.
/// </summary>
public class UpdateCoinsUI : MonoBehaviour
{
	public enum Type
	{
		NONE,
		GOLD,
		DIAMOND
	}
	
	/// <summary>
	/// NONE, GOLD and DIAMOND are declared, but the balance shown always comes from CoinManager.
	/// </summary>
	public Type myType = Type.NONE;
	public Text uiText;
	
	private const float SCORE_ANIM_TIME = 1f;
	
	private BaseCoinManager coinManager;
	private int currentCoins;
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
        if (uiText == null)
        {
            uiText = gameObject.GetComponent<Text>();
        }

		if (uiText == null)
		{
			WelrinorLog.Error(gameObject.name + " : uiText is null in UpdateCoinsUI.");
		}

        coinManager = CoinManager.Instance;
        // Taking the starting balance here makes the first OnEnable display it without a count
        // from zero.
        currentCoins = coinManager.GetCoins();
    }
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		HandleNumCoinsChanged();
		
		if (coinManager != null)
		{
			coinManager.NumCoinsChanged += HandleNumCoinsChanged;
		}
		else
		{
			WelrinorLog.Error("CoinManager is null in UpdateCoinsUI.");
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		if (coinManager != null)
		{
			coinManager.NumCoinsChanged -= HandleNumCoinsChanged;
		}
	}

	/// <summary>
	/// Handles new coins data
	/// </summary>
	private void HandleNumCoinsChanged()
	{
		// The `this` check uses Unity's destroyed-object comparison, so a handler still subscribed
		// on a destroyed component does nothing.
		if (this != null && coinManager != null)
		{
			SetValue(coinManager.GetCoins());
		}
	}
	
	/// <summary>
	/// Animates the displayed coins to the given value
	/// </summary>
	private void SetValue(int value)
	{
		if (uiText != null)
		{
		    // Counts from the last shown balance to the new one over one second. The text is also
		    // set straight away, so it shows the final value before the tween starts updating it.
		    LeanTween.cancel(uiText.gameObject);
		    LeanTween.value
		    (
                uiText.gameObject, 
                (float val) =>
		        {
                    uiText.text = WelrinorStringLib.getNumberString((long)val, true);
                },
		        currentCoins,
                value, 
                SCORE_ANIM_TIME
		    ).setEase(LeanTweenType.linear);

            // Stored immediately, so a second change starts its tween from this target rather than
            // from a number still on screen.
            currentCoins = value;
            uiText.text = Welrinor.WelrinorStringLib.getNumberString(value, true);
        }
	}
}
