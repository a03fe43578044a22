using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no logic, and its Update does nothing.
/// </summary>
public class PopUpText_DataBase : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
       
    }
}
