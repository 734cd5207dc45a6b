using UnityEngine;

namespace Gameplay
{
    public class AnimationController : MonoBehaviour
    {
        public float air_z;
        public bool allowMove;
        public bool allowSkills;
        public string atAni;
        public int atFrame;
        public Combo[] combos = new Combo[0];
        public bool isAir;
        public bool isEndu;
        public bool isFlinch;
        public bool isGrounded;
        public bool isInvi;
        public float moveMulti = 1f;
        public SpriteRenderer mySprite;

        public void du()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void enableFlinchFlip(float velX, float velY, float timer)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public Vector3 getHitOffset()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void insta_flinch()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public bool playAnim(string name)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void playOverride(string name, int times)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }
    }
}
