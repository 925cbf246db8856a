/*
 * Holds editor-assigned references to a shop entry's icon, texts, price button and highlight
 * visuals, plus the ShoppingItem it displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShoppingItemUI : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text title;
    [SerializeField] private Text description;
    [SerializeField] private Button priceButton;
    [SerializeField] private Text priceValue;
    [SerializeField] private Image bestImage;
    [SerializeField] private GameObject bestAnimation;

    public Welrinor.ShoppingItem shoppingItem { get; set; }
}
