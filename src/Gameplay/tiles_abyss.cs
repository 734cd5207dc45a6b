using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A pit tile, drawn with an edge that depends on the pits beside it.
    /// </summary>
    public class tiles_abyss : MonoBehaviour
    {
        // By edge type: 0 no pit above or below, 1 a pit below, 2 a pit above, 3 both.
        public Sprite[] edgeSprites;

        public void SetEdgeType(int type)
        {
            GetComponent<SpriteRenderer>().sprite = edgeSprites[type];
        }
    }
}
