/*
 * Abstract Unity component base whose subclasses must supply Initialize; Deactivate defaults to
 * hiding its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ScorePanel.Buttons
{
    public abstract class PanelButton : MonoBehaviour
    {
        public abstract void Initialize();

        public virtual void Deactivate() => gameObject.SetActive(false);
    }
}
