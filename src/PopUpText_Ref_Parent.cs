using UnityEngine;

/// <summary>
/// Marks the object that holds the hidden pop-up texts.
/// </summary>
public class PopUpText_Ref_Parent : MonoBehaviour
{
}
