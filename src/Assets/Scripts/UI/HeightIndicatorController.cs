/*
 * Fills a UI image to show a height value and places it on screen over a world point through the
 * assigned camera; Activate shows and moves it, Deactivate hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public sealed class HeightIndicatorController : MonoBehaviour
    {
        [SerializeField]
        private Image indicatorImage;
        [SerializeField]
        private Camera targetCamera;

        private float m_indicatorHeight;

        private void Awake() {
            // Starts empty until SetHeight supplies a value.
            indicatorImage.fillAmount = 0f;
        }


        public void SetHeight(float incrementCoeff) {
            m_indicatorHeight = incrementCoeff;
            // Unity clamps fillAmount to 0–1.
            indicatorImage.fillAmount = incrementCoeff;
        }
        
        
        public void Activate(Vector3 position) {
            // Repeated calls while already shown only reposition the indicator.
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }

            transform.position = targetCamera.WorldToScreenPoint(position);
        }


        public void Deactivate() {
            gameObject.SetActive(false);
        }
    }
}
