/*
 * Footer text that advertises the largest active in-app bonus sale with its remaining time, and
 * toggles the sale decorations. The top sale is cached on enable and whenever SaleManager
 * announces a change, while Update rewrites the text every frame.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.UI;
using Google2u.Localization;

[RequireComponent(typeof(Text))]
public class SaleFooter : MonoBehaviour
{
	/// <summary>
	/// Yields, for example, "+10% &lt;footer text&gt; &lt;time left&gt;" for a 10 percent sale.
	/// </summary>
	private const string format = "+{0}% {1} {2}";

	private Text text;
	private DailySale.SaleInfo topSale;

	public GameObject[] saleObjs;

	//*****************
	//PUBLIC
	//*****************

	public static string GetInAppSaleMessage(DailySale.SaleInfo sale)
	{
		// A cached sale that has since expired fails IsActive, so the text falls back to the
		// generic buy message even before the next update event.
		if (sale != null && sale.IsActive())
		{
			return string.Format(format, sale.sale, TextStrings.Get(rowIds.ID_SALE_FOOTER), WelrinorStringLib.GetTimeString(sale.TimeRemaining()));
		}
		else
		{
			return TextStrings.Get(rowIds.ID_BUY_BIG);
		}
	}

	//*****************
	//PRIVATE
	//*****************

	void Awake()
	{
		text = GetComponent<Text>();
		SaleManager.ActiveSalesUpdated += HandleActiveSalesUpdated;
	}

	void OnEnable()
	{
		HandleActiveSalesUpdated();
	}

	void OnDestroy()
	{
		SaleManager.ActiveSalesUpdated -= HandleActiveSalesUpdated;
	}

	void HandleActiveSalesUpdated()
	{
		topSale = DailySale.GetLargestSale(DailySale.SaleInfo.Type.IN_APP_BONUS);

		foreach (var obj in saleObjs)
		{
			if (obj != null)
			{
				obj.SetActive(topSale != null);
			}
		}
	}

	void Update()
	{
		if (!UM_InAppPurchaseManager.Instance.IsConnected)
		{
			text.text = TextStrings.Get(rowIds.ID_ENABLE_IAP);
			return;
		}

		text.text   = GetInAppSaleMessage(topSale);
	}
}
