/*
 * Coin source whose count subclasses supply; CoinsChanged notifies any NumCoinsChanged listeners.
 */
using System;
using UnityEngine;

public abstract class BaseCoinManager : MonoBehaviour
{
	public event Action NumCoinsChanged;

	public abstract int GetCoins();

	public void CoinsChanged()
	{
		if (NumCoinsChanged != null)
		{
			NumCoinsChanged();
		}
	}
}
