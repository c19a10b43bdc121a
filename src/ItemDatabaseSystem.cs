/*
 * Builds a table of item records indexed by the ItemNames enum, and loads four sprite sheets that
 * the records and other callers use to find icons. The constructor creates one ItemData for every
 * enum member except the final NOTHING. It fills each record with a label, a display string and
 * three flags through setItemData, and links some records to a second label through setBulletId.
 * Only after all of that does it call setSprites on every record, passing this object. A lookup by
 * enum is a direct array index, so the enum order and the constructor's indices must stay in step.
 * Lookups by string or by icon name are linear scans that return null or -1 on a miss, and each
 * sprite getter turns -1 into null.
 */
using UnityEngine;

/// <summary>
/// Nothing here is static. Each instance loads the four sheets again and builds its own table, so
/// creating several instances repeats every Resources load.
/// </summary>
public class ItemDatabaseSystem
{
    /// <summary>
    /// The position of each member is its integer value, and that value is used directly as an
    /// index into itemDataBase. Inserting or reordering a member shifts every later value. The
    /// matching setItemData lines and the bullet links would then have to be renumbered to match.
    /// </summary>
    public enum ItemNames
    {
        HandyScanner,//0
        DjedPillar,
        Mjonir,
        Beherit,
        Battery,
        Lamp,
        PoshetKey,
        CrystalPiramid,
        CrystalSkull,
        Vessel,
        Pepper,
        Egg,
        GPipe, //12
        Gear,
        MTalisman,
        MSX,
        ShellHorn,
        HolyGrail, // 17
        FPass,
        Glove,
        DFigure,
        GBand,
        FTorque, //22
        Vajra,
        PowerBand,
        BMirror,
        Perfume,
        IceCape, //27
        Fur,
        Gauntlet,
        Anchor,
        FPendant,
        TotemPole, //32
        GClaw,
        Spaulder,
        Scalesphere,
        Crucifix,
        GoldBangle, //37
        MFeather,
        Ring,
        Bracelet,
        Feather,
        Scriptures, //42
        FShip,
        PandoraBox,
        SnowShoes,
        Harp,
        Book, //47
        LScythe,
        DestinyTablet,
        SecretTreasure,
        OriginSeal,
        BirthSeal, //52
        LifeSeal,
        DeathSeal,
        RebirthSeal,
        ClayDoll,
        KimonoCowgirl, //57
        Valkyria,
        LittleDevil,
        EasternEurope,
        FishSuit,
        Whip, //62
        Knife,
        Rapier,
        Axe,
        Katana,
        Shuriken, //67
        RShuriken,
        ESpear,
        FlareGun,
        Bomb,
        Chakram, //72
        Caltrops,
        Pistol,
        Shield,
        AnkhJewel,
        Xelputter, //77
        GMap,
        GStreet,
        TextTrax,
        RBook,
        Mantra, //82
        Guild,
        Research,
        EngaMusica,
        BeoEgLana,
        Alarm, //87
        Snapshots,
        Skull,
        RaceReader,
        DeathVillage,
        RoseAndCameria, //92
        CapstarII,
        LonelyHouseMoving,
        MekuriMaster,
        BounceShot,
        MiracleWitch, //97
        FutureDC,
        LaMulana,
        LaMulana2,
        SacredOrb0,
        SacredOrb1, //102
        SacredOrb2,
        SacredOrb3,
        SacredOrb4,
        SacredOrb5,
        SacredOrb6, //107
        SacredOrb7,
        SacredOrb8,
        SacredOrb9,
        Map1,
        Map2, //112
        Map3,
        Map4,
        Map5,
        Map6,
        Map7, //117
        Map8,
        Map9,
        Map10,
        Map11,
        Map12, //122
        Map13,
        Map14,
        Map15,
        Map16,
        Map17, //127
        Map18,
        Map19,
        Map20,
        AnkhJewel1,
        AnkhJewel2, //132
        AnkhJewel3,
        AnkhJewel4,
        AnkhJewel5,
        AnkhJewel6,
        AnkhJewel7, //137
        AnkhJewel8,
        AnkhJewel9,
        CrystalS1,
        CrystalS2,
        CrystalS3, //142
        CrystalS4,
        CrystalS5,
        CrystalS6,
        CrystalS7,
        CrystalS8,//147
        CrystalS9,
        CrystalS10,
        CrystalS11,
        CrystalS12,
        Whip1, //152
        Whip2,
        Whip3,
        Shield1,
        Shield2,
        Shield3, //157
        Gold,
        Orbs,
        A_Jewel,
        Shuriken_b,
        RShuriken_b, //162
        ESpear_b,
        FlareGun_b,
        Caltrops_b,
        Chakram_b,
        Bomb_b, //167
        Pistol_b,
        CrystalS_b,
        weight,
        SacredOrb,
        Map, //172
        CrystalS,
        RChip,
        MSX3,
        MSX3p,
        NChip, //177
        Pepper2,
        Vessel2,
        Vessel3,
        URChip,
        SRChip, //182
        Pepper_b,
        /// <summary>
        /// NOTHING must stay last. The table size is the member count minus one, so NOTHING gets no
        /// slot. Passing NOTHING to getItemData(ItemNames) indexes one past the end of the array
        /// and throws.
        /// </summary>
        NOTHING,
    }

    /// <summary>
    /// The four sheets are filled once in the constructor and never reassigned. An index returned
    /// by a getXIconId method therefore stays valid for the matching getXIconSprite method for the
    /// life of this instance.
    /// </summary>
    private Sprite[] shopIcons;
    private Sprite[] bigIcons; 
    private Sprite[] mapIcons;
    private Sprite[] softIcons;

    /// <summary>
    /// Slot i holds the record whose label is the enum member with value i. For example, Pepper is
    /// 10 and is stored at itemDataBase[10].
    /// </summary>
    private ItemData[] itemDataBase;

    /// <summary>
    /// The order of steps matters. Records are allocated first, the sheets are loaded, every record
    /// gets its data, and setSprites runs last. By then this object's sheets and every record's
    /// fields are already set.
    /// </summary>
    public ItemDatabaseSystem()
    {
        // With the enum ending at Pepper_b = 183 and then NOTHING, there are 185 names, so size is
        // 184 and valid indices run from 0 to 183.
        int size = System.Enum.GetNames(typeof(ItemNames)).Length - 1;
        itemDataBase = new ItemData[size];
        // ItemData is a reference type, so a new array holds only nulls. Without this loop, the
        // first setItemData call below would throw a NullReferenceException.
        for (int i = 0; i < size; i++)
        {
            itemDataBase[i] = new ItemData();
        }

        // The paths are relative to a Resources folder. If a folder holds no sprites, the array is
        // empty and every name lookup against it returns -1.
        shopIcons = Resources.LoadAll<Sprite>("Textures/icons_shops");
        bigIcons = Resources.LoadAll<Sprite>("Textures/icons_itemmenu");
        mapIcons = Resources.LoadAll<Sprite>("Textures/icon_map");
        softIcons = Resources.LoadAll<Sprite>("Textures/soft icons");

        // Every call here passes the enum member whose value equals the index being written. Keep
        // that pairing when adding entries.
        itemDataBase[0].setItemData(ItemNames.HandyScanner, "H Scanner", true, false, true);
        itemDataBase[1].setItemData(ItemNames.DjedPillar, "Djed Pillar", true, false, true);
        itemDataBase[2].setItemData(ItemNames.Mjonir, "Mjolnir", true, false, true);
        itemDataBase[3].setItemData(ItemNames.Beherit, "Beherit", true, false, true);
        itemDataBase[4].setItemData(ItemNames.Battery, "Battery", true, false, true);
        itemDataBase[5].setItemData(ItemNames.Lamp, "Lamp", true, false, true);
        itemDataBase[6].setItemData(ItemNames.PoshetKey, "P Key", true, false, true);
        itemDataBase[7].setItemData(ItemNames.CrystalPiramid, "Crystal P", true, false, true);
        itemDataBase[8].setItemData(ItemNames.CrystalSkull, "Crystal S", true, false, true);
        // Links CrystalSkull (index 8) to CrystalS_b, which has its own record at index 169
        // further down.
        itemDataBase[8].setBulletId(ItemNames.CrystalS_b);
        itemDataBase[9].setItemData(ItemNames.Vessel, "Vessel", true, false, true);  
        itemDataBase[10].setItemData(ItemNames.Pepper, "Pepper", true, false, true);
        // Pepper's link target, Pepper_b, is the last record in the table, at index 183.
        itemDataBase[10].setBulletId(ItemNames.Pepper_b);
        itemDataBase[11].setItemData(ItemNames.Egg, "Egg", true, false, true);  
        itemDataBase[12].setItemData(ItemNames.GPipe, "G Pipe", true, false, true);  
        itemDataBase[13].setItemData(ItemNames.Gear, "Gear", true, false, true);  
        itemDataBase[14].setItemData(ItemNames.MTalisman, "M Talisman", true, false, true);  
        // From here the first flag varies from entry to entry, while the second stays false and
        // the third stays true for this whole run up to RebirthSeal.
        itemDataBase[15].setItemData(ItemNames.MSX, "MSX", false, false, true);  
        itemDataBase[16].setItemData(ItemNames.ShellHorn, "Shell Horn", false, false, true);  
        itemDataBase[17].setItemData(ItemNames.HolyGrail, "Holy Grail", false, false, true);  
        itemDataBase[18].setItemData(ItemNames.FPass, "F Pass", false, false, true);  
        itemDataBase[19].setItemData(ItemNames.Glove, "Glove", true, false, true);  
        itemDataBase[20].setItemData(ItemNames.DFigure, "D Figure", false, false, true);  
        itemDataBase[21].setItemData(ItemNames.GBand, "G Band", true, false, true);  
        itemDataBase[22].setItemData(ItemNames.FTorque, "F Torque", true, false, true);  
        itemDataBase[23].setItemData(ItemNames.Vajra, "Vajra", true, false, true);  
        itemDataBase[24].setItemData(ItemNames.PowerBand, "Power Band", true, false, true);  
        itemDataBase[25].setItemData(ItemNames.BMirror, "B Mirror", false, false, true);  
        itemDataBase[26].setItemData(ItemNames.Perfume, "Perfume", false, false, true);  
        itemDataBase[27].setItemData(ItemNames.IceCape, "Ice Cape", true, false, true);  
        itemDataBase[28].setItemData(ItemNames.Fur, "Fur", true, false, true);  
        itemDataBase[29].setItemData(ItemNames.Gauntlet, "Gauntlet", true, false, true);  
        itemDataBase[30].setItemData(ItemNames.Anchor, "Anchor", true, false, true);  
        itemDataBase[31].setItemData(ItemNames.FPendant, "F Pendant", true, false, true);  
        itemDataBase[32].setItemData(ItemNames.TotemPole, "T Pole", false, false, true);  
        itemDataBase[33].setItemData(ItemNames.GClaw, "G Claw", true, false, true);  
        itemDataBase[34].setItemData(ItemNames.Spaulder, "Spaulder", true, false, true);  
        itemDataBase[35].setItemData(ItemNames.Scalesphere, "Scalesphere", true, false, true);  
        itemDataBase[36].setItemData(ItemNames.Crucifix, "Crucifix", false, false, true);  
        itemDataBase[37].setItemData(ItemNames.GoldBangle, "Gold Bangle", false, false, true);  
        itemDataBase[38].setItemData(ItemNames.MFeather, "M Feather", false, false, true);
        itemDataBase[39].setItemData(ItemNames.Ring, "Ring", true, false, true);  
        itemDataBase[40].setItemData(ItemNames.Bracelet, "Bracelet", true, false, true);  
        itemDataBase[41].setItemData(ItemNames.Feather, "Feather", true, false, true);  
        itemDataBase[42].setItemData(ItemNames.Scriptures, "Scriptures", true, false, true);  
        itemDataBase[43].setItemData(ItemNames.FShip, "F Ship", false, false, true);  
        itemDataBase[44].setItemData(ItemNames.PandoraBox, "Pandora Box", false, false, true);  
        itemDataBase[45].setItemData(ItemNames.SnowShoes, "Snow Shoes", true, false, true);  
        itemDataBase[46].setItemData(ItemNames.Harp, "Harp", false, false, true);  
        itemDataBase[47].setItemData(ItemNames.Book, "Book", true, false, true);  
        itemDataBase[48].setItemData(ItemNames.LScythe, "L Scythe", false, false, true); 
        itemDataBase[49].setItemData(ItemNames.DestinyTablet, "Destiny Tablet", false, false, true);  
        itemDataBase[50].setItemData(ItemNames.SecretTreasure, "Secret Treasure", false, false, true);  
        itemDataBase[51].setItemData(ItemNames.OriginSeal, "Origin Seal", false, false, true);  
        itemDataBase[52].setItemData(ItemNames.BirthSeal, "Birth Seal", false, false, true);  
        itemDataBase[53].setItemData(ItemNames.LifeSeal, "Life Seal", false, false, true);  
        itemDataBase[54].setItemData(ItemNames.DeathSeal, "Death Seal", false, false, true);
        itemDataBase[55].setItemData(ItemNames.RebirthSeal, "Rebirth Seal", false, false, true); 
        // ClayDoll through FishSuit (56–61) are the only entries whose third flag is false. Every
        // other call in the table passes true there.
        itemDataBase[56].setItemData(ItemNames.ClayDoll, "Clay Doll", true, false, false); 
        itemDataBase[57].setItemData(ItemNames.KimonoCowgirl, "Kimono Cowgirl", true, false, false);  
        itemDataBase[58].setItemData(ItemNames.Valkyria, "Valkyria", true, false, false);  
        itemDataBase[59].setItemData(ItemNames.LittleDevil, "Little Devil", true, false, false);  
        itemDataBase[60].setItemData(ItemNames.EasternEurope, "Eastern Europe", true, false, false);  
        itemDataBase[61].setItemData(ItemNames.FishSuit, "Fish Suit", true, false, false);

        // Whip through Shield (62–75) take the same flags. Shuriken through Pistol (67–74) also
        // get a link to their matching _b record at 161–168, in the same order except that
        // Chakram_b and Caltrops_b sit at 166 and 165.
        itemDataBase[62].setItemData(ItemNames.Whip, "Whip", true, false, true);  
        itemDataBase[63].setItemData(ItemNames.Knife, "Knife", true, false, true);  
        itemDataBase[64].setItemData(ItemNames.Rapier, "Rapier", true, false, true);  
        itemDataBase[65].setItemData(ItemNames.Axe, "Axe", true, false, true);  
        itemDataBase[66].setItemData(ItemNames.Katana, "Katana", true, false, true);  
        itemDataBase[67].setItemData(ItemNames.Shuriken, "Shuriken", true, false, true);
        itemDataBase[67].setBulletId(ItemNames.Shuriken_b);
        itemDataBase[68].setItemData(ItemNames.RShuriken, "R-Shuriken", true, false, true);
        itemDataBase[68].setBulletId(ItemNames.RShuriken_b);
        itemDataBase[69].setItemData(ItemNames.ESpear, "E-Spear", true, false, true);
        itemDataBase[69].setBulletId(ItemNames.ESpear_b);
        itemDataBase[70].setItemData(ItemNames.FlareGun, "Flare Gun", true, false, true);
        itemDataBase[70].setBulletId(ItemNames.FlareGun_b);
        itemDataBase[71].setItemData(ItemNames.Bomb, "Bomb", true, false, true);
        itemDataBase[71].setBulletId(ItemNames.Bomb_b);
        itemDataBase[72].setItemData(ItemNames.Chakram, "Chakram", true, false, true);
        itemDataBase[72].setBulletId(ItemNames.Chakram_b);
        itemDataBase[73].setItemData(ItemNames.Caltrops, "Caltrops", true, false, true);
        itemDataBase[73].setBulletId(ItemNames.Caltrops_b);
        itemDataBase[74].setItemData(ItemNames.Pistol, "Pistol", true, false, true);
        itemDataBase[74].setBulletId(ItemNames.Pistol_b);
        itemDataBase[75].setItemData(ItemNames.Shield, "Shield", true, false, true);
        itemDataBase[76].setItemData(ItemNames.AnkhJewel, "Ankh Jewel", true, false, true);
        // AnkhJewel (76) links to A_Jewel, whose record is at index 160.
        itemDataBase[76].setBulletId(ItemNames.A_Jewel);

        // Xelputter through LaMulana2 (77–100) are the only entries whose second flag is true. All
        // three flags are true for this block.
        itemDataBase[77].setItemData(ItemNames.Xelputter, "Xelputter", true, true, true);
        itemDataBase[78].setItemData(ItemNames.GMap, "G Map", true, true, true);
        itemDataBase[79].setItemData(ItemNames.GStreet, "G Street", true, true, true);
        itemDataBase[80].setItemData(ItemNames.TextTrax, "TextTrax", true, true, true);
        itemDataBase[81].setItemData(ItemNames.RBook, "R Book", true, true, true);
        itemDataBase[82].setItemData(ItemNames.Mantra, "Mantra", true, true, true);
        itemDataBase[83].setItemData(ItemNames.Guild, "Guild", true, true, true);
        itemDataBase[84].setItemData(ItemNames.Research, "Research", true, true, true);
        itemDataBase[85].setItemData(ItemNames.EngaMusica, "Enga Musica", true, true, true);
        itemDataBase[86].setItemData(ItemNames.BeoEgLana, "Beo Eg-Lana", true, true, true);
        itemDataBase[87].setItemData(ItemNames.Alarm, "Alarm", true, true, true);
        itemDataBase[88].setItemData(ItemNames.Snapshots, "Snapshots", true, true, true);
        itemDataBase[89].setItemData(ItemNames.Skull, "Skull", true, true, true);
        itemDataBase[90].setItemData(ItemNames.RaceReader, "Race Reader", true, true, true);
        itemDataBase[91].setItemData(ItemNames.DeathVillage, "Death Village", true, true, true);
        itemDataBase[92].setItemData(ItemNames.RoseAndCameria, "R and C", true, true, true);
        itemDataBase[93].setItemData(ItemNames.CapstarII, "Capstar II", true, true, true);
        itemDataBase[94].setItemData(ItemNames.LonelyHouseMoving, "L House Moving", true, true, true);
        itemDataBase[95].setItemData(ItemNames.MekuriMaster, "Mekuri Master", true, true, true);
        itemDataBase[96].setItemData(ItemNames.BounceShot, "Bounce Shot", true, true, true);
        itemDataBase[97].setItemData(ItemNames.MiracleWitch, "Miracle Witch", true, true, true);
        itemDataBase[98].setItemData(ItemNames.FutureDC, "Future DC", true, true, true);
        itemDataBase[99].setItemData(ItemNames.LaMulana, "La-Mulana", true, true, true);
        itemDataBase[100].setItemData(ItemNames.LaMulana2, "La-Mulana2", true, true, true);

        // The numbered groups that follow (orbs 101–110, maps 111–130, jewels 131–139, crystals
        // 140–151) all pass false, false, true.
        itemDataBase[101].setItemData(ItemNames.SacredOrb0, "Sacred Orb0", false, false, true);
        itemDataBase[102].setItemData(ItemNames.SacredOrb1, "Sacred Orb1", false, false, true);
        itemDataBase[103].setItemData(ItemNames.SacredOrb2, "Sacred Orb2", false, false, true);
        itemDataBase[104].setItemData(ItemNames.SacredOrb3, "Sacred Orb3", false, false, true);
        itemDataBase[105].setItemData(ItemNames.SacredOrb4, "Sacred Orb4", false, false, true);
        itemDataBase[106].setItemData(ItemNames.SacredOrb5, "Sacred Orb5", false, false, true);
        itemDataBase[107].setItemData(ItemNames.SacredOrb6, "Sacred Orb6", false, false, true);
        itemDataBase[108].setItemData(ItemNames.SacredOrb7, "Sacred Orb7", false, false, true);
        itemDataBase[109].setItemData(ItemNames.SacredOrb8, "Sacred Orb8", false, false, true);
        itemDataBase[110].setItemData(ItemNames.SacredOrb9, "Sacred Orb9", false, false, true);

        itemDataBase[111].setItemData(ItemNames.Map1, "Map1", false, false, true);
        itemDataBase[112].setItemData(ItemNames.Map2, "Map2", false, false, true);
        itemDataBase[113].setItemData(ItemNames.Map3, "Map3", false, false, true);
        itemDataBase[114].setItemData(ItemNames.Map4, "Map4", false, false, true);
        itemDataBase[115].setItemData(ItemNames.Map5, "Map5", false, false, true);
        itemDataBase[116].setItemData(ItemNames.Map6, "Map6", false, false, true);
        itemDataBase[117].setItemData(ItemNames.Map7, "Map7", false, false, true);
        itemDataBase[118].setItemData(ItemNames.Map8, "Map8", false, false, true);
        itemDataBase[119].setItemData(ItemNames.Map9, "Map9", false, false, true);
        itemDataBase[120].setItemData(ItemNames.Map10, "Map10", false, false, true);
        itemDataBase[121].setItemData(ItemNames.Map11, "Map11", false, false, true);
        itemDataBase[122].setItemData(ItemNames.Map12, "Map12", false, false, true);
        itemDataBase[123].setItemData(ItemNames.Map13, "Map13", false, false, true);
        itemDataBase[124].setItemData(ItemNames.Map14, "Map14", false, false, true);
        itemDataBase[125].setItemData(ItemNames.Map15, "Map15", false, false, true);
        itemDataBase[126].setItemData(ItemNames.Map16, "Map16", false, false, true);
        itemDataBase[127].setItemData(ItemNames.Map17, "Map17", false, false, true);
        itemDataBase[128].setItemData(ItemNames.Map18, "Map18", false, false, true);
        itemDataBase[129].setItemData(ItemNames.Map19, "Map19", false, false, true);
        itemDataBase[130].setItemData(ItemNames.Map20, "Map20", false, false, true);

        itemDataBase[131].setItemData(ItemNames.AnkhJewel1, "Ankh Jewel1", false, false, true);
        itemDataBase[132].setItemData(ItemNames.AnkhJewel2, "Ankh Jewel2", false, false, true);
        itemDataBase[133].setItemData(ItemNames.AnkhJewel3, "Ankh Jewel3", false, false, true);
        itemDataBase[134].setItemData(ItemNames.AnkhJewel4, "Ankh Jewel4", false, false, true);
        itemDataBase[135].setItemData(ItemNames.AnkhJewel5, "Ankh Jewel5", false, false, true);
        itemDataBase[136].setItemData(ItemNames.AnkhJewel6, "Ankh Jewel6", false, false, true);
        itemDataBase[137].setItemData(ItemNames.AnkhJewel7, "Ankh Jewel7", false, false, true);
        itemDataBase[138].setItemData(ItemNames.AnkhJewel8, "Ankh Jewel8", false, false, true);
        itemDataBase[139].setItemData(ItemNames.AnkhJewel9, "Ankh Jewel9", false, false, true);

        itemDataBase[140].setItemData(ItemNames.CrystalS1, "Crystal S1", false, false, true);
        itemDataBase[141].setItemData(ItemNames.CrystalS2, "Crystal S2", false, false, true);
        itemDataBase[142].setItemData(ItemNames.CrystalS3, "Crystal S3", false, false, true);
        itemDataBase[143].setItemData(ItemNames.CrystalS4, "Crystal S4", false, false, true);
        itemDataBase[144].setItemData(ItemNames.CrystalS5, "Crystal S5", false, false, true);
        itemDataBase[145].setItemData(ItemNames.CrystalS6, "Crystal S6", false, false, true);
        itemDataBase[146].setItemData(ItemNames.CrystalS7, "Crystal S7", false, false, true);
        itemDataBase[147].setItemData(ItemNames.CrystalS8, "Crystal S8", false, false, true);
        itemDataBase[148].setItemData(ItemNames.CrystalS9, "Crystal S9", false, false, true);
        itemDataBase[149].setItemData(ItemNames.CrystalS10, "Crystal S10", false, false, true);
        itemDataBase[150].setItemData(ItemNames.CrystalS11, "Crystal S11", false, false, true);
        itemDataBase[151].setItemData(ItemNames.CrystalS12, "Crystal S12", false, false, true);

        // Whip1–Whip3 and Shield1–Shield3 take the same flags as the base Whip and Shield entries
        // at 62 and 75.
        itemDataBase[152].setItemData(ItemNames.Whip1, "Whip1", true, false, true);
        itemDataBase[153].setItemData(ItemNames.Whip2, "Whip2", true, false, true);
        itemDataBase[154].setItemData(ItemNames.Whip3, "Whip3", true, false, true);

        itemDataBase[155].setItemData(ItemNames.Shield1, "Shield1", true, false, true);
        itemDataBase[156].setItemData(ItemNames.Shield2, "Shield2", true, false, true);
        itemDataBase[157].setItemData(ItemNames.Shield3, "Shield3", true, false, true);

        itemDataBase[158].setItemData(ItemNames.Gold, "Gold", false, false, true);
        // Gold, and likewise Orbs and weight below, is linked to its own label rather than to a
        // separate _b record.
        itemDataBase[158].setBulletId(ItemNames.Gold);
        itemDataBase[159].setItemData(ItemNames.Orbs, "Orbs", false, false, true);
        itemDataBase[159].setBulletId(ItemNames.Orbs);
        // A_Jewel gets no link of its own. It only appears as the target that AnkhJewel points to.
        itemDataBase[160].setItemData(ItemNames.A_Jewel, "A_Jewel", false, false, true);  

        // These records exist so that the links set above resolve to real entries. Each _b label
        // has its own slot, at its enum value, like every other item.
        itemDataBase[161].setItemData(ItemNames.Shuriken_b, "Shuriken-b", false, false, true);
        itemDataBase[162].setItemData(ItemNames.RShuriken_b, "R-Shuriken-b", false, false, true);
        itemDataBase[163].setItemData(ItemNames.ESpear_b, "E-Spear-b", false, false, true);
        itemDataBase[164].setItemData(ItemNames.FlareGun_b, "Flare Gun-b", false, false, true);
        itemDataBase[165].setItemData(ItemNames.Caltrops_b, "Caltrops-b", false, false, true);
        itemDataBase[166].setItemData(ItemNames.Chakram_b, "Chakram-b", false, false, true);
        itemDataBase[167].setItemData(ItemNames.Bomb_b, "Bomb-b", false, false, true);
        itemDataBase[168].setItemData(ItemNames.Pistol_b, "Pistol-b", false, false, true);

        itemDataBase[169].setItemData(ItemNames.CrystalS_b, "Crystal S-b", false, false, true);
        itemDataBase[170].setItemData(ItemNames.weight, "weight", false, false, true);
        itemDataBase[170].setBulletId(ItemNames.weight);

        // SacredOrb, Map and CrystalS (171–173) are single entries kept apart from the numbered
        // series at 101–151.
        itemDataBase[171].setItemData(ItemNames.SacredOrb, "Sacred Orb", false, false, true);
        itemDataBase[172].setItemData(ItemNames.Map, "Map", false, false, true);
        // The display string "Crystal S" is also passed for CrystalSkull at index 8. If
        // getItemData(string) matches on that value, the scan reaches index 8 first and never
        // returns this record.
        itemDataBase[173].setItemData(ItemNames.CrystalS, "Crystal S", true, false, true);

        itemDataBase[174].setItemData(ItemNames.RChip, "R Chip", false, false, true);
        itemDataBase[175].setItemData(ItemNames.MSX3, "MSX3", false, false, true);
        itemDataBase[176].setItemData(ItemNames.MSX3p, "MSX3p", false, false, true);
        itemDataBase[177].setItemData(ItemNames.NChip, "N Chip", false, false, true);
        itemDataBase[178].setItemData(ItemNames.Pepper2, "Pepper2", true, false, true);
        itemDataBase[179].setItemData(ItemNames.Vessel2, "Vessel2", true, false, true);
        itemDataBase[180].setItemData(ItemNames.Vessel3, "Vessel3", true, false, true);
        itemDataBase[181].setItemData(ItemNames.URChip, "UR Chip", false, false, true);
        itemDataBase[182].setItemData(ItemNames.SRChip, "SR Chip", false, false, true);
        // Index 183 is size - 1, so this is the last slot the table has. A new enum member placed
        // before NOTHING needs a new line here at index 184.
        itemDataBase[183].setItemData(ItemNames.Pepper_b, "Pepper-b", false, false, true);

        // This loop runs last so that each record sees this object with all four sheets loaded and
        // every record's data already set.
        for (int i = 0; i < size; i++)
        {
            itemDataBase[i].setSprites(this);
        }
    }

    /// <summary>
    /// Scans the shop sheet for the first sprite whose name equals id exactly (case-sensitive). It
    /// returns that sprite's position, or -1 if none matches. When two sprites share a name, the
    /// lower index always wins.
    /// </summary>
    public int getShopIconId(string id)
    {
        for (int size = shopIcons.Length, i = 0; i < size; ++i)
        {
            if (shopIcons[i].name == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Works the same way as getShopIconId, but over the item-menu sheet.
    /// </summary>
    public int getBigIconId(string id)
    {
        for (int size = bigIcons.Length, i = 0; i < size; ++i)
        {
            if (bigIcons[i].name == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Works the same way as getShopIconId, but over the map sheet.
    /// </summary>
    public int getMapIconId(string id)
    {
        for (int size = mapIcons.Length, i = 0; i < size; ++i)
        {
            if (mapIcons[i].name == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Works the same way as getShopIconId, but over the soft sheet.
    /// </summary>
    public int getSoftIconId(string id)
    {
        for (int size = softIcons.Length, i = 0; i < size; ++i)
        {
            if (softIcons[i].name == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Any index outside 0 to Length - 1 gives null instead of throwing. That includes the -1
    /// returned by getShopIconId on a miss, so getShopIconSprite(getShopIconId("x")) is null when
    /// "x" is not found.
    /// </summary>
    public Sprite getShopIconSprite(int id)
    {
        if (id < 0 || id >= shopIcons.Length)
        {
            return null;
        }
        return shopIcons[id];
    }

    /// <summary>
    /// Applies the same range check as getShopIconSprite, against the item-menu sheet.
    /// </summary>
    public Sprite getBigIconSprite(int id)
    {
        if (id < 0 || id >= bigIcons.Length)
        {
            return null;
        }
        return bigIcons[id];
    }

    /// <summary>
    /// Applies the same range check as getShopIconSprite, against the map sheet.
    /// </summary>
    public Sprite getMapIconSprite(int id)
    {
        if (id < 0 || id >= mapIcons.Length)
        {
            return null;
        }
        return mapIcons[id];
    }

    /// <summary>
    /// Applies the same range check as getShopIconSprite, against the soft sheet.
    /// </summary>
    public Sprite getSoftIconSprite(int id)
    {
        if (id < 0 || id >= softIcons.Length)
        {
            return null;
        }
        return softIcons[id];
    }

    /// <summary>
    /// Casts the enum to its integer value and indexes directly, with no search and no range check.
    /// For example, ItemNames.Whip is 62 and returns itemDataBase[62]. NOTHING, or any cast value
    /// outside 0–183, throws.
    /// </summary>
    public ItemData getItemData(ItemNames itemLabel)
    {
        return itemDataBase[(int)itemLabel];
    }

    /// <summary>
    /// Walks the table from index 0 and returns the first record whose getItemId() equals itemId
    /// under ordinary string equality. It returns null when no record matches, so callers must
    /// check for null before using the result.
    /// </summary>
    public ItemData getItemData(string itemId)
    {
        for (int i = 0, size = itemDataBase.Length; i < size; ++i)
        {
            if (itemDataBase[i].getItemId() == itemId)
            {
                return itemDataBase[i];
            }
        }
        return null;
    }
}
