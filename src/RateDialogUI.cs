using UnityEngine;

/// <summary>
/// The content of the rate dialog.
/// </summary>
public class RateDialogUI : MonoBehaviour
{
}
