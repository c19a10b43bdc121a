/*
 * Copies game state between named flags on two L2System flag sheets, "00system" and "02Items", and
 * the live values held by the L2System and an L2STATUS.Status object. Each exc method takes a
 * direction: FLAGTOITEM reads a named flag with getFlag and passes it to a setter on the status or
 * the system, and ITEMTOFLAG reads the live value and writes it back with setFlagData.
 * allFlagToItems runs a fixed sequence of flag-to-item conversions. setFlagToItem separately
 * passes a long list of flag values to sys.setItem. Both sheet numbers are looked up once in the
 * constructor and shared by every method.
 */
using L2Base;
using L2Hit;

/// <summary>
/// Holds no game data of its own; it only forwards values between the flag sheets and the two
/// objects passed to the constructor, so those objects must outlive it.
/// </summary>
public class ItemNameConnection
{
    /// <summary>
    /// Selects the direction of every exc method; any other value matches neither case, so the call
    /// does nothing.
    /// </summary>
    public enum ITEMCHANGEVECTOR
    {
        /// <summary>
        /// Reads flags from the sheets and applies them to the live status or system values.
        /// </summary>
        FLAGTOITEM,
        /// <summary>
        /// Reads live status or system values and stores them into the sheet flags.
        /// </summary>
        ITEMTOFLAG,
    }

    /// <summary>
    /// Holder of coin, weight, player level and sub-weapon state; most FLAGTOITEM branches write
    /// into it.
    /// </summary>
    private L2STATUS.Status status;
    /// <summary>
    /// Owns the flag sheets and the play-time and difficulty values; every flag read and write goes
    /// through it.
    /// </summary>
    private L2System sys;
    /// <summary>
    /// One int per column of the "02Items" sheet; in this class it is only sized here and zeroed by
    /// collectionAllClear.
    /// </summary>
    private int[] itemCollection;
    /// <summary>
    /// One int per column of the "00system" sheet; like itemCollection, it is only sized and zeroed
    /// in this class.
    /// </summary>
    private int[] systemCollection;

    //コレクション番号
    private int system_sheet;
    /// <summary>
    /// Together with system_sheet, this is a sheet number resolved from its name once, then passed
    /// as the first argument of every getFlag and setFlagData call so that later calls skip the
    /// name lookup.
    /// </summary>
    private int item_sheet;
    /// <summary>
    /// Both arguments are stored as given and used by every later call; the collections are sized
    /// from the current column counts, so they do not follow later changes to the sheets.
    /// </summary>
    public ItemNameConnection(L2System l2sys, L2STATUS.Status sta)
    {
        sys = l2sys;
        status = sta;
        // Array length equals the column count of "00system" at construction time.
        systemCollection = new int[sys.getSheetColumnNum("00system")];
        itemCollection = new int[sys.getSheetColumnNum("02Items")];
        // Resolving the sheet numbers here means each exc method only needs the flag name; a typo
        // in a sheet name would affect every method.
        system_sheet = sys.SeetNametoNo("00system");
        item_sheet = sys.SeetNametoNo("02Items");
    }

    /// <summary>
    /// Sets every entry of both collections back to zero; it loops over each array's own Length, so
    /// arrays of different sizes are both cleared fully.
    /// </summary>
    private void collectionAllClear()
    {
        for (int i = 0; i < systemCollection.Length; i++)
        {
            systemCollection[i] = 0;
        }
        for (int i = 0; i < itemCollection.Length; i++)
        {
            itemCollection[i] = 0;
        }
    }

    //全てのフラグからアイテム情報を読み取る
    public void allFlagToItems()
    {
        // Runs the FLAGTOITEM direction for play time, coin, weight, level and sub-weapons, one
        // after another; each call reads its own flags and does not depend on the others' results,
        // so the order only decides which setter runs first.
        excPlaytime(ITEMCHANGEVECTOR.FLAGTOITEM);
        excPlaytimeS(ITEMCHANGEVECTOR.FLAGTOITEM);
        excPlaytimeM(ITEMCHANGEVECTOR.FLAGTOITEM);
        excPlaytimeH(ITEMCHANGEVECTOR.FLAGTOITEM);
        excCoin(ITEMCHANGEVECTOR.FLAGTOITEM);
        excWait(ITEMCHANGEVECTOR.FLAGTOITEM);
        // excOrb uses the stored "Orbs" count as it is; it does not recount the Sacred Orb flags,
        // which only excOrbs does.
        excOrb(ITEMCHANGEVECTOR.FLAGTOITEM);
        excSubWeapon(ITEMCHANGEVECTOR.FLAGTOITEM);
        excSubWeaponB(ITEMCHANGEVECTOR.FLAGTOITEM);
    }

    //ゲームフラグからプレイ時間を得るor逆
    public void excPlaytime(ITEMCHANGEVECTOR itcv)
    {
        // Starts at 0 and is filled by getFlag through ref before it is passed on.
        short plt = 0;
        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // The flag name "Playtime" is capitalised, while the seconds, minutes and hours
                // flags below start in lower case; names must match the sheet exactly.
                sys.getFlag(system_sheet, "Playtime", ref plt);
                sys.setPlayTime(plt);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // getPlayTImes returns a record whose playtime, playtime_s, playtime_m and
                // playtime_h fields each map to one flag in these four methods.
                plt = sys.getPlayTImes().playtime;
                sys.setFlagData(system_sheet, "Playtime", plt);
                break;
        }
    }
    //ゲームフラグからプレイ時間を得るor逆(s)
    public void excPlaytimeS(ITEMCHANGEVECTOR itcv)
    {
        // Same pattern as excPlaytime, applied to the "playtimeS" flag and the playtime_s field.
        short plt = 0;
        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                sys.getFlag(system_sheet, "playtimeS", ref plt);
                sys.setPlayTimeS(plt);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                plt = sys.getPlayTImes().playtime_s;
                sys.setFlagData(system_sheet, "playtimeS", plt);
                break;
        }
    }
    //ゲームフラグからプレイ時間を得るor逆(m)
    public void excPlaytimeM(ITEMCHANGEVECTOR itcv)
    {
        // Same pattern for the "playtimeM" flag and the playtime_m field.
        short plt = 0;
        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                sys.getFlag(system_sheet, "playtimeM", ref plt);
                sys.setPlayTimeM(plt);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                plt = sys.getPlayTImes().playtime_m;
                sys.setFlagData(system_sheet, "playtimeM", plt);
                break;
        }
    }
    //ゲームフラグからプレイ時間を得るor逆(h)
    public void excPlaytimeH(ITEMCHANGEVECTOR itcv)
    {
        // Same pattern for the "playtimeH" flag and the playtime_h field.
        short plt = 0;
        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                sys.getFlag(system_sheet, "playtimeH", ref plt);
                sys.setPlayTimeH(plt);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                plt = sys.getPlayTImes().playtime_h;
                sys.setFlagData(system_sheet, "playtimeH", plt);
                break;
        }
    }

    //所持金
    public void excCoin(ITEMCHANGEVECTOR itcv)
    {
        // Starts at -1 and is overwritten through ref by getFlag in the FLAGTOITEM branch and by
        // the cast in the ITEMTOFLAG branch.
        short coin = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // The coin count is stored in the "Gold" flag of the system sheet.
                sys.getFlag(system_sheet, "Gold", ref coin);
                status.setCoin(coin);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // The cast to short keeps only the low 16 bits, so only coin values from -32768 to
                // 32767 come back unchanged; for example 40000 becomes -25536 in an unchecked
                // context.
                coin = (short)status.getCoin();
                sys.setFlagData(system_sheet, "Gold", coin);
                break;
        }
    }
    //荷物の総重量
    public void excWait(ITEMCHANGEVECTOR itcv)
    {
        // The method and variable are named wait but handle the "weight" flag; the value goes
        // through status.setWait and getWait.
        short wait = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                sys.getFlag(system_sheet, "weight", ref wait);
                status.setWait(wait);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // Same 16-bit narrowing as for the coin: only values in short range are stored
                // unchanged.
                wait = (short)status.getWait();
                sys.setFlagData(system_sheet, "weight", wait);
                break;
        }
    }
    //魂のオーブのゲット
    public void excOrb(ITEMCHANGEVECTOR itcv)
    {
        // Player level is derived from the stored orb count, not stored directly.
        short item = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // Reads the orb count kept in the system sheet, which excOrbs fills by counting
                // the Sacred Orb flags.
                sys.getFlag(system_sheet, "Orbs", ref item);
                // The level is always the orb count plus one; for example "Orbs" = 3 gives level
                // 4, and "Orbs" = 0 gives level 1.
                if (status.getPlayerLevel() != item + 1)
                {
                    // The setter is called only when the level differs, so an unchanged count
                    // leaves the player level as it is.
                    status.setPLayerLevel(item + 1);
                }
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // Player level is not written back; the orb count only flows from flag to status.
                break;
        }
    }
    //難易度情報
    public void excDiffic(ITEMCHANGEVECTOR itcv)
    {
        // Difficulty moves between the "G_Difficulty" flag and the system's game level;
        // allFlagToItems does not call this method.
        short plt = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                sys.getFlag(system_sheet, "G_Difficulty", ref plt);
                sys.setGameLevel(plt);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // getGameLevel's result is narrowed to short before it is stored.
                sys.setFlagData(system_sheet, "G_Difficulty", (short)sys.getGameLevel());
                break;
        }
    }
    //ソウルオーブゲット状態（セーブ時のみ使用）
    public void excOrbs(ITEMCHANGEVECTOR itcv)
    {
        // Reused for each of the ten Sacred Orb flags; each getFlag call overwrites it before the
        // test.
        short plt = -1;
        // Number of Sacred Orb flags found greater than zero; it ranges from 0 to 10.
        short p = 0;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // Each of the ten flags Sacred Orb0 to Sacred Orb9 counts once when its value is
                // above zero, whatever the value; zero or negative values are not counted.
                sys.getFlag(item_sheet, "Sacred Orb0", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb1", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb2", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb3", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb4", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb5", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb6", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb7", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb8", ref plt);
                if (plt > 0) { p++; }
                sys.getFlag(item_sheet, "Sacred Orb9", ref plt);
                if (plt > 0) { p++; }
                // In this branch the method writes the count into the "Orbs" flag of the system
                // sheet. For example, with orbs 0, 4 and 7 set, "Orbs" becomes 3.
                sys.setFlagData(system_sheet, "Orbs", (short)p);
                //以下も更新
                excOrb(ITEMCHANGEVECTOR.FLAGTOITEM);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // Nothing is done in this direction; the orb count is only derived from the item
                // flags.
                break;
        }
    }
    //サブウェイポン所持状態
    public void excSubWeapon(ITEMCHANGEVECTOR itcv)
    {
        // Possession flags live on the item sheet, while the ammunition counts in excSubWeaponB
        // live on the system sheet.
        short item = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // Each getFlag overwrites item, and the weapon counts as owned when the value is
                // above zero; zero or negative values give false.
                sys.getFlag(item_sheet, "Shuriken", ref item);
                // The conditional yields the same bool as item > 0 alone.
                status.haveSubWeapon(SUBWEAPON.SUB_SYURIKEN, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "R-Shuriken", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_KURUMA, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "E-Spear", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_DAICHI, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "Flare Gun", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_HATUDAN, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "Bomb", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_BOM, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "Chakram", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_CHAKURA, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "Caltrops", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_MAKIBI, (item > 0) ? true : false);
                sys.getFlag(item_sheet, "Pistol", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_GUN, (item > 0) ? true : false);
                // The "Shield" flag holds a level rather than a yes/no value: 1, 2 or 3.
                sys.getFlag(item_sheet, "Shield", ref item);
                status.haveSubWeapon(SUBWEAPON.SUB_SHIELD1, (item > 0) ? true : false);
                // With "Shield" = 2, SHIELD1 and SHIELD2 become true and SHIELD3 is not touched;
                // with 3, all three become true. Inside these guards item is always above zero, so
                // the passed value is always true. With 0, only SHIELD1 is set, to false, and the
                // higher shields keep their previous state.
                if(item > 1) status.haveSubWeapon(SUBWEAPON.SUB_SHIELD2, (item > 0) ? true : false);
                if (item > 2) status.haveSubWeapon(SUBWEAPON.SUB_SHIELD3, (item > 0) ? true : false);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // Only owned weapons cause a write, and always the value 1; flags of weapons the
                // status does not own are left as they are on the sheet.
                if (status.isSubWeapon(SUBWEAPON.SUB_SYURIKEN)) sys.setFlagData(item_sheet, "Shuriken", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_KURUMA)) sys.setFlagData(item_sheet, "R-Shuriken", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_DAICHI)) sys.setFlagData(item_sheet, "E-Spear", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_HATUDAN)) sys.setFlagData(item_sheet, "Flare Gun", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_BOM)) sys.setFlagData(item_sheet, "Bomb", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_CHAKURA)) sys.setFlagData(item_sheet, "Chakram", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_MAKIBI)) sys.setFlagData(item_sheet, "Caltrops", (short)1);
                if (status.isSubWeapon(SUBWEAPON.SUB_GUN)) sys.setFlagData(item_sheet, "Pistol", (short)1);
                
                // The highest owned shield decides the stored level: SHIELD3 writes 3, otherwise
                // SHIELD2 writes 2, otherwise SHIELD1 writes 1. With no shield owned, the flag is
                // not written.
                if (status.isSubWeapon(SUBWEAPON.SUB_SHIELD3)) sys.setFlagData(item_sheet, "Shield", (short)3);
                else if (status.isSubWeapon(SUBWEAPON.SUB_SHIELD2)) sys.setFlagData(item_sheet, "Shield", (short)2);
                else if (status.isSubWeapon(SUBWEAPON.SUB_SHIELD1)) sys.setFlagData(item_sheet, "Shield", (short)1);
                break;
        }
    }
    //サブウェポンBの本数取得
    public void excSubWeaponB(ITEMCHANGEVECTOR itcv)
    {
        // Each getFlag overwrites item, and the value is passed on unchanged as the count for one
        // weapon.
        short item = -1;

        switch (itcv)
        {
            case ITEMCHANGEVECTOR.FLAGTOITEM:
                // Counts are read from the system sheet under the weapon's name plus "-b"; the
                // pistol box has its own "pistolBox" flag.
                sys.getFlag(system_sheet, "Shuriken-b", ref item);
                // Every count is passed with the third argument true, the same for all nine calls.
                status.setSubWeaponNum(SUBWEAPON.SUB_SYURIKEN_B, item, true);
                sys.getFlag(system_sheet, "R-Shuriken-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_KURUMA_B, item, true);
                sys.getFlag(system_sheet, "E-Spear-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_DAICHI_B, item, true);
                sys.getFlag(system_sheet, "Flare Gun-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_HATUDAN_B, item, true);
                sys.getFlag(system_sheet, "Caltrops-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_MAKIBI_B, item, true);
                sys.getFlag(system_sheet, "Chakram-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_CHAKURA_B, item, true);
                sys.getFlag(system_sheet, "Bomb-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_BOM_B, item, true);
                sys.getFlag(system_sheet, "Pistol-b", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_GUN_B, item, true);
                // SUB_REGUN is paired with "pistolBox" rather than a "-b" name, so its flag name
                // differs from the pattern.
                sys.getFlag(system_sheet, "pistolBox", ref item);
                status.setSubWeaponNum(SUBWEAPON.SUB_REGUN, item, true);
                break;
            case ITEMCHANGEVECTOR.ITEMTOFLAG:
                // Each count is narrowed to short before it is stored, so only values in short
                // range come back unchanged; unlike excSubWeapon, every flag is written, including
                // zero counts.
                sys.setFlagData(system_sheet, "Shuriken-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_SYURIKEN_B));
                sys.setFlagData(system_sheet, "R-Shuriken-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_KURUMA_B));
                sys.setFlagData(system_sheet, "E-Spear-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_DAICHI_B));
                sys.setFlagData(system_sheet, "Flare Gun-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_HATUDAN_B));
                sys.setFlagData(system_sheet, "Caltrops-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_MAKIBI_B));
                sys.setFlagData(system_sheet, "Chakram-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_CHAKURA_B));
                sys.setFlagData(system_sheet, "Bomb-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_BOM_B));
                sys.setFlagData(system_sheet, "Pistol-b", (short)status.getSubWeaponNum(SUBWEAPON.SUB_GUN_B));
                sys.setFlagData(system_sheet, "pistolBox", (short)status.getSubWeaponNum(SUBWEAPON.SUB_REGUN));
                break;
        }
    }

    /// <summary>
    /// Reads each named flag into pf and at once passes the same name and value to sys.setItem, so
    /// flag names and item names must match one to one.
    /// </summary>
    public void setFlagToItem()
    {
        // This local, named system, holds the number of the "02Items" sheet. It is used by the
        // second, longer block of calls.
        int system = sys.SeetNametoNo("02Items");
        // This local, named items, holds the number of the "00system" sheet. It is used for the
        // first block of counters such as Gold, Orbs, weight and the "-b" counts.
        int items = sys.SeetNametoNo("00system");
        // Shared by every call; each getFlag overwrites it, and setItem receives the value just
        // read.
        short pf = -1;
        sys.getFlag(items, "Playtime",ref pf);
        // Every call passes true, false, true as the last three setItem arguments except the
        // sub-weapon group further down.
        sys.getFlag(items, "Gold", ref pf);sys.setItem("Gold", pf, true, false, true);
        sys.getFlag(items, "Orbs", ref pf);sys.setItem("Orbs", pf, true, false, true);
        sys.getFlag(items, "A_Jewel", ref pf);sys.setItem("A_Jewel", pf, true, false, true);
        // The ammunition counts go to setItem here, while excSubWeaponB sends the same flags to
        // the status object.
        sys.getFlag(items, "Shuriken-b", ref pf);sys.setItem("Shuriken-b", pf, true, false, true);
        sys.getFlag(items, "R-Shuriken-b", ref pf);sys.setItem("R-Shuriken-b", pf, true, false, true);
        sys.getFlag(items, "E-Spear-b", ref pf);sys.setItem("E-Spear-b", pf, true, false, true);
        sys.getFlag(items, "Flare Gun-b", ref pf);sys.setItem("Flare Gun-b", pf, true, false, true);
        sys.getFlag(items, "Caltrops-b", ref pf);sys.setItem("Caltrops-b", pf, true, false, true);
        sys.getFlag(items, "Chakram-b", ref pf);sys.setItem("Chakram-b", pf, true, false, true);
        sys.getFlag(items, "Bomb-b", ref pf);sys.setItem("Bomb-b", pf, true, false, true);
        sys.getFlag(items, "Crystal S-b", ref pf);sys.setItem("Crystal S-b", pf, true, false, true);
        // Last flag read from the "00system" sheet; every call below reads from the "02Items"
        // sheet.
        sys.getFlag(items, "weight", ref pf);sys.setItem("weight", pf, true, false, true);


        // From here every name is read from the "02Items" sheet through the local named system and
        // forwarded with the same name.
        sys.getFlag(system, "H Scanner", ref pf);sys.setItem("H Scanner", pf, true, false, true);
        sys.getFlag(system, "Djed Pillar", ref pf);sys.setItem("Djed Pillar", pf, true, false, true);
        sys.getFlag(system, "Mjolnir", ref pf);sys.setItem("Mjolnir", pf, true, false, true);
        sys.getFlag(system, "Beherit", ref pf);sys.setItem("Beherit", pf, true, false, true);
        sys.getFlag(system, "Battery", ref pf);sys.setItem("Battery", pf, true, false, true);
        sys.getFlag(system, "Lamp", ref pf);sys.setItem("Lamp", pf, true, false, true);
        sys.getFlag(system, "P Key", ref pf);sys.setItem("P Key", pf, true, false, true);
        sys.getFlag(system, "Crystal P", ref pf);sys.setItem("Crystal P", pf, true, false, true);
        sys.getFlag(system, "Crystal S", ref pf);sys.setItem("Crystal S", pf, true, false, true);
        sys.getFlag(system, "Vessel", ref pf);sys.setItem("Vessel", pf, true, false, true);
        sys.getFlag(system, "Pepper", ref pf);sys.setItem("Pepper", pf, true, false, true);
        sys.getFlag(system, "Egg", ref pf);sys.setItem("Egg", pf, true, false, true);
        sys.getFlag(system, "G Pipe", ref pf);sys.setItem("G Pipe", pf, true, false, true);
        sys.getFlag(system, "Gear", ref pf);sys.setItem("Gear", pf, true, false, true);
        sys.getFlag(system, "M Talisman", ref pf);sys.setItem("M Talisman", pf, true, false, true);
        sys.getFlag(system, "MSX", ref pf);sys.setItem("MSX", pf, true, false, true);
        sys.getFlag(system, "Shell Horn", ref pf);sys.setItem("Shell Horn", pf, true, false, true);
        sys.getFlag(system, "Holy Grail", ref pf);sys.setItem("Holy Grail", pf, true, false, true);
        sys.getFlag(system, "F Pass", ref pf);sys.setItem("F Pass", pf, true, false, true);
        sys.getFlag(system, "Glove", ref pf);sys.setItem("Glove", pf, true, false, true);
        sys.getFlag(system, "D Figure", ref pf);sys.setItem("D Figure", pf, true, false, true);
        sys.getFlag(system, "G Band", ref pf);sys.setItem("G Band", pf, true, false, true);
        sys.getFlag(system, "F Torque", ref pf);sys.setItem("F Torque", pf, true, false, true);
        sys.getFlag(system, "Vajra", ref pf);sys.setItem("Vajra", pf, true, false, true);
        sys.getFlag(system, "Power Band", ref pf);sys.setItem("Power Band", pf, true, false, true);
        sys.getFlag(system, "B Mirror", ref pf);sys.setItem("B Mirror", pf, true, false, true);
        sys.getFlag(system, "Perfume", ref pf);sys.setItem("Perfume", pf, true, false, true);
        sys.getFlag(system, "Ice Cape", ref pf);sys.setItem("Ice Cape", pf, true, false, true);
        sys.getFlag(system, "Fur", ref pf);sys.setItem("Fur", pf, true, false, true);
        sys.getFlag(system, "Gauntlet", ref pf);sys.setItem("Gauntlet", pf, true, false, true);
        sys.getFlag(system, "Anchor", ref pf);sys.setItem("Anchor", pf, true, false, true);
        sys.getFlag(system, "F Pendant", ref pf);sys.setItem("F Pendant", pf, true, false, true);
        sys.getFlag(system, "T Pole", ref pf);sys.setItem("T Pole", pf, true, false, true);
        sys.getFlag(system, "G Claw", ref pf);sys.setItem("G Claw", pf, true, false, true);
        sys.getFlag(system, "Spaulder", ref pf);sys.setItem("Spaulder", pf, true, false, true);
        sys.getFlag(system, "Scalesphere", ref pf);sys.setItem("Scalesphere", pf, true, false, true);
        sys.getFlag(system, "Crucifix", ref pf);sys.setItem("Crucifix", pf, true, false, true);
        sys.getFlag(system, "Gold Bangle", ref pf);sys.setItem("Gold Bangle", pf, true, false, true);
        sys.getFlag(system, "M Feather", ref pf);sys.setItem("M Feather", pf, true, false, true);
        sys.getFlag(system, "Ring", ref pf);sys.setItem("Ring", pf, true, false, true);
        sys.getFlag(system, "Bracelet", ref pf);sys.setItem("Bracelet", pf, true, false, true);
        sys.getFlag(system, "Feather", ref pf);sys.setItem("Feather", pf, true, false, true);
        sys.getFlag(system, "Scriptures", ref pf);sys.setItem("Scriptures", pf, true, false, true);
        sys.getFlag(system, "F Ship", ref pf);sys.setItem("F Ship", pf, true, false, true);
        sys.getFlag(system, "Pandora Box", ref pf);sys.setItem("Pandora Box", pf, true, false, true);
        sys.getFlag(system, "Snow Shoes", ref pf);sys.setItem("Snow Shoes", pf, true, false, true);
        sys.getFlag(system, "Harp", ref pf);sys.setItem("Harp", pf, true, false, true);
        sys.getFlag(system, "Book", ref pf);sys.setItem("Book", pf, true, false, true);
        sys.getFlag(system, "L Scythe", ref pf);sys.setItem("L Scythe", pf, true, false, true);
        sys.getFlag(system, "Destiny Tablet", ref pf);sys.setItem("Destiny Tablet", pf, true, false, true);
        sys.getFlag(system, "Secret Treasure", ref pf);sys.setItem("Secret Treasure", pf, true, false, true);
        sys.getFlag(system, "Origin Seal", ref pf);sys.setItem("Origin Seal", pf, true, false, true);
        sys.getFlag(system, "Birth Seal", ref pf);sys.setItem("Birth Seal", pf, true, false, true);
        sys.getFlag(system, "Life Seal", ref pf);sys.setItem("Life Seal", pf, true, false, true);
        sys.getFlag(system, "Death Seal", ref pf);sys.setItem("Death Seal", pf, true, false, true);
        sys.getFlag(system, "Rebirth Seal", ref pf);sys.setItem("Rebirth Seal", pf, true, false, true);
        sys.getFlag(system, "Clay Doll", ref pf);sys.setItem("Clay Doll", pf, true, false, true);
        sys.getFlag(system, "Kimono Cowgirl", ref pf);sys.setItem("Kimono Cowgirl", pf, true, false, true);
        sys.getFlag(system, "Valkyria", ref pf);sys.setItem("Valkyria", pf, true, false, true);
        sys.getFlag(system, "Little Devil", ref pf);sys.setItem("Little Devil", pf, true, false, true);
        sys.getFlag(system, "Eastern Europe", ref pf);sys.setItem("Eastern Europe", pf, true, false, true);
        sys.getFlag(system, "Fish Suit", ref pf);sys.setItem("Fish Suit", pf, true, false, true);
        sys.getFlag(system, "Whip", ref pf);sys.setItem("Whip", pf, true, false, true);
        sys.getFlag(system, "Knife", ref pf);sys.setItem("Knife", pf, true, false, true);
        sys.getFlag(system, "Rapier", ref pf);sys.setItem("Rapier", pf, true, false, true);
        sys.getFlag(system, "Axe", ref pf);sys.setItem("Axe", pf, true, false, true);
        sys.getFlag(system, "Katana", ref pf);sys.setItem("Katana", pf, true, false, true);
        // The second boolean becomes true for the sub-weapons, including Shield, and for Ankh
        // Jewel and Xelputter; all other calls pass false there.
        sys.getFlag(system, "Shuriken", ref pf);sys.setItem("Shuriken", pf, true, true, true);
        sys.getFlag(system, "R-Shuriken", ref pf);sys.setItem("R-Shuriken", pf, true, true, true);
        sys.getFlag(system, "E-Spear", ref pf);sys.setItem("E-Spear", pf, true, true, true);
        sys.getFlag(system, "Flare Gun", ref pf);sys.setItem("Flare Gun", pf, true, true, true);
        sys.getFlag(system, "Bomb", ref pf);sys.setItem("Bomb", pf, true, true, true);
        sys.getFlag(system, "Chakram", ref pf);sys.setItem("Chakram", pf, true, true, true);
        sys.getFlag(system, "Caltrops", ref pf);sys.setItem("Caltrops", pf, true, true, true);
        sys.getFlag(system, "Pistol", ref pf);sys.setItem("Pistol", pf, true, true, true);
        // The Shield flag's level value (1 to 3, as written by excSubWeapon) is passed as is.
        sys.getFlag(system, "Shield", ref pf);sys.setItem("Shield", pf, true, true, true);
        sys.getFlag(system, "Ankh Jewel", ref pf);sys.setItem("Ankh Jewel", pf, true, true, true);
        sys.getFlag(system, "Xelputter", ref pf);sys.setItem("Xelputter", pf, true, true, true);
        // From G Map on, the calls return to the true, false, true argument pattern.
        sys.getFlag(system, "G Map", ref pf);sys.setItem("G Map", pf, true, false, true);
        sys.getFlag(system, "G Street", ref pf);sys.setItem("G Street", pf, true, false, true);
        sys.getFlag(system, "TextTrax", ref pf);sys.setItem("TextTrax", pf, true, false, true);
        sys.getFlag(system, "R Book", ref pf);sys.setItem("R Book", pf, true, false, true);
        sys.getFlag(system, "Mantra", ref pf);sys.setItem("Mantra", pf, true, false, true);
        sys.getFlag(system, "Research", ref pf);sys.setItem("Research", pf, true, false, true);
        sys.getFlag(system, "Enga Musica", ref pf);sys.setItem("Enga Musica", pf, true, false, true);
        sys.getFlag(system, "Beo Eg-Lana", ref pf);sys.setItem("Beo Eg-Lana", pf, true, false, true);
        sys.getFlag(system, "Alarm", ref pf);sys.setItem("Alarm", pf, true, false, true);
        sys.getFlag(system, "Snapshots", ref pf);sys.setItem("Snapshots", pf, true, false, true);
        sys.getFlag(system, "Skull", ref pf);sys.setItem("Skull", pf, true, false, true);
        sys.getFlag(system, "Race Reader", ref pf);sys.setItem("Race Reader", pf, true, false, true);
        sys.getFlag(system, "Death Village", ref pf);sys.setItem("Death Village", pf, true, false, true);
        sys.getFlag(system, "R and C", ref pf);sys.setItem("R and C", pf, true, false, true);
        sys.getFlag(system, "Capstar II", ref pf);sys.setItem("Capstar II", pf, true, false, true);
        sys.getFlag(system, "L House Moving", ref pf);sys.setItem("L House Moving", pf, true, false, true);
        sys.getFlag(system, "Mekuri Master", ref pf);sys.setItem("Mekuri Master", pf, true, false, true);
        sys.getFlag(system, "Bounce Shot", ref pf);sys.setItem("Bounce Shot", pf, true, false, true);
        sys.getFlag(system, "Miracle Witch", ref pf);sys.setItem("Miracle Witch", pf, true, false, true);
        sys.getFlag(system, "Future DC", ref pf);sys.setItem("Future DC", pf, true, false, true);
        sys.getFlag(system, "La-Mulana", ref pf);sys.setItem("La-Mulana", pf, true, false, true);
        sys.getFlag(system, "La-Mulana2", ref pf);sys.setItem("La-Mulana2", pf, true, false, true);
        // These are the same ten Sacred Orb flags that excOrbs counts; here each value is
        // forwarded as its own item rather than counted.
        sys.getFlag(system, "Sacred Orb0", ref pf);sys.setItem("Sacred Orb0", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb1", ref pf);sys.setItem("Sacred Orb1", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb2", ref pf);sys.setItem("Sacred Orb2", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb3", ref pf);sys.setItem("Sacred Orb3", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb4", ref pf);sys.setItem("Sacred Orb4", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb5", ref pf);sys.setItem("Sacred Orb5", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb6", ref pf);sys.setItem("Sacred Orb6", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb7", ref pf);sys.setItem("Sacred Orb7", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb8", ref pf);sys.setItem("Sacred Orb8", pf, true, false, true);
        sys.getFlag(system, "Sacred Orb9", ref pf);sys.setItem("Sacred Orb9", pf, true, false, true);
        // Map1 to Map20 are forwarded one by one, each with its own flag value.
        sys.getFlag(system, "Map1", ref pf);sys.setItem("Map1", pf, true, false, true);
        sys.getFlag(system, "Map2", ref pf);sys.setItem("Map2", pf, true, false, true);
        sys.getFlag(system, "Map3", ref pf);sys.setItem("Map3", pf, true, false, true);
        sys.getFlag(system, "Map4", ref pf);sys.setItem("Map4", pf, true, false, true);
        sys.getFlag(system, "Map5", ref pf);sys.setItem("Map5", pf, true, false, true);
        sys.getFlag(system, "Map6", ref pf);sys.setItem("Map6", pf, true, false, true);
        sys.getFlag(system, "Map7", ref pf);sys.setItem("Map7", pf, true, false, true);
        sys.getFlag(system, "Map8", ref pf);sys.setItem("Map8", pf, true, false, true);
        sys.getFlag(system, "Map9", ref pf);sys.setItem("Map9", pf, true, false, true);
        sys.getFlag(system, "Map10", ref pf);sys.setItem("Map10", pf, true, false, true);
        sys.getFlag(system, "Map11", ref pf);sys.setItem("Map11", pf, true, false, true);
        sys.getFlag(system, "Map12", ref pf);sys.setItem("Map12", pf, true, false, true);
        sys.getFlag(system, "Map13", ref pf);sys.setItem("Map13", pf, true, false, true);
        sys.getFlag(system, "Map14", ref pf);sys.setItem("Map14", pf, true, false, true);
        sys.getFlag(system, "Map15", ref pf);sys.setItem("Map15", pf, true, false, true);
        sys.getFlag(system, "Map16", ref pf);sys.setItem("Map16", pf, true, false, true);
        sys.getFlag(system, "Map17", ref pf);sys.setItem("Map17", pf, true, false, true);
        sys.getFlag(system, "Map18", ref pf);sys.setItem("Map18", pf, true, false, true);
        sys.getFlag(system, "Map19", ref pf);sys.setItem("Map19", pf, true, false, true);
        sys.getFlag(system, "Map20", ref pf);sys.setItem("Map20", pf, true, false, true);
        // Crystal S1 to Crystal S12 are forwarded one by one with their own flag values, apart
        // from the "Crystal S" and "Crystal S-b" flags handled earlier.
        sys.getFlag(system, "Crystal S1", ref pf);sys.setItem("Crystal S1", pf, true, false, true);
        sys.getFlag(system, "Crystal S2", ref pf);sys.setItem("Crystal S2", pf, true, false, true);
        sys.getFlag(system, "Crystal S3", ref pf);sys.setItem("Crystal S3", pf, true, false, true);
        sys.getFlag(system, "Crystal S4", ref pf);sys.setItem("Crystal S4", pf, true, false, true);
        sys.getFlag(system, "Crystal S5", ref pf);sys.setItem("Crystal S5", pf, true, false, true);
        sys.getFlag(system, "Crystal S6", ref pf);sys.setItem("Crystal S6", pf, true, false, true);
        sys.getFlag(system, "Crystal S7", ref pf);sys.setItem("Crystal S7", pf, true, false, true);
        sys.getFlag(system, "Crystal S8", ref pf);sys.setItem("Crystal S8", pf, true, false, true);
        sys.getFlag(system, "Crystal S9", ref pf);sys.setItem("Crystal S9", pf, true, false, true);
        sys.getFlag(system, "Crystal S10", ref pf);sys.setItem("Crystal S10", pf, true, false, true);
        sys.getFlag(system, "Crystal S11", ref pf);sys.setItem("Crystal S11", pf, true, false, true);
        sys.getFlag(system, "Crystal S12", ref pf);sys.setItem("Crystal S12", pf, true, false, true);


    }
}
