// Stand-in for the NGUI UI kit (a plugin that Unity compiles with the game's scripts): UIRoot with
// its static list, UISprite with its atlas and sprite name, UIAtlas with its sprite list. Nothing
// is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void Awake() { list.Add(this); }
    void OnDestroy() { list.Remove(this); }
}

public class UISpriteData
{
    public string name;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UISprite : MonoBehaviour
{
    public UIAtlas atlas;
    public string spriteName;
}
