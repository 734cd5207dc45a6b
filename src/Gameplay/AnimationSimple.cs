using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Cycles the frames of a plain object's sprite, frameDuration seconds each.
    /// </summary>
    public class AnimationSimple : MonoBehaviour
    {
        public Sprite[] frames = new Sprite[0];
        public float frameDuration = 0.1f;

        private SpriteRenderer mySprite;
        private int atFrame;
        private float frameTimer;

        void Awake()
        {
            mySprite = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            if (frames.Length == 0 || !mySprite) { return; }
            frameTimer += Time.deltaTime;
            if (frameTimer >= frameDuration)
            {
                frameTimer -= frameDuration;
                atFrame = (atFrame + 1) % frames.Length;
                mySprite.sprite = frames[atFrame];
            }
        }

        public void ec()
        {
            // The object made a boss starts its cycle again.
            atFrame = 0;
            frameTimer = 0;
        }
    }
}
