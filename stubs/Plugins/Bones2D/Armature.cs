// Stand-in for Bones2D's Armature: no skeleton; ChangeSpriteFrame/ChangeSpriteMesh put the whole
// texture as a sprite on the SpriteRenderer under "slots/<slot>", so the change can be read back.
using UnityEngine;

namespace Bones2D
{
    public class Armature : MonoBehaviour
    {
        public string sortingLayerName = "Default";

        public bool ChangeSpriteFrame(string slotName, Texture2D texture, Material mat, bool useMaterialTexture)
        {
            return SetSlotTexture(slotName, texture);
        }

        public bool ChangeSpriteMesh(string slotName, Texture2D texture, Material mat, bool useMaterialTexture)
        {
            return SetSlotTexture(slotName, texture);
        }

        private bool SetSlotTexture(string slotName, Texture2D texture)
        {
            Transform slot = transform.Find("slots/" + slotName);
            SpriteRenderer renderer = slot != null ? slot.GetComponentInChildren<SpriteRenderer>(true) : null;
            if (renderer == null)
            {
                return false;
            }
            renderer.sprite = texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            return true;
        }
    }
}
