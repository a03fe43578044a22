using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace IxvaVo
{
    /// <summary>
    /// Shows the launcher's legal notice when it starts.
    /// </summary>
    public class Terms : MonoBehaviour
    {
        public Text UserTerms;
        private string WizardUrl = "https://media.wizards.com/2016/downloads/DND/SRD-OGL_V5.1.pdf";
        private string GameVersion;
        
        

        void Start()
        {
            // GameVersion is never assigned here, so the version part of the text is empty.
            UserTerms.text = "Launcher Version: " + GameVersion + "  | NeverRage, © caltaRia Live Tv, All rights to reserved | All Dungeon & Dragon 4th Edition contents used are ™ © by Wizards of the Coast's Open Game License, in the USA and other countries. Used with permission.| Legal Terms: "+ WizardUrl + " | Dungeons & Dragons 4th Edition Game System License. ";
           
        }
        void Update()
        {
            
        }
    }
}
