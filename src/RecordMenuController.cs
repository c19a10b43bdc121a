/*
 * Inspector links for the record menu: the cursor, the slot scripts RecordMenu fills by index, the
 * sub-panel it highlights with left and right, and list, contents and help objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordMenuController : MonoBehaviour
{
    public RectTransform cursol;
    public RecordSlotSc[] SlotSc;
    public RectTransform ListPanel;
    public Scrollbar ListScrBar;
    public GameObject List;
    public GameObject Contents;
    public RecordSubSc SubSc;
    public GameObject HelpList;
    public GameObject HelpContents;
    public GameObject HelpWriteMode;


}
