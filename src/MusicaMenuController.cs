/*
 * Holds public references to parts of the music menu canvas: cursor, list text and its scrolling
 * container, scrollbar, title, arrows, button highlights, icons and the disk. MusicaMenu moves and
 * toggles them, and Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MusicaMenuController : MonoBehaviour {

	public RectTransform cursol;
	public TextMeshProUGUI ListText;
	public RectTransform ListBase;
    public Scrollbar sc_bar;
    public TextMeshProUGUI MusicTitle;
    public RectTransform ArrowL;
    public RectTransform ArrowR;
	public RectTransform ButtonBase0;
	public RectTransform ButtonBase1;
	public RectTransform ButtonBase2;

	public RectTransform Icon_Play;
	public RectTransform Icon_PlayOn;
	public RectTransform Icon_Pause;
	public RectTransform Icon_Stop;
	public RectTransform Icon_loop;
	public RectTransform Icon_normal;
	public RectTransform Icon_random;
	public RectTransform Disk;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
		
	}
}
