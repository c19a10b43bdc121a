// Stand-in for the SpriteStudio player's part components (PartsInstance, PartsNULL, Triangle2, Triangle4, LinkPrefab), written for this project's callers.
using UnityEngine;
using Library_SpriteStudio;

public class Script_SpriteStudio_PartsInstance : SpriteBase
{
}

public class Script_SpriteStudio_PartsNULL : SpriteBase
{
}

public class Script_SpriteStudio_Triangle4 : SpriteBase
{
}

public class Script_SpriteStudio_Triangle2 : SpriteBase
{
    public Script_SpriteStudio_PartsRoot TargetRoot;

    public void setTargetRoot(Script_SpriteStudio_PartsRoot root) { TargetRoot = root; }
}

// Holds a link to an animation prefab and puts a copy of it under itself, on its own when FlagAutoDevelop is set.
public class Script_SpriteStudio_LinkPrefab : MonoBehaviour
{
    public GameObject LinkedPrefab;
    public bool FlagAutoDevelop;
    private GameObject instance;

    private void Awake() { if (FlagAutoDevelop) PrefabLinkInstantiate(); }

    private void Start() { Awake(); }

    public GameObject PrefabLinkInstantiate()
    {
        if (instance == null && LinkedPrefab != null)
        {
            instance = Instantiate(LinkedPrefab, transform);
        }
        return instance;
    }
}
