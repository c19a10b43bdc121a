/*
 * Drives the item menu's avatar preview, where one avatar object is shown at a time and its
 * equipment pieces are switched on or off. setL2System passes the system reference to every icon.
 * AvatarLive shows the chosen avatar and, through EquipGrpSet, fills EquipGrp with that avatar's
 * child objects. The SetEquipGrp methods then toggle pieces by absolute index: 0–6 main weapons,
 * 7–18 sub weapons and shields, 19–33 use items, 34 the lamp flame and 35–47 worn items. EquipGrp
 * is only filled by AvatarLive, so it must run before any SetEquipGrp call.
 */
using UnityEngine;

using L2Base;

public class ItemMenuController : MonoBehaviour
{
    public RectTransform cursol;        // カーソル
    public RectTransform cursol_trail;        // カーソルトレイル
    public GameObject Equip_mark_f;     // 装備マーク（主）
    public GameObject Equip_mark_b;     // 装備マーク（従）


    // Game Object Prefabの情報
    public ItemIconField[] iconField;

    /// <summary>
    /// Serializable, so the inspector can edit each field's icon array, giving a nested array of
    /// icons per field.
    /// </summary>
    [System.Serializable]
    public class ItemIconField
    {
        public ItemMenuIcon[] icons;
    }

    // アイテムアイコンスプライトソース
    public Sprite[] sp_source;

    // アバターパネル
    public RectTransform AvatarPanel;

    // 年齢など
    public TMPro.TextMeshProUGUI menu_text;

    // コントロールクラス
    L2System sys;

    public GameObject[] AvatarSet;      //アバター
    public GameObject[] Thunder;         //雷
    private int play_character;

    /// <summary>
    /// Slots 0–47 are the only ones EquipGrpSet fills.
    /// </summary>
    private GameObject[] EquipGrp = new GameObject[50];
    
    /// <summary>
    /// Hands the system reference to every icon in every field and turns off each icon's no-use
    /// overlay.
    /// </summary>
    public void setL2System(L2System l2sys)
    {
        sys = l2sys;
        for(int ll=0; ll<iconField.Length; ll++)
        {
            for(int ii=0; ii<iconField[ll].icons.Length; ii++)
            {
                iconField[ll].icons[ii].setL2System(sys);
                iconField[ll].icons[ii].SetNouse(false);
            }
        }
    }

     /// <summary>
     /// Hides every avatar without touching EquipGrp, so earlier piece references stay in place.
     /// </summary>
     public void AvatarInit()
    {
        int ll = AvatarSet.Length;
        for (int ii = 0; ii < ll; ii++)
        {
            AvatarSet[ii].SetActive(false);
        }
    }

    /// <summary>
    /// If av_no is outside 0..AvatarSet.Length-1, every avatar is hidden and EquipGrp is not
    /// refilled. For example, av_no = 1 with two avatars hides index 0, shows index 1 and then
    /// collects avatar 1's pieces.
    /// </summary>
    public void AvatarLive(int av_no)
    {
        int ll = AvatarSet.Length;
        play_character = av_no;

        for (int ii = 0; ii < ll; ii++)
        {
            if (play_character == ii){
                AvatarSet[ii].SetActive(true);
                EquipGrpSet();
            }else{
                AvatarSet[ii].SetActive(false);
            }
        }
    }

    /// <summary>
    /// No is an absolute index. No = 4 shows only the Rapier slot, and a No outside 0–6 hides all
    /// seven main weapons.
    /// </summary>
    public void SetEquipGrp_MW(int No)
    {
        for(int ii=0; ii<7; ii++)
        {
            if(ii == No){
                EquipGrp[ii].SetActive(true);
            }else{
                EquipGrp[ii].SetActive(false);
            }
        }
    }
    /// <summary>
    /// The loop covers slots 7–18, which include the shields at 16–18, and compares against ii+7,
    /// so No is absolute. No = 9 shows only slot 9, and No = 3 hides the whole group.
    /// </summary>
    public void SetEquipGrp_SW(int No)
    {
        for(int ii=0; ii<12; ii++)
        {
            if((ii+7) == No){
                EquipGrp[ii+7].SetActive(true);
            }else{
                EquipGrp[ii+7].SetActive(false);
            }
        }
    }

    public void SetEquipGrp_USE(int No)
    {
        // The flame is switched off first, so it stays lit only when this call selects the lamp
        // again.
        EquipGrp[34].SetActive(false);
        for(int ii=0; ii<15; ii++)
        {
            if((ii+19) == No){
                EquipGrp[ii+19].SetActive(true);
                // ランプが選ばれた時の処理
                if((24 == ii+19) && (sys.isHaveItem("Lamp") == 2)){
                    EquipGrp[34].SetActive(true);
                }
            }else{
                EquipGrp[ii+19].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets a single slot directly, without touching the other slots in its group.
    /// </summary>
    public void SetEquipGrp(int No, bool fg)
    {
        EquipGrp[No].SetActive(fg);
    }

    /// <summary>
    /// Transform.Find with a slash path walks down the hierarchy and returns null when nothing
    /// matches. Each path below must therefore exist under the avatar, or reading .gameObject
    /// throws.
    /// </summary>
    private void EquipGrpSet()
    {

        EquipGrp[0] = AvatarSet[play_character].transform.Find("main_weapon/Whip").gameObject;
        EquipGrp[1] = AvatarSet[play_character].transform.Find("main_weapon/Whip2").gameObject;
        EquipGrp[2] = AvatarSet[play_character].transform.Find("main_weapon/Whip3").gameObject;
        EquipGrp[3] = AvatarSet[play_character].transform.Find("main_weapon/Knife").gameObject;
        EquipGrp[4] = AvatarSet[play_character].transform.Find("main_weapon/Rapier").gameObject;
        EquipGrp[5] = AvatarSet[play_character].transform.Find("main_weapon/Axe").gameObject;
        EquipGrp[6] = AvatarSet[play_character].transform.Find("main_weapon/Katana").gameObject;

        EquipGrp[7] = AvatarSet[play_character].transform.Find("sub_weapon/Shuriken").gameObject;
        EquipGrp[8] = AvatarSet[play_character].transform.Find("sub_weapon/R-Shuriken").gameObject;
        EquipGrp[9] = AvatarSet[play_character].transform.Find("sub_weapon/E-Spear").gameObject;
        EquipGrp[10] = AvatarSet[play_character].transform.Find("sub_weapon/Flare Gun").gameObject;
        EquipGrp[11] = AvatarSet[play_character].transform.Find("sub_weapon/Caltrops").gameObject;
        EquipGrp[12] = AvatarSet[play_character].transform.Find("sub_weapon/Chakram").gameObject;
        EquipGrp[13] = AvatarSet[play_character].transform.Find("sub_weapon/Bomb").gameObject;
        EquipGrp[14] = AvatarSet[play_character].transform.Find("sub_weapon/Pistol").gameObject;
        EquipGrp[15] = AvatarSet[play_character].transform.Find("sub_weapon/Ankh Jewel").gameObject;
        
        EquipGrp[16] = AvatarSet[play_character].transform.Find("sub_weapon/Shield").gameObject;
        EquipGrp[17] = AvatarSet[play_character].transform.Find("sub_weapon/Shield2").gameObject;
        EquipGrp[18] = AvatarSet[play_character].transform.Find("sub_weapon/Shield3").gameObject;

        EquipGrp[19] = AvatarSet[play_character].transform.Find("use_item/H Scanner").gameObject;
        EquipGrp[20] = AvatarSet[play_character].transform.Find("use_item/Djed Pillar").gameObject;
        EquipGrp[21] = AvatarSet[play_character].transform.Find("use_item/Mjolnir").gameObject;
        EquipGrp[22] = AvatarSet[play_character].transform.Find("use_item/Beherit").gameObject;
        EquipGrp[23] = AvatarSet[play_character].transform.Find("use_item/Battery").gameObject;
        EquipGrp[24] = AvatarSet[play_character].transform.Find("use_item/Lamp").gameObject;
        EquipGrp[25] = AvatarSet[play_character].transform.Find("use_item/P Key").gameObject;

        EquipGrp[26] = AvatarSet[play_character].transform.Find("use_item/Crystal P").gameObject;
        EquipGrp[27] = AvatarSet[play_character].transform.Find("use_item/Crystal S").gameObject;
        EquipGrp[28] = AvatarSet[play_character].transform.Find("use_item/Vessel").gameObject;
        EquipGrp[29] = AvatarSet[play_character].transform.Find("use_item/Pepper").gameObject;
        EquipGrp[30] = AvatarSet[play_character].transform.Find("use_item/Egg").gameObject;
        EquipGrp[31] = AvatarSet[play_character].transform.Find("use_item/G Pipe").gameObject;
        EquipGrp[32] = AvatarSet[play_character].transform.Find("use_item/Gear").gameObject;
        EquipGrp[33] = AvatarSet[play_character].transform.Find("use_item/M Talisman").gameObject;
        // The flame is a child of the Lamp object (slot 24), so hiding the lamp hides the flame
        // too, whatever slot 34's own active flag is.
        EquipGrp[34] = AvatarSet[play_character].transform.Find("use_item/Lamp/lamp fire").gameObject;

        // The worn items are looked up directly under the avatar root, not under a group folder.
        EquipGrp[35] = AvatarSet[play_character].transform.Find("Ice Cape").gameObject;
        EquipGrp[36] = AvatarSet[play_character].transform.Find("Snow Shoes").gameObject;
        EquipGrp[37] = AvatarSet[play_character].transform.Find("F Pendant").gameObject;
        EquipGrp[38] = AvatarSet[play_character].transform.Find("Gauntlet").gameObject;
        EquipGrp[39] = AvatarSet[play_character].transform.Find("G Claw").gameObject;
        EquipGrp[40] = AvatarSet[play_character].transform.Find("F Torque").gameObject;
        EquipGrp[41] = AvatarSet[play_character].transform.Find("Feather").gameObject;
        EquipGrp[42] = AvatarSet[play_character].transform.Find("Spaulder").gameObject;
        EquipGrp[43] = AvatarSet[play_character].transform.Find("Fur").gameObject;
        EquipGrp[44] = AvatarSet[play_character].transform.Find("G Band").gameObject;
        EquipGrp[45] = AvatarSet[play_character].transform.Find("Power Band").gameObject;
        EquipGrp[46] = AvatarSet[play_character].transform.Find("Bracelet").gameObject;
        EquipGrp[47] = AvatarSet[play_character].transform.Find("Glove").gameObject;

    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
