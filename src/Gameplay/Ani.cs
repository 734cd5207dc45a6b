/*
 * Describes one named animation: its sprite frames, seconds per frame and the name of the
 * animation that follows it.
 */
using System;
using UnityEngine;

namespace Gameplay
{
    [Serializable]
    public class Ani
    {
        public string name;
        public float frameDuration = 0.1f;
        public string nextAni;
        public Sprite[] frames;

   
        public Ani(string _name, float _dur, string _na)
        {
            name = _name;
            // Zero or negative durations keep the 0.1 default.
            if (_dur > 0)
            {
                frameDuration = _dur;
            }
            nextAni = _na;
        }
    }
}
