// Stand-in for NGUI's UIAtlas: the sprite sheet component a UISprite points at.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
