/*
 * Loads the titleCanvas prefab from Resources and instantiates a copy of it when drawSelectMenu is
 * called.
 */
using UnityEngine;

public class TitleMain : MonoBehaviour {

    public void drawSelectMenu()
    {
        GameObject menuCanvas = Instantiate(Resources.Load("Object/titleCanvas") as GameObject);
    }
}
