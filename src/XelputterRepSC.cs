/*
 * Holds one reply panel's plane, icon, mark and text references, which XelputterMainSC fills and
 * lays out.
 */
using UnityEngine;
using UnityEngine.UI;
using L2Menu;
using TMPro;

public class XelputterRepSC : MonoBehaviour
{
    public GameObject BasePlane;
    public Image        Icon;
    public GameObject   RepMark;

    public TextMeshProUGUI  NameText;
    public TextMeshProUGUI  MainText;
    
}
