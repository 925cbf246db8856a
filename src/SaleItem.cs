/*
 * Shows a discount badge such as "-25%" for positive values and hides its game object for zero or
 * negative values.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public class SaleItem : MonoBehaviour
{

  public TextMeshProUGUI saleText;

  public void SetSale(int value)
  {
    CheckVisibility(value);
    if (value > 0 && (saleText != null))
    {
      saleText.text = "-" + WelrinorStringLib.getNumberString(value, true) + "%";
    }
  }

  void CheckVisibility(int value)
  {
    gameObject.SetActive(value > 0);
  }
}
