using UnityEngine;

namespace Gameplay
{
    public class hp_bar : MonoBehaviour
    {
        public void setColor(Color c)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void setEQ()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void startCDonCooldownText(int slot)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void stopCDonCooldownText(int slot)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void updateHealthBarSize(float ratio)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }
    }
}
