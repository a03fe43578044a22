using UnityEngine;

namespace MelvoLor.Utility
{
    /// <summary>
    /// Marks a field that the inspector shows but does not let the user edit.
    /// </summary>
    public class ReadOnly_Utility : PropertyAttribute
    {
    }
}
