/*
 * Shows and hides the help text object for the main menu buttons; repeating a call changes
 * nothing, since each one only sets the active state.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu
{
    public sealed class MainMenuController : MonoBehaviour
    {
        [SerializeField] private GameObject helpInfoText;

        public void ActivateHelpText()
        {
            helpInfoText.SetActive(true);
        }
        public void DeactivateHelpText()
        {
            helpInfoText.SetActive(false);
        }
    }
}
