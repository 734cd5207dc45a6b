using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The health bar over a unit: fill is scaled along x to the share of HP left. A hero's bar
    /// (setEQ) also lights cooldownLights[slot] while that skill cools down.
    /// </summary>
    public class hp_bar : MonoBehaviour
    {
        public SpriteRenderer fill;
        public GameObject[] cooldownLights = new GameObject[0];

        private float fullWidth;
        private bool showCooldowns = false;

        void Awake()
        {
            fullWidth = fill.transform.localScale.x;
        }

        public void setColor(Color c)
        {
            fill.color = c;
        }

        public void setEQ()
        {
            showCooldowns = true;
        }

        public void startCDonCooldownText(int slot)
        {
            if (!showCooldowns || slot >= cooldownLights.Length) { return; }
            cooldownLights[slot].SetActive(true);
        }

        public void stopCDonCooldownText(int slot)
        {
            if (!showCooldowns || slot >= cooldownLights.Length) { return; }
            cooldownLights[slot].SetActive(false);
        }

        public void updateHealthBarSize(float ratio)
        {
            Vector3 sca = fill.transform.localScale;
            sca.x = fullWidth * ratio;
            fill.transform.localScale = sca;
        }
    }
}
