/*
 * Reveals the password field's text by switching its content type to Standard when the click
 * handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxvaVo
{
      public class ShowPasswordInputFieldContent : MonoBehaviour
      {
            public InputField passwordInputField;
            public void OnClick_showPassword()
            {
                  passwordInputField.contentType = InputField.ContentType.Standard;
            }
      }
}
