using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The shot an object leaves where it dies, fired from it so that it keeps its force, damage
    /// and skill. scale is the scale the object was spawned with.
    /// </summary>
    public class DeathSpawn : MonoBehaviour
    {
        public string shotName = "";
        public Vector3 scale = new Vector3(4f, 4f, 1f);

        public void Instantiate()
        {
            obj_shot shot = GetComponent<obj_shot>();
            int skillIndex = shot ? shot.skillIndex : -1;
            GameHelpers.SpawnAngledShot(gameObject, shotName, transform.position.x, transform.position.y, -1f, scale, skillIndex, true);
        }
    }
}
