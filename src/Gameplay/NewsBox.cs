/*
 * Shows or hides the news box, which other code reaches through the static bsw that Awake sets to
 * this instance.
 */
using UnityEngine;

namespace Gameplay
{
    public class NewsBox : MonoBehaviour
    {
        public static NewsBox bsw;

        private void Awake()
        {
            bsw = this;
        }

        public void iy(bool visible)
        {
            // Hiding only deactivates the object, so bsw still refers to it when a later call
            // shows it again.
            this.gameObject.SetActive(visible);
        }
    }
}
