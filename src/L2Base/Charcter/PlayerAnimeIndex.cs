/*
 * Looks up, once per instance, the int that the given SpriteStudioContainer's getAnimeIndexNo
 * returns for each named player animation, and caches every result in a private field. Read-only
 * properties then hand these numbers to callers. Most properties return their field directly.
 * Weapon-attack properties instead choose among four cached variants each time they are read,
 * based on two flags. The constructor sets both flags to false, and setWeaponModeFlag replaces
 * them. Because the choice happens on every read, a flag change affects the next property read,
 * but not numbers that callers already copied out.
 */
namespace L2Base.Charcter
{
		/// <summary>
		/// Holds one animation number per named animation plus two flags. After construction the
		/// numbers never change; only fireOn and spOn do, and only through setWeaponModeFlag.
		/// Fields come in left and right pairs, named with an L or R near the end of the name, and
		/// the class never maps one side to the other. Callers must pick the L or R property
		/// themselves.
		/// </summary>
		public class PlayerAnimeIndex
		{
				/// <summary>
				/// Jump-phase numbers, read by plain properties. They ignore the weapon flags, so
				/// the same value comes back before and after setWeaponModeFlag.
				/// </summary>
				private int jumpDownL;
				private int jumpDownR;
				private int jumpEndL;
				private int jumpEndR;
				private int jumpFallL;
				private int jumpFallR;
				private int jumpStartL;
				private int jumpStartR;
				private int jumpTopL;
				private int jumpTopR;
				private int jumpUp1L;
				private int jumpUp1R;
				private int jumpUp2L;
				private int jumpUp2R;
				/// <summary>
				/// Narrow-movement numbers, one L/R pair per phase (down, plain, turn, up). None of
				/// them has a weapon variant.
				/// </summary>
				private int narrowDownL;
				private int narrowDownR;
				private int narrowL;
				private int narrowR;
				private int narrowTurnL;
				private int narrowTurnR;
				private int narrowUpL;
				private int narrowUpR;
				/// <summary>
				/// Squat-posture numbers. The U and D letters before the side letter mark separate
				/// entries, and each is looked up under its own name. The D wait pair
				/// (squatWaitDL/DR) is declared further down, but the constructor loads it together
				/// with this group.
				/// </summary>
				private int squatTurnL;
				private int squatTurnR;
				private int squatWaitL;
				private int squatWaitR;
				private int squatWaitUL;
				private int squatWaitUR;
				private int squatWalkDL;
				private int squatWalkDR;
				private int squatWalkL;
				private int squatWalkR;
				/// <summary>
				/// Turn, wait and walk numbers for the basic standing movement set. Each is a
				/// single lookup with no variant selection.
				/// </summary>
				private int turnL;
				private int turnR;
				private int waitL;
				private int waitR;
				private int waitUL;
				private int waitUR;
				private int walkL;
				private int walkR;
				/// <summary>
				/// First whip tier. Each side has four fields: the bare name, _f, _w and _wf. The
				/// WhipL/WhipR properties return exactly one of the four, depending on the flags.
				/// Any new weapon variant would need a field, a lookup in the constructor and a
				/// branch in the property.
				/// </summary>
				private int whipL;
				private int whipR;
				private int whipL_f;
				private int whipR_f;
				private int whipL_w;
				private int whipR_w;
				private int whipL_wf;
				private int whipR_wf;
				/// <summary>
				/// Second whip tier, with the same four-variant layout as the first. Its properties
				/// are WhipL2 and WhipR2.
				/// </summary>
				private int whipL2;
				private int whipR2;
				private int whipL2_f;
				private int whipR2_f;
				private int whipL2_w;
				private int whipR2_w;
				private int whipL2_wf;
				private int whipR2_wf;
				/// <summary>
				/// Third whip tier, read through WhipL3 and WhipR3. It selects its variant the same
				/// way as the other whip tiers.
				/// </summary>
				private int whipL3;
				private int whipR3;
				private int whipL3_f;
				private int whipR3_f;
				private int whipL3_w;
				private int whipR3_w;
				private int whipL3_wf;
				private int whipR3_wf;
				/// <summary>
				/// updown is a single unsided entry, while its end phase is split into L and R. A
				/// caller that has a side must still use the one shared updown number.
				/// </summary>
				private int updown;
				private int updownEndL;
				private int updownEndR;
				/// <summary>
				/// Axe attack numbers in the four-variant layout. AxeL and AxeR choose between
				/// them.
				/// </summary>
				private int axeL;
				private int axeR;
				private int axeL_f;
				private int axeR_f;
				private int axeL_w;
				private int axeR_w;
				private int axeL_wf;
				private int axeR_wf;
				/// <summary>
				/// Knife attack numbers in the four-variant layout. KnifeL and KnifeR select among
				/// them.
				/// </summary>
				private int knifeL;
				private int knifeR;
				private int knifeL_f;
				private int knifeR_f;
				private int knifeL_w;
				private int knifeR_w;
				private int knifeL_wf;
				private int knifeR_wf;
				/// <summary>
				/// Rapier attack numbers in the four-variant layout, selected by RapierL and
				/// RapierR.
				/// </summary>
				private int rapierL;
				private int rapierR;
				private int rapierL_f;
				private int rapierR_f;
				private int rapierL_w;
				private int rapierR_w;
				private int rapierL_wf;
				private int rapierR_wf;
				/// <summary>
				/// Extra squat, turn-wait, wait and walk directions. They have plain properties and
				/// no variants.
				/// </summary>
				private int squatEndL;
				private int squatEndR;
				private int squatWalkUL;
				private int squatWalkUR;
				private int turnWaitL;
				private int turnWaitR;
				private int waitDL;
				private int waitDR;
				private int waitUpdownL;
				private int waitUpdownR;
				private int walkDL;
				private int walkDR;
				private int walkUL;
				private int walkUR;
				/// <summary>
				/// Damage numbers keyed by a direction letter (B, D, F, U) and a side. The g and t
				/// suffixed forms further down are separate lookups and are not derived from these.
				/// </summary>
				private int damageBL;
				private int damageBR;
				private int damageDL;
				private int damageDR;
				private int damageFL;
				private int damageFR;
				private int damageUL;
				private int damageUR;
				/// <summary>
				/// Default death pair. The magma and water forms are looked up separately under
				/// their own names.
				/// </summary>
				private int deadL;
				private int deadR;
				/// <summary>
				/// Bomb numbers. The D pair and the plain pair each come from their own names.
				/// </summary>
				private int bombDL;
				private int bombDR;
				private int bombL;
				private int bombR;
				/// <summary>
				/// Push-blocked, chaklam and dash numbers. Each is a fixed lookup.
				/// </summary>
				private int cantPushL;
				private int cantPushR;
				private int chaklamL;
				private int chaklamR;
				private int dashEndL;
				private int dashEndR;
				private int dashL;
				private int dashR;
				/// <summary>
				/// enter and fanfale have no side. One number serves both facings.
				/// </summary>
				private int enter;
				private int fanfale;
				/// <summary>
				/// Item-pickup numbers. Only getItemEndL, getItemStartL and getItemStartJ exist
				/// here, so there is no right-side counterpart for a caller to pick.
				/// </summary>
				private int getItemEndL;
				private int getItemStartL;
				private int getItemStartJ;
				/// <summary>
				/// glap family: end, jump, the plain pair, pre and slide. Each comes from a name
				/// matching the field, and none depends on the weapon flags.
				/// </summary>
				private int glapEndL;
				private int glapEndR;
				private int glapJumpL;
				private int glapJumpR;
				private int glapL;
				private int glapR;
				private int glapPreL;
				private int glapPreR;
				private int glapSlideL;
				private int glapSlideR;
				/// <summary>
				/// Gun numbers, including a Re pair. These are plain lookups.
				/// </summary>
				private int gunL;
				private int gunR;
				private int gunReL;
				private int gunReR;
				/// <summary>
				/// Jump fall-down, roll, roll-down and slip numbers. They have plain getters, apart
				/// from the main jump group.
				/// </summary>
				private int jumpFalldownL;
				private int jumpFalldownR;
				private int jumpRollL;
				private int jumpRollR;
				private int jumpRolldownL;
				private int jumpRolldownR;
				private int jumpSlipL;
				private int jumpSlipR;
				/// <summary>
				/// Base knife-combo numbers in the four-variant layout, selected by KnifeConL and
				/// KnifeConR.
				/// </summary>
				private int knifeConL;
				private int knifeConR;
				private int knifeConL_f;
				private int knifeConR_f;
				private int knifeConL_w;
				private int knifeConR_w;
				private int knifeConL_wf;
				private int knifeConR_wf;
				/// <summary>
				/// Lookup, makibishi, omori and push numbers. These are fixed per side.
				/// </summary>
				private int lookupL;
				private int lookupR;
				private int makibishiL;
				private int makibishiR;
				private int omoriL;
				private int omoriR;
				private int pushL;
				private int pushR;
				/// <summary>
				/// rool start, loop and end numbers. The names in the constructor match these
				/// fields exactly, spelling included.
				/// </summary>
				private int roolEndL;
				private int roolEndR;
				private int roolL;
				private int roolR;
				private int roolStartL;
				private int roolStartR;
				/// <summary>
				/// Shuriken, slide, slip and slip-run numbers. Each side has its own lookup.
				/// </summary>
				private int shurikenL;
				private int shurikenR;
				private int slideL;
				private int slideR;
				private int slipL;
				private int slipR;
				private int slipRunL;
				private int slipRunR;
				private int slipDownL;
				private int slipDownR;
				/// <summary>
				/// D squat-wait pair. Its properties are SquatWaitDL and SquatWaitDR.
				/// </summary>
				private int squatWaitDL;
				private int squatWaitDR;
				/// <summary>
				/// Swim numbers, including two numbered stream forms and a UD stream form. They are
				/// independent of the weapon flags.
				/// </summary>
				private int swimL;
				private int swimR;
				private int swimStream1L;
				private int swimStream1R;
				private int swimStream2L;
				private int swimStream2R;
				private int swimStreamUDL;
				private int swimStreamUDR;
				/// <summary>
				/// Sword attack numbers in the four-variant layout, selected through SwordL and
				/// SwordR.
				/// </summary>
				private int swordL;
				private int swordR;
				private int swordL_f;
				private int swordR_f;
				private int swordL_w;
				private int swordR_w;
				private int swordL_wf;
				private int swordR_wf;
				/// <summary>
				/// Whip-combo numbers for tier one. Within a tier there are three combo names
				/// (Con1, Con2 and the unnumbered Con), and each has the four variants for each
				/// side.
				/// </summary>
				private int whipCon1L;
				private int whipCon1R;
				private int whipCon1L_f;
				private int whipCon1R_f;
				private int whipCon1L_w;
				private int whipCon1R_w;
				private int whipCon1L_wf;
				private int whipCon1R_wf;
				private int whipCon2L;
				private int whipCon2R;
				private int whipCon2L_f;
				private int whipCon2R_f;
				private int whipCon2L_w;
				private int whipCon2R_w;
				private int whipCon2L_wf;
				private int whipCon2R_wf;
				private int whipConL;
				private int whipConR;
				private int whipConL_f;
				private int whipConR_f;
				private int whipConL_w;
				private int whipConR_w;
				private int whipConL_wf;
				private int whipConR_wf;
				/// <summary>
				/// Tier-two whip combos. The tier digit follows the side letter (L2, R2), and the
				/// variant suffix comes after it.
				/// </summary>
				private int whipCon1L2;
				private int whipCon1R2;
				private int whipCon1L2_f;
				private int whipCon1R2_f;
				private int whipCon1L2_w;
				private int whipCon1R2_w;
				private int whipCon1L2_wf;
				private int whipCon1R2_wf;
				private int whipCon2L2;
				private int whipCon2R2;
				private int whipCon2L2_f;
				private int whipCon2R2_f;
				private int whipCon2L2_w;
				private int whipCon2R2_w;
				private int whipCon2L2_wf;
				private int whipCon2R2_wf;
				private int whipConL2;
				private int whipConR2;
				private int whipConL2_f;
				private int whipConR2_f;
				private int whipConL2_w;
				private int whipConR2_w;
				private int whipConL2_wf;
				private int whipConR2_wf;
				/// <summary>
				/// Tier-three whip combos, in the same layout as tier two with a 3 after the side
				/// letter.
				/// </summary>
				private int whipCon1L3;
				private int whipCon1R3;
				private int whipCon1L3_f;
				private int whipCon1R3_f;
				private int whipCon1L3_w;
				private int whipCon1R3_w;
				private int whipCon1L3_wf;
				private int whipCon1R3_wf;
				private int whipCon2L3;
				private int whipCon2R3;
				private int whipCon2L3_f;
				private int whipCon2R3_f;
				private int whipCon2L3_w;
				private int whipCon2R3_w;
				private int whipCon2L3_wf;
				private int whipCon2R3_wf;
				private int whipConL3;
				private int whipConR3;
				private int whipConL3_f;
				private int whipConR3_f;
				private int whipConL3_w;
				private int whipConR3_w;
				private int whipConL3_wf;
				private int whipConR3_wf;
				/// <summary>
				/// Spear numbers. yariNL and yariNR are loaded from the names "yariSL" and
				/// "yariSR", not from names matching the fields. A change to those names in the
				/// animation data has to be mirrored in those constructor strings.
				/// </summary>
				private int yariL;
				private int yariR;
				private int yariNL;
				private int yariNR;
				private int yariUL;
				private int yariUR;
				/// <summary>
				/// Axe end-phase numbers. The suffix sits after "end", and the four variants are
				/// chosen by AxeLend and AxeRend.
				/// </summary>
				private int axeLend;
				private int axeRend;
				private int axeLend_f;
				private int axeRend_f;
				private int axeLend_w;
				private int axeRend_w;
				private int axeLend_wf;
				private int axeRend_wf;
				/// <summary>
				/// Damage numbers with a g or t suffix after the direction and side letters, for
				/// example damageBLg and damageBLt. Each is a separate fixed lookup.
				/// </summary>
				private int damageBLg;
				private int damageBLt;
				private int damageBRg;
				private int damageBRt;
				private int damageDLg;
				private int damageDLt;
				private int damageDRg;
				private int damageDRt;
				private int damageFLg;
				private int damageFLt;
				private int damageFRg;
				private int damageFRt;
				private int damageULg;
				private int damageULt;
				private int damageURg;
				private int damageURt;
				/// <summary>
				/// Death forms for magma and water on each side. Each is looked up by its full
				/// suffixed name.
				/// </summary>
				private int deadL_magma;
				private int deadL_water;
				private int deadR_magma;
				private int deadR_water;
				/// <summary>
				/// hatudan pair. These are plain lookups with no variants.
				/// </summary>
				private int hatudanL;
				private int hatudanR;
				/// <summary>
				/// Knife-combo stages 1 to 3. Each stage carries the four variants per side and is
				/// selected by the KnifeCon1L through KnifeCon3R properties.
				/// </summary>
				private int knifeCon1L;
				private int knifeCon1R;
				private int knifeCon1L_f;
				private int knifeCon1R_f;
				private int knifeCon1L_w;
				private int knifeCon1R_w;
				private int knifeCon1L_wf;
				private int knifeCon1R_wf;
				private int knifeCon2L;
				private int knifeCon2R;
				private int knifeCon2L_f;
				private int knifeCon2R_f;
				private int knifeCon2L_w;
				private int knifeCon2R_w;
				private int knifeCon2L_wf;
				private int knifeCon2R_wf;
				private int knifeCon3L;
				private int knifeCon3R;
				private int knifeCon3L_f;
				private int knifeCon3R_f;
				private int knifeCon3L_w;
				private int knifeCon3R_w;
				private int knifeCon3L_wf;
				private int knifeCon3R_wf;
				/// <summary>
				/// Knife end-phase numbers in the four-variant layout.
				/// </summary>
				private int knifeLend;
				private int knifeRend;
				private int knifeLend_f;
				private int knifeRend_f;
				private int knifeLend_w;
				private int knifeRend_w;
				private int knifeLend_wf;
				private int knifeRend_wf;
				/// <summary>
				/// Unsided menu, pause, pause_loop and useItem numbers. One value each serves both
				/// facings.
				/// </summary>
				private int menu;
				private int pause;
				private int pause_loop;
				private int useItem;
				/// <summary>
				/// Rapier-combo stages (Con1, Con2 and plain Con), each with four variants per
				/// side.
				/// </summary>
				private int rapierCon1L;
				private int rapierCon1R;
				private int rapierCon1L_f;
				private int rapierCon1R_f;
				private int rapierCon1L_w;
				private int rapierCon1R_w;
				private int rapierCon1L_wf;
				private int rapierCon1R_wf;
				private int rapierCon2L;
				private int rapierCon2R;
				private int rapierCon2L_f;
				private int rapierCon2R_f;
				private int rapierCon2L_w;
				private int rapierCon2R_w;
				private int rapierCon2L_wf;
				private int rapierCon2R_wf;
				private int rapierConL;
				private int rapierConR;
				private int rapierConL_f;
				private int rapierConR_f;
				private int rapierConL_w;
				private int rapierConR_w;
				private int rapierConL_wf;
				private int rapierConR_wf;
				/// <summary>
				/// ssout is loaded from the name "out", so the field and lookup string do not match
				/// the way most others do.
				/// </summary>
				private int ssout;
				/// <summary>
				/// Rapier end-phase numbers in the four-variant layout.
				/// </summary>
				private int rapierLend;
				private int rapierRend;
				private int rapierLend_f;
				private int rapierRend_f;
				private int rapierLend_w;
				private int rapierRend_w;
				private int rapierLend_wf;
				private int rapierRend_wf;
				/// <summary>
				/// Shield, shield-break and slip-fall numbers. These are plain lookups.
				/// </summary>
				private int shieldL;
				private int shieldR;
				private int shieldBreakL;
				private int shieldBreakR;
				private int slipFallL;
				private int slipFallR;
				/// <summary>
				/// Sword-combo stage-one fields declare _w before _f, unlike the other groups.
				/// Declaration order has no effect, because every field is assigned by name in the
				/// constructor.
				/// </summary>
				private int swordCon1L;
				private int swordCon1R;
				private int swordCon1L_w;
				private int swordCon1R_w;
				private int swordCon1L_f;
				private int swordCon1R_f;
				private int swordCon1L_wf;
				private int swordCon1R_wf;
				/// <summary>
				/// Sword-combo stage two and the plain sword combo, each with four variants per
				/// side.
				/// </summary>
				private int swordCon2L;
				private int swordCon2R;
				private int swordCon2L_f;
				private int swordCon2R_f;
				private int swordCon2L_w;
				private int swordCon2R_w;
				private int swordCon2L_wf;
				private int swordCon2R_wf;
				private int swordConL;
				private int swordConR;
				private int swordConL_f;
				private int swordConR_f;
				private int swordConL_w;
				private int swordConR_w;
				private int swordConL_wf;
				private int swordConR_wf;
				/// <summary>
				/// Sword end-phase numbers in the four-variant layout.
				/// </summary>
				private int swordLend;
				private int swordRend;
				private int swordLend_f;
				private int swordRend_f;
				private int swordLend_w;
				private int swordRend_w;
				private int swordLend_wf;
				private int swordRend_wf;
				/// <summary>
				/// Whip end-phase numbers for tier one. "end" comes before the variant suffix.
				/// </summary>
				private int whipLend;
				private int whipRend;
				private int whipLend_f;
				private int whipRend_f;
				private int whipLend_w;
				private int whipRend_w;
				private int whipLend_wf;
				private int whipRend_wf;
				/// <summary>
				/// Tier-two whip end phase. The tier digit comes before "end", as in whipL2end.
				/// </summary>
				private int whipL2end;
				private int whipR2end;
				private int whipL2end_f;
				private int whipR2end_f;
				private int whipL2end_w;
				private int whipR2end_w;
				private int whipL2end_wf;
				private int whipR2end_wf;
				/// <summary>
				/// Tier-three whip end phase, with the same placement of the digit and suffix as
				/// tier two.
				/// </summary>
				private int whipL3end;
				private int whipR3end;
				private int whipL3end_f;
				private int whipR3end_f;
				private int whipL3end_w;
				private int whipR3end_w;
				private int whipL3end_wf;
				private int whipR3end_wf;
				/// <summary>
				/// Twenty numbered entries, anime0 through anime19. Each is looked up under the
				/// identical string, and each has a matching AnimeN property.
				/// </summary>
				private int anime0;
				private int anime1;
				private int anime2;
				private int anime3;
				private int anime4;
				private int anime5;
				private int anime6;
				private int anime7;
				private int anime8;
				private int anime9;
				private int anime10;
				private int anime11;
				private int anime12;
				private int anime13;
				private int anime14;
				private int anime15;
				private int anime16;
				private int anime17;
				private int anime18;
				private int anime19;
				/// <summary>
				/// Selects the _f or _wf variants in the weapon properties. It is false after
				/// construction until setWeaponModeFlag passes true.
				/// </summary>
				private bool fireOn;
				/// <summary>
				/// Selects the _w or _wf variants. It combines with fireOn as described at
				/// WhipCon1L.
				/// </summary>
				private bool spOn;

				/// <summary>
				/// Fills every cached number from ssp in one pass. The flags are set first, but no
				/// lookup reads them. The assignments do not read one another, so an added lookup
				/// can go anywhere in this body.
				/// </summary>
				public PlayerAnimeIndex(L2MobTask.SpriteStudioContainer ssp)
				{
						// Starts with both flags off, so every variant property returns its
						// bare-name field until setWeaponModeFlag is called.
						fireOn = false;
						spOn = false;

						// Whip-combo lookups for tier one. The string passed for each field is
						// identical to the field name, which makes a mistyped name easy to spot
						// against the declaration.
						whipCon1L = ssp.getAnimeIndexNo ("whipCon1L");
						whipCon1R = ssp.getAnimeIndexNo ("whipCon1R");
						whipCon1L_f = ssp.getAnimeIndexNo ("whipCon1L_f");
						whipCon1R_f = ssp.getAnimeIndexNo ("whipCon1R_f");
						whipCon1L_w = ssp.getAnimeIndexNo ("whipCon1L_w");
						whipCon1R_w = ssp.getAnimeIndexNo ("whipCon1R_w");
						whipCon1L_wf = ssp.getAnimeIndexNo ("whipCon1L_wf");
						whipCon1R_wf = ssp.getAnimeIndexNo ("whipCon1R_wf");

						whipCon2L = ssp.getAnimeIndexNo ("whipCon2L");
						whipCon2R = ssp.getAnimeIndexNo ("whipCon2R");
						whipCon2L_f = ssp.getAnimeIndexNo ("whipCon2L_f");
						whipCon2R_f = ssp.getAnimeIndexNo ("whipCon2R_f");
						whipCon2L_w = ssp.getAnimeIndexNo ("whipCon2L_w");
						whipCon2R_w = ssp.getAnimeIndexNo ("whipCon2R_w");
						whipCon2L_wf = ssp.getAnimeIndexNo ("whipCon2L_wf");
						whipCon2R_wf = ssp.getAnimeIndexNo ("whipCon2R_wf");

						whipConL = ssp.getAnimeIndexNo ("whipConL");
						whipConR = ssp.getAnimeIndexNo ("whipConR");
						whipConL_f = ssp.getAnimeIndexNo ("whipConL_f");
						whipConR_f = ssp.getAnimeIndexNo ("whipConR_f");
						whipConL_w = ssp.getAnimeIndexNo ("whipConL_w");
						whipConR_w = ssp.getAnimeIndexNo ("whipConR_w");
						whipConL_wf = ssp.getAnimeIndexNo ("whipConL_wf");
						whipConR_wf = ssp.getAnimeIndexNo ("whipConR_wf");

						// Tier three is loaded before tier two here. This ordering does not
						// matter, since each field gets its own independent lookup.
						whipCon1L3 = ssp.getAnimeIndexNo ("whipCon1L3");
						whipCon1R3 = ssp.getAnimeIndexNo ("whipCon1R3");
						whipCon1L3_f = ssp.getAnimeIndexNo ("whipCon1L3_f");
						whipCon1R3_f = ssp.getAnimeIndexNo ("whipCon1R3_f");
						whipCon1L3_w = ssp.getAnimeIndexNo ("whipCon1L3_w");
						whipCon1R3_w = ssp.getAnimeIndexNo ("whipCon1R3_w");
						whipCon1L3_wf = ssp.getAnimeIndexNo ("whipCon1L3_wf");
						whipCon1R3_wf = ssp.getAnimeIndexNo ("whipCon1R3_wf");

						whipCon2L3 = ssp.getAnimeIndexNo ("whipCon2L3");
						whipCon2R3 = ssp.getAnimeIndexNo ("whipCon2R3");
						whipCon2L3_f = ssp.getAnimeIndexNo ("whipCon2L3_f");
						whipCon2R3_f = ssp.getAnimeIndexNo ("whipCon2R3_f");
						whipCon2L3_w = ssp.getAnimeIndexNo ("whipCon2L3_w");
						whipCon2R3_w = ssp.getAnimeIndexNo ("whipCon2R3_w");
						whipCon2L3_wf = ssp.getAnimeIndexNo ("whipCon2L3_wf");
						whipCon2R3_wf = ssp.getAnimeIndexNo ("whipCon2R3_wf");

						whipConL3 = ssp.getAnimeIndexNo ("whipConL3");
						whipConR3 = ssp.getAnimeIndexNo ("whipConR3");
						whipConL3_f = ssp.getAnimeIndexNo ("whipConL3_f");
						whipConR3_f = ssp.getAnimeIndexNo ("whipConR3_f");
						whipConL3_w = ssp.getAnimeIndexNo ("whipConL3_w");
						whipConR3_w = ssp.getAnimeIndexNo ("whipConR3_w");
						whipConL3_wf = ssp.getAnimeIndexNo ("whipConL3_wf");
						whipConR3_wf = ssp.getAnimeIndexNo ("whipConR3_wf");

						whipCon1L2 = ssp.getAnimeIndexNo ("whipCon1L2");
						whipCon1R2 = ssp.getAnimeIndexNo ("whipCon1R2");
						whipCon1L2_f = ssp.getAnimeIndexNo ("whipCon1L2_f");
						whipCon1R2_f = ssp.getAnimeIndexNo ("whipCon1R2_f");
						whipCon1L2_w = ssp.getAnimeIndexNo ("whipCon1L2_w");
						whipCon1R2_w = ssp.getAnimeIndexNo ("whipCon1R2_w");
						whipCon1L2_wf = ssp.getAnimeIndexNo ("whipCon1L2_wf");
						whipCon1R2_wf = ssp.getAnimeIndexNo ("whipCon1R2_wf");

						whipCon2L2 = ssp.getAnimeIndexNo ("whipCon2L2");
						whipCon2R2 = ssp.getAnimeIndexNo ("whipCon2R2");
						whipCon2L2_f = ssp.getAnimeIndexNo ("whipCon2L2_f");
						whipCon2R2_f = ssp.getAnimeIndexNo ("whipCon2R2_f");
						whipCon2L2_w = ssp.getAnimeIndexNo ("whipCon2L2_w");
						whipCon2R2_w = ssp.getAnimeIndexNo ("whipCon2R2_w");
						whipCon2L2_wf = ssp.getAnimeIndexNo ("whipCon2L2_wf");
						whipCon2R2_wf = ssp.getAnimeIndexNo ("whipCon2R2_wf");

						whipConL2 = ssp.getAnimeIndexNo ("whipConL2");
						whipConR2 = ssp.getAnimeIndexNo ("whipConR2");
						whipConL2_f = ssp.getAnimeIndexNo ("whipConL2_f");
						whipConR2_f = ssp.getAnimeIndexNo ("whipConR2_f");
						whipConL2_w = ssp.getAnimeIndexNo ("whipConL2_w");
						whipConR2_w = ssp.getAnimeIndexNo ("whipConR2_w");
						whipConL2_wf = ssp.getAnimeIndexNo ("whipConL2_wf");
						whipConR2_wf = ssp.getAnimeIndexNo ("whipConR2_wf");

						// The N spear fields take the "yariSL"/"yariSR" names, the one place in
						// this block where a field's letter differs from its lookup string.
						yariL = ssp.getAnimeIndexNo ("yariL");
						yariR = ssp.getAnimeIndexNo ("yariR");
						yariNL = ssp.getAnimeIndexNo ("yariSL");
						yariNR = ssp.getAnimeIndexNo ("yariSR");
						yariUL = ssp.getAnimeIndexNo ("yariUL");
						yariUR = ssp.getAnimeIndexNo ("yariUR");

						// Swim lookups. Each is stored once and never revisited.
						swimL = ssp.getAnimeIndexNo ("swimL");
						swimR = ssp.getAnimeIndexNo ("swimR");
						swimStream1L = ssp.getAnimeIndexNo ("swimStream1L");
						swimStream1R = ssp.getAnimeIndexNo ("swimStream1R");
						swimStream2L = ssp.getAnimeIndexNo ("swimStream2L");
						swimStream2R = ssp.getAnimeIndexNo ("swimStream2R");
						swimStreamUDL = ssp.getAnimeIndexNo ("swimStreamUDL");
						swimStreamUDR = ssp.getAnimeIndexNo ("swimStreamUDR");

						swordL = ssp.getAnimeIndexNo ("swordL");
						swordR = ssp.getAnimeIndexNo ("swordR");
						swordL_f = ssp.getAnimeIndexNo ("swordL_f");
						swordR_f = ssp.getAnimeIndexNo ("swordR_f");
						swordL_w = ssp.getAnimeIndexNo ("swordL_w");
						swordR_w = ssp.getAnimeIndexNo ("swordR_w");
						swordL_wf = ssp.getAnimeIndexNo ("swordL_wf");
						swordR_wf = ssp.getAnimeIndexNo ("swordR_wf");

						// Slip, slip-run and slip-down lookups. The slip-fall pair is loaded
						// further down, next to the shield lookups.
						slipL = ssp.getAnimeIndexNo ("slipL");
						slipR = ssp.getAnimeIndexNo ("slipR");
						slipRunL = ssp.getAnimeIndexNo ("slipRunL");
						slipRunR = ssp.getAnimeIndexNo ("slipRunR");
						slipDownL = ssp.getAnimeIndexNo ("slipDownL");
						slipDownR = ssp.getAnimeIndexNo ("slipDownR");

						shurikenL = ssp.getAnimeIndexNo ("shurikenL");
						shurikenR = ssp.getAnimeIndexNo ("shurikenR");

						slideL = ssp.getAnimeIndexNo ("slideL");
						slideR = ssp.getAnimeIndexNo ("slideR");

						omoriL = ssp.getAnimeIndexNo ("omoriL");
						omoriR = ssp.getAnimeIndexNo ("omoriR");

						pushL = ssp.getAnimeIndexNo ("pushL");
						pushR = ssp.getAnimeIndexNo ("pushR");

						roolEndL = ssp.getAnimeIndexNo ("roolEndL");
						roolEndR = ssp.getAnimeIndexNo ("roolEndR");
						roolL = ssp.getAnimeIndexNo ("roolL");
						roolR = ssp.getAnimeIndexNo ("roolR");
						roolStartL = ssp.getAnimeIndexNo ("roolStartL");
						roolStartR = ssp.getAnimeIndexNo ("roolStartR");

						lookupL = ssp.getAnimeIndexNo ("lookupL");
						lookupR = ssp.getAnimeIndexNo ("lookupR");

						makibishiL = ssp.getAnimeIndexNo ("makibishiL");
						makibishiR = ssp.getAnimeIndexNo ("makibishiR");

						// Base knife-combo lookups. The numbered knife-combo stages are loaded
						// later, after the hatudan pair.
						knifeConL = ssp.getAnimeIndexNo ("knifeConL");
						knifeConR = ssp.getAnimeIndexNo ("knifeConR");
						knifeConL_f = ssp.getAnimeIndexNo ("knifeConL_f");
						knifeConR_f = ssp.getAnimeIndexNo ("knifeConR_f");
						knifeConL_w = ssp.getAnimeIndexNo ("knifeConL_w");
						knifeConR_w = ssp.getAnimeIndexNo ("knifeConR_w");
						knifeConL_wf = ssp.getAnimeIndexNo ("knifeConL_wf");
						knifeConR_wf = ssp.getAnimeIndexNo ("knifeConR_wf");

						jumpFalldownL = ssp.getAnimeIndexNo ("jumpFalldownL");
						jumpFalldownR = ssp.getAnimeIndexNo ("jumpFalldownR");
						jumpRollL = ssp.getAnimeIndexNo ("jumpRollL");
						jumpRollR = ssp.getAnimeIndexNo ("jumpRollR");
						jumpRolldownL = ssp.getAnimeIndexNo ("jumpRolldownL");
						jumpRolldownR = ssp.getAnimeIndexNo ("jumpRolldownR");
						jumpSlipL = ssp.getAnimeIndexNo ("jumpSlipL");
						jumpSlipR = ssp.getAnimeIndexNo ("jumpSlipR");

						glapL = ssp.getAnimeIndexNo ("glapL");
						glapR = ssp.getAnimeIndexNo ("glapR");
						glapPreL = ssp.getAnimeIndexNo ("glapPreL");
						glapPreR = ssp.getAnimeIndexNo ("glapPreR");
						glapSlideL = ssp.getAnimeIndexNo ("glapSlideL");
						glapSlideR = ssp.getAnimeIndexNo ("glapSlideR");

						gunL = ssp.getAnimeIndexNo ("gunL");
						gunR = ssp.getAnimeIndexNo ("gunR");
						gunReL = ssp.getAnimeIndexNo ("gunReL");
						gunReR = ssp.getAnimeIndexNo ("gunReR");

						// Unsided enter and fanfale lookups, followed by the three item-pickup
						// names. None of them has an R form.
						enter = ssp.getAnimeIndexNo ("enter");
						fanfale = ssp.getAnimeIndexNo ("fanfale");
						getItemEndL = ssp.getAnimeIndexNo ("getItemEndL");
						getItemStartL = ssp.getAnimeIndexNo ("getItemStartL");
						getItemStartJ = ssp.getAnimeIndexNo ("getItemStartJ");

						glapEndL = ssp.getAnimeIndexNo ("glapEndL");
						glapEndR = ssp.getAnimeIndexNo ("glapEndR");
						glapJumpL = ssp.getAnimeIndexNo ("glapJumpL");
						glapJumpR = ssp.getAnimeIndexNo ("glapJumpR");

						dashEndL = ssp.getAnimeIndexNo ("dashEndL");
						dashEndR = ssp.getAnimeIndexNo ("dashEndR");
						dashL = ssp.getAnimeIndexNo ("dashL");
						dashR = ssp.getAnimeIndexNo ("dashR");

						chaklamL = ssp.getAnimeIndexNo ("chaklamL");
						chaklamR = ssp.getAnimeIndexNo ("chaklamR");

						cantPushL = ssp.getAnimeIndexNo ("cantPushL");
						cantPushR = ssp.getAnimeIndexNo ("cantPushR");

						bombDL = ssp.getAnimeIndexNo ("bombDL");
						bombDR = ssp.getAnimeIndexNo ("bombDR");
						bombL = ssp.getAnimeIndexNo ("bombL");
						bombR = ssp.getAnimeIndexNo ("bombR");

						// Core jump lookups. Their properties ignore the flags, so these values
						// are returned as stored.
						jumpDownL = ssp.getAnimeIndexNo ("jumpDownL");
						jumpDownR = ssp.getAnimeIndexNo ("jumpDownR");
						jumpEndL = ssp.getAnimeIndexNo ("jumpEndL");
						jumpEndR = ssp.getAnimeIndexNo ("jumpEndR");
						jumpFallL = ssp.getAnimeIndexNo ("jumpFallL");
						jumpFallR = ssp.getAnimeIndexNo ("jumpFallR");
						jumpStartL = ssp.getAnimeIndexNo ("jumpStartL");
						jumpStartR = ssp.getAnimeIndexNo ("jumpStartR");
						jumpTopL = ssp.getAnimeIndexNo ("jumpTopL");
						jumpTopR = ssp.getAnimeIndexNo ("jumpTopR");
						jumpUp1L = ssp.getAnimeIndexNo ("jumpUp1L");
						jumpUp1R = ssp.getAnimeIndexNo ("jumpUp1R");
						jumpUp2L = ssp.getAnimeIndexNo ("jumpUp2L");
						jumpUp2R = ssp.getAnimeIndexNo ("jumpUp2R");

						narrowDownL = ssp.getAnimeIndexNo ("narrowDownL");
						narrowDownR = ssp.getAnimeIndexNo ("narrowDownR");
						narrowL = ssp.getAnimeIndexNo ("narrowL");
						narrowR = ssp.getAnimeIndexNo ("narrowR");
						narrowTurnL = ssp.getAnimeIndexNo ("narrowTurnL");
						narrowTurnR = ssp.getAnimeIndexNo ("narrowTurnR");
						narrowUpL = ssp.getAnimeIndexNo ("narrowUpL");
						narrowUpR = ssp.getAnimeIndexNo ("narrowUpR");

						squatTurnL = ssp.getAnimeIndexNo ("squatTurnL");
						squatTurnR = ssp.getAnimeIndexNo ("squatTurnR");
						squatWaitL = ssp.getAnimeIndexNo ("squatWaitL");
						squatWaitR = ssp.getAnimeIndexNo ("squatWaitR");
						squatWaitUL = ssp.getAnimeIndexNo ("squatWaitUL");
						squatWaitUR = ssp.getAnimeIndexNo ("squatWaitUR");
						squatWaitDL = ssp.getAnimeIndexNo ("squatWaitDL");
						squatWaitDR = ssp.getAnimeIndexNo ("squatWaitDR");
						squatWalkDL = ssp.getAnimeIndexNo ("squatWalkDL");
						squatWalkDR = ssp.getAnimeIndexNo ("squatWalkDR");
						squatWalkL = ssp.getAnimeIndexNo ("squatWalkL");
						squatWalkR = ssp.getAnimeIndexNo ("squatWalkR");

						// Basic standing-movement lookups.
						turnL = ssp.getAnimeIndexNo ("turnL");
						turnR = ssp.getAnimeIndexNo ("turnR");
						waitL = ssp.getAnimeIndexNo ("waitL");
						waitR = ssp.getAnimeIndexNo ("waitR");
						waitUL = ssp.getAnimeIndexNo ("waitUL");
						waitUR = ssp.getAnimeIndexNo ("waitUR");
						walkL = ssp.getAnimeIndexNo ("walkL");
						walkR = ssp.getAnimeIndexNo ("walkR");

						// Whip attack tiers one to three, each loaded with all four variants so
						// that a later flag change never needs another lookup.
						whipL = ssp.getAnimeIndexNo ("whipL");
						whipR = ssp.getAnimeIndexNo ("whipR");
						whipL_f = ssp.getAnimeIndexNo ("whipL_f");
						whipR_f = ssp.getAnimeIndexNo ("whipR_f");
						whipL_w = ssp.getAnimeIndexNo ("whipL_w");
						whipR_w = ssp.getAnimeIndexNo ("whipR_w");
						whipL_wf = ssp.getAnimeIndexNo ("whipL_wf");
						whipR_wf = ssp.getAnimeIndexNo ("whipR_wf");

						whipL2 = ssp.getAnimeIndexNo ("whipL2");
						whipR2 = ssp.getAnimeIndexNo ("whipR2");
						whipL2_f = ssp.getAnimeIndexNo ("whipL2_f");
						whipR2_f = ssp.getAnimeIndexNo ("whipR2_f");
						whipL2_w = ssp.getAnimeIndexNo ("whipL2_w");
						whipR2_w = ssp.getAnimeIndexNo ("whipR2_w");
						whipL2_wf = ssp.getAnimeIndexNo ("whipL2_wf");
						whipR2_wf = ssp.getAnimeIndexNo ("whipR2_wf");

						whipL3 = ssp.getAnimeIndexNo ("whipL3");
						whipR3 = ssp.getAnimeIndexNo ("whipR3");
						whipL3_f = ssp.getAnimeIndexNo ("whipL3_f");
						whipR3_f = ssp.getAnimeIndexNo ("whipR3_f");
						whipL3_w = ssp.getAnimeIndexNo ("whipL3_w");
						whipR3_w = ssp.getAnimeIndexNo ("whipR3_w");
						whipL3_wf = ssp.getAnimeIndexNo ("whipL3_wf");
						whipR3_wf = ssp.getAnimeIndexNo ("whipR3_wf");

						// One unsided updown lookup followed by its sided end phases.
						updown = ssp.getAnimeIndexNo ("updown");
						updownEndL = ssp.getAnimeIndexNo ("updownEndL");
						updownEndR = ssp.getAnimeIndexNo ("updownEndR");

						axeL = ssp.getAnimeIndexNo ("axeL");
						axeR = ssp.getAnimeIndexNo ("axeR");
						axeL_f = ssp.getAnimeIndexNo ("axeL_f");
						axeR_f = ssp.getAnimeIndexNo ("axeR_f");
						axeL_w = ssp.getAnimeIndexNo ("axeL_w");
						axeR_w = ssp.getAnimeIndexNo ("axeR_w");
						axeL_wf = ssp.getAnimeIndexNo ("axeL_wf");
						axeR_wf = ssp.getAnimeIndexNo ("axeR_wf");

						knifeL = ssp.getAnimeIndexNo ("knifeL");
						knifeR = ssp.getAnimeIndexNo ("knifeR");
						knifeL_f = ssp.getAnimeIndexNo ("knifeL_f");
						knifeR_f = ssp.getAnimeIndexNo ("knifeR_f");
						knifeL_w = ssp.getAnimeIndexNo ("knifeL_w");
						knifeR_w = ssp.getAnimeIndexNo ("knifeR_w");
						knifeL_wf = ssp.getAnimeIndexNo ("knifeL_wf");
						knifeR_wf = ssp.getAnimeIndexNo ("knifeR_wf");

						rapierL = ssp.getAnimeIndexNo ("rapierL");
						rapierR = ssp.getAnimeIndexNo ("rapierR");
						rapierL_f = ssp.getAnimeIndexNo ("rapierL_f");
						rapierR_f = ssp.getAnimeIndexNo ("rapierR_f");
						rapierL_w = ssp.getAnimeIndexNo ("rapierL_w");
						rapierR_w = ssp.getAnimeIndexNo ("rapierR_w");
						rapierL_wf = ssp.getAnimeIndexNo ("rapierL_wf");
						rapierR_wf = ssp.getAnimeIndexNo ("rapierR_wf");

						squatEndL = ssp.getAnimeIndexNo ("squatEndL");
						squatEndR = ssp.getAnimeIndexNo ("squatEndR");
						squatWalkUL = ssp.getAnimeIndexNo ("squatWalkUL");
						squatWalkUR = ssp.getAnimeIndexNo ("squatWalkUR");

						turnWaitL = ssp.getAnimeIndexNo ("turnWaitL");
						turnWaitR = ssp.getAnimeIndexNo ("turnWaitR");

						waitDL = ssp.getAnimeIndexNo ("waitDL");
						waitDR = ssp.getAnimeIndexNo ("waitDR");
						waitUpdownL = ssp.getAnimeIndexNo ("waitUpdownL");
						waitUpdownR = ssp.getAnimeIndexNo ("waitUpdownR");
						walkDL = ssp.getAnimeIndexNo ("walkDL");
						walkDR = ssp.getAnimeIndexNo ("walkDR");
						walkUL = ssp.getAnimeIndexNo ("walkUL");
						walkUR = ssp.getAnimeIndexNo ("walkUR");

						// Directional damage lookups. The g and t forms follow after the axe
						// end-phase block.
						damageBL = ssp.getAnimeIndexNo ("damageBL");
						damageBR = ssp.getAnimeIndexNo ("damageBR");
						damageDL = ssp.getAnimeIndexNo ("damageDL");
						damageDR = ssp.getAnimeIndexNo ("damageDR");
						damageFL = ssp.getAnimeIndexNo ("damageFL");
						damageFR = ssp.getAnimeIndexNo ("damageFR");
						damageUL = ssp.getAnimeIndexNo ("damageUL");
						damageUR = ssp.getAnimeIndexNo ("damageUR");

						deadL = ssp.getAnimeIndexNo ("deadL");
						deadR = ssp.getAnimeIndexNo ("deadR");

						axeLend = ssp.getAnimeIndexNo ("axeLend");
						axeRend = ssp.getAnimeIndexNo ("axeRend");
						axeLend_f = ssp.getAnimeIndexNo ("axeLend_f");
						axeRend_f = ssp.getAnimeIndexNo ("axeRend_f");
						axeLend_w = ssp.getAnimeIndexNo ("axeLend_w");
						axeRend_w = ssp.getAnimeIndexNo ("axeRend_w");
						axeLend_wf = ssp.getAnimeIndexNo ("axeLend_wf");
						axeRend_wf = ssp.getAnimeIndexNo ("axeRend_wf");

						damageBLg = ssp.getAnimeIndexNo ("damageBLg");
						damageBLt = ssp.getAnimeIndexNo ("damageBLt");
						damageBRg = ssp.getAnimeIndexNo ("damageBRg");
						damageBRt = ssp.getAnimeIndexNo ("damageBRt");
						damageDLg = ssp.getAnimeIndexNo ("damageDLg");
						damageDLt = ssp.getAnimeIndexNo ("damageDLt");
						damageDRg = ssp.getAnimeIndexNo ("damageDRg");
						damageDRt = ssp.getAnimeIndexNo ("damageDRt");
						damageFLg = ssp.getAnimeIndexNo ("damageFLg");
						damageFLt = ssp.getAnimeIndexNo ("damageFLt");
						damageFRg = ssp.getAnimeIndexNo ("damageFRg");
						damageFRt = ssp.getAnimeIndexNo ("damageFRt");
						damageULg = ssp.getAnimeIndexNo ("damageULg");
						damageULt = ssp.getAnimeIndexNo ("damageULt");
						damageURg = ssp.getAnimeIndexNo ("damageURg");
						damageURt = ssp.getAnimeIndexNo ("damageURt");

						deadL_magma = ssp.getAnimeIndexNo ("deadL_magma");
						deadL_water = ssp.getAnimeIndexNo ("deadL_water");
						deadR_magma = ssp.getAnimeIndexNo ("deadR_magma");
						deadR_water = ssp.getAnimeIndexNo ("deadR_water");

						hatudanL = ssp.getAnimeIndexNo ("hatudanL");
						hatudanR = ssp.getAnimeIndexNo ("hatudanR");

						knifeCon1L = ssp.getAnimeIndexNo ("knifeCon1L");
						knifeCon1R = ssp.getAnimeIndexNo ("knifeCon1R");
						knifeCon1L_f = ssp.getAnimeIndexNo ("knifeCon1L_f");
						knifeCon1R_f = ssp.getAnimeIndexNo ("knifeCon1R_f");
						knifeCon1L_w = ssp.getAnimeIndexNo ("knifeCon1L_w");
						knifeCon1R_w = ssp.getAnimeIndexNo ("knifeCon1R_w");
						knifeCon1L_wf = ssp.getAnimeIndexNo ("knifeCon1L_wf");
						knifeCon1R_wf = ssp.getAnimeIndexNo ("knifeCon1R_wf");

						knifeCon2L = ssp.getAnimeIndexNo ("knifeCon2L");
						knifeCon2R = ssp.getAnimeIndexNo ("knifeCon2R");
						knifeCon2L_f = ssp.getAnimeIndexNo ("knifeCon2L_f");
						knifeCon2R_f = ssp.getAnimeIndexNo ("knifeCon2R_f");
						knifeCon2L_w = ssp.getAnimeIndexNo ("knifeCon2L_w");
						knifeCon2R_w = ssp.getAnimeIndexNo ("knifeCon2R_w");
						knifeCon2L_wf = ssp.getAnimeIndexNo ("knifeCon2L_wf");
						knifeCon2R_wf = ssp.getAnimeIndexNo ("knifeCon2R_wf");

						knifeCon3L = ssp.getAnimeIndexNo ("knifeCon3L");
						knifeCon3R = ssp.getAnimeIndexNo ("knifeCon3R");
						knifeCon3L_f = ssp.getAnimeIndexNo ("knifeCon3L_f");
						knifeCon3R_f = ssp.getAnimeIndexNo ("knifeCon3R_f");
						knifeCon3L_w = ssp.getAnimeIndexNo ("knifeCon3L_w");
						knifeCon3R_w = ssp.getAnimeIndexNo ("knifeCon3R_w");
						knifeCon3L_wf = ssp.getAnimeIndexNo ("knifeCon3L_wf");
						knifeCon3R_wf = ssp.getAnimeIndexNo ("knifeCon3R_wf");

						knifeLend = ssp.getAnimeIndexNo ("knifeLend");
						knifeRend = ssp.getAnimeIndexNo ("knifeRend");
						knifeLend_f = ssp.getAnimeIndexNo ("knifeLend_f");
						knifeRend_f = ssp.getAnimeIndexNo ("knifeRend_f");
						knifeLend_w = ssp.getAnimeIndexNo ("knifeLend_w");
						knifeRend_w = ssp.getAnimeIndexNo ("knifeRend_w");
						knifeLend_wf = ssp.getAnimeIndexNo ("knifeLend_wf");
						knifeRend_wf = ssp.getAnimeIndexNo ("knifeRend_wf");

						// Menu and pause lookups. pause and pause_loop are stored separately and
						// returned by separate properties.
						menu = ssp.getAnimeIndexNo ("menu");
						pause = ssp.getAnimeIndexNo ("pause");
						pause_loop = ssp.getAnimeIndexNo ("pause_loop");
						useItem = ssp.getAnimeIndexNo ("useItem");

						rapierCon1L = ssp.getAnimeIndexNo ("rapierCon1L");
						rapierCon1R = ssp.getAnimeIndexNo ("rapierCon1R");
						rapierCon1L_f = ssp.getAnimeIndexNo ("rapierCon1L_f");
						rapierCon1R_f = ssp.getAnimeIndexNo ("rapierCon1R_f");
						rapierCon1L_w = ssp.getAnimeIndexNo ("rapierCon1L_w");
						rapierCon1R_w = ssp.getAnimeIndexNo ("rapierCon1R_w");
						rapierCon1L_wf = ssp.getAnimeIndexNo ("rapierCon1L_wf");
						rapierCon1R_wf = ssp.getAnimeIndexNo ("rapierCon1R_wf");

						rapierCon2L = ssp.getAnimeIndexNo ("rapierCon2L");
						rapierCon2R = ssp.getAnimeIndexNo ("rapierCon2R");
						rapierCon2L_f = ssp.getAnimeIndexNo ("rapierCon2L_f");
						rapierCon2R_f = ssp.getAnimeIndexNo ("rapierCon2R_f");
						rapierCon2L_w = ssp.getAnimeIndexNo ("rapierCon2L_w");
						rapierCon2R_w = ssp.getAnimeIndexNo ("rapierCon2R_w");
						rapierCon2L_wf = ssp.getAnimeIndexNo ("rapierCon2L_wf");
						rapierCon2R_wf = ssp.getAnimeIndexNo ("rapierCon2R_wf");

						rapierConL = ssp.getAnimeIndexNo ("rapierConL");
						rapierConR = ssp.getAnimeIndexNo ("rapierConR");
						rapierConL_f = ssp.getAnimeIndexNo ("rapierConL_f");
						rapierConR_f = ssp.getAnimeIndexNo ("rapierConR_f");
						rapierConL_w = ssp.getAnimeIndexNo ("rapierConL_w");
						rapierConR_w = ssp.getAnimeIndexNo ("rapierConR_w");
						rapierConL_wf = ssp.getAnimeIndexNo ("rapierConL_wf");
						rapierConR_wf = ssp.getAnimeIndexNo ("rapierConR_wf");

						// The field called ssout receives the entry named "out".
						ssout = ssp.getAnimeIndexNo ("out");

						rapierLend = ssp.getAnimeIndexNo ("rapierLend");
						rapierRend = ssp.getAnimeIndexNo ("rapierRend");
						rapierLend_f = ssp.getAnimeIndexNo ("rapierLend_f");
						rapierRend_f = ssp.getAnimeIndexNo ("rapierRend_f");
						rapierLend_w = ssp.getAnimeIndexNo ("rapierLend_w");
						rapierRend_w = ssp.getAnimeIndexNo ("rapierRend_w");
						rapierLend_wf = ssp.getAnimeIndexNo ("rapierLend_wf");
						rapierRend_wf = ssp.getAnimeIndexNo ("rapierRend_wf");

						shieldL = ssp.getAnimeIndexNo ("shieldL");
						shieldR = ssp.getAnimeIndexNo ("shieldR");
						shieldBreakL = ssp.getAnimeIndexNo ("shieldBreakL");
						shieldBreakR = ssp.getAnimeIndexNo ("shieldBreakR");

						slipFallL = ssp.getAnimeIndexNo ("slipFallL");
						slipFallR = ssp.getAnimeIndexNo ("slipFallR");

						swordCon1L = ssp.getAnimeIndexNo ("swordCon1L");
						swordCon1R = ssp.getAnimeIndexNo ("swordCon1R");
						swordCon1L_f = ssp.getAnimeIndexNo ("swordCon1L_f");
						swordCon1R_f = ssp.getAnimeIndexNo ("swordCon1R_f");
						swordCon1L_w = ssp.getAnimeIndexNo ("swordCon1L_w");
						swordCon1R_w = ssp.getAnimeIndexNo ("swordCon1R_w");
						swordCon1L_wf = ssp.getAnimeIndexNo ("swordCon1L_wf");
						swordCon1R_wf = ssp.getAnimeIndexNo ("swordCon1R_wf");

						swordCon2L = ssp.getAnimeIndexNo ("swordCon2L");
						swordCon2R = ssp.getAnimeIndexNo ("swordCon2R");
						swordCon2L_f = ssp.getAnimeIndexNo ("swordCon2L_f");
						swordCon2R_f = ssp.getAnimeIndexNo ("swordCon2R_f");
						swordCon2L_w = ssp.getAnimeIndexNo ("swordCon2L_w");
						swordCon2R_w = ssp.getAnimeIndexNo ("swordCon2R_w");
						swordCon2L_wf = ssp.getAnimeIndexNo ("swordCon2L_wf");
						swordCon2R_wf = ssp.getAnimeIndexNo ("swordCon2R_wf");

						swordConL = ssp.getAnimeIndexNo ("swordConL");
						swordConR = ssp.getAnimeIndexNo ("swordConR");
						swordConL_f = ssp.getAnimeIndexNo ("swordConL_f");
						swordConR_f = ssp.getAnimeIndexNo ("swordConR_f");
						swordConL_w = ssp.getAnimeIndexNo ("swordConL_w");
						swordConR_w = ssp.getAnimeIndexNo ("swordConR_w");
						swordConL_wf = ssp.getAnimeIndexNo ("swordConL_wf");
						swordConR_wf = ssp.getAnimeIndexNo ("swordConR_wf");

						swordLend = ssp.getAnimeIndexNo ("swordLend");
						swordRend = ssp.getAnimeIndexNo ("swordRend");
						swordLend_f = ssp.getAnimeIndexNo ("swordLend_f");
						swordRend_f = ssp.getAnimeIndexNo ("swordRend_f");
						swordLend_w = ssp.getAnimeIndexNo ("swordLend_w");
						swordRend_w = ssp.getAnimeIndexNo ("swordRend_w");
						swordLend_wf = ssp.getAnimeIndexNo ("swordLend_wf");
						swordRend_wf = ssp.getAnimeIndexNo ("swordRend_wf");

						whipLend = ssp.getAnimeIndexNo ("whipLend");
						whipRend = ssp.getAnimeIndexNo ("whipRend");
						whipLend_f = ssp.getAnimeIndexNo ("whipLend_f");
						whipRend_f = ssp.getAnimeIndexNo ("whipRend_f");
						whipLend_w = ssp.getAnimeIndexNo ("whipLend_w");
						whipRend_w = ssp.getAnimeIndexNo ("whipRend_w");
						whipLend_wf = ssp.getAnimeIndexNo ("whipLend_wf");
						whipRend_wf = ssp.getAnimeIndexNo ("whipRend_wf");

						whipL2end = ssp.getAnimeIndexNo ("whipL2end");
						whipR2end = ssp.getAnimeIndexNo ("whipR2end");
						whipL2end_f = ssp.getAnimeIndexNo ("whipL2end_f");
						whipR2end_f = ssp.getAnimeIndexNo ("whipR2end_f");
						whipL2end_w = ssp.getAnimeIndexNo ("whipL2end_w");
						whipR2end_w = ssp.getAnimeIndexNo ("whipR2end_w");
						whipL2end_wf = ssp.getAnimeIndexNo ("whipL2end_wf");
						whipR2end_wf = ssp.getAnimeIndexNo ("whipR2end_wf");

						whipL3end = ssp.getAnimeIndexNo ("whipL3end");
						whipR3end = ssp.getAnimeIndexNo ("whipR3end");
						whipL3end_f = ssp.getAnimeIndexNo ("whipL3end_f");
						whipR3end_f = ssp.getAnimeIndexNo ("whipR3end_f");
						whipL3end_w = ssp.getAnimeIndexNo ("whipL3end_w");
						whipR3end_w = ssp.getAnimeIndexNo ("whipR3end_w");
						whipL3end_wf = ssp.getAnimeIndexNo ("whipL3end_wf");
						whipR3end_wf = ssp.getAnimeIndexNo ("whipR3end_wf");

						// Numbered entries anime0 to anime19. A name missing from ssp gets
						// whatever getAnimeIndexNo gives back for it, with no check in this class.
						anime0 = ssp.getAnimeIndexNo ("anime0");
						anime1 = ssp.getAnimeIndexNo ("anime1");
						anime2 = ssp.getAnimeIndexNo ("anime2");
						anime3 = ssp.getAnimeIndexNo ("anime3");
						anime4 = ssp.getAnimeIndexNo ("anime4");
						anime5 = ssp.getAnimeIndexNo ("anime5");
						anime6 = ssp.getAnimeIndexNo ("anime6");
						anime7 = ssp.getAnimeIndexNo ("anime7");
						anime8 = ssp.getAnimeIndexNo ("anime8");
						anime9 = ssp.getAnimeIndexNo ("anime9");
						anime10 = ssp.getAnimeIndexNo ("anime10");
						anime11 = ssp.getAnimeIndexNo ("anime11");
						anime12 = ssp.getAnimeIndexNo ("anime12");
						anime13 = ssp.getAnimeIndexNo ("anime13");
						anime14 = ssp.getAnimeIndexNo ("anime14");
						anime15 = ssp.getAnimeIndexNo ("anime15");
						anime16 = ssp.getAnimeIndexNo ("anime16");
						anime17 = ssp.getAnimeIndexNo ("anime17");
						anime18 = ssp.getAnimeIndexNo ("anime18");
						anime19 = ssp.getAnimeIndexNo ("anime19");
				}

				/// <summary>
				/// Stores both weapon flags in one call, replacing the previous pair. Passing
				/// (false, false) returns every variant property to its bare-name field. Nothing
				/// else is recomputed; the properties consult the flags on their next read.
				/// </summary>
				public void setWeaponModeFlag(bool fire, bool spaulder)
				{
						fireOn = fire;
						spOn = spaulder;
				}

				/// <summary>
				/// Exposes the flags read-only, so callers can see which variants the properties
				/// will choose without being able to set them here.
				/// </summary>
				public bool _FireOn{ get { return fireOn;}}
				public bool _SpaulderOn{ get { return spOn;}}

				/// <summary>
				/// Variant selection, shared by every weapon property below: (fire, spaulder) =
				/// (false, false) gives whipCon1L, (true, false) gives whipCon1L_f, (false, true)
				/// gives whipCon1L_w, and (true, true) gives whipCon1L_wf. The fire test is made
				/// first, so the spaulder test only decides between the two fire results or, when
				/// fire is off, between _w and the bare field.
				/// </summary>
				public int WhipCon1L{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1L_wf;
										}else{
												return whipCon1L_f;
										}
								}else if(spOn){
										return whipCon1L_w;
								}
								return whipCon1L;
						}
				}

				/// <summary>
				/// Right-side twin of WhipCon1L. It has the same branches and reads the R fields.
				/// </summary>
				public int WhipCon1R{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1R_wf;
										}else{
												return whipCon1R_f;
										}
								}else if(spOn){
										return whipCon1R_w;
								}
								return whipCon1R;
						}
				}

				/// <summary>
				/// Second whip-combo stage, tier one. After setWeaponModeFlag(false, true) it
				/// yields whipCon2L_w.
				/// </summary>
				public int WhipCon2L{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2L_wf;
										}else{
												return whipCon2L_f;
										}
								}else if(spOn){
										return whipCon2L_w;
								}
								return whipCon2L;
						}
				}

				public int WhipCon2R{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2R_wf;
										}else{
												return whipCon2R_f;
										}
								}else if(spOn){
										return whipCon2R_w;
								}
								return whipCon2R;
						}
				}

				/// <summary>
				/// Unnumbered whip combo for tier one. Its variant choice follows the same truth
				/// table, so with both flags true it returns whipConL_wf.
				/// </summary>
				public int WhipConL{
						get{
								if(fireOn){
										if(spOn){
												return whipConL_wf;
										}else{
												return whipConL_f;
										}
								}else if(spOn){
										return whipConL_w;
								}
								return whipConL;
						}
				}

				public int WhipConR{
						get{
								if(fireOn){
										if(spOn){
												return whipConR_wf;
										}else{
												return whipConR_f;
										}
								}else if(spOn){
										return whipConR_w;
								}
								return whipConR;
						}
				}

				/// <summary>
				/// Tier-two combos start here. The flags are the same two booleans, so one
				/// setWeaponModeFlag call switches the variants of every tier at once.
				/// </summary>
				public int WhipCon1L2{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1L2_wf;
										}else{
												return whipCon1L2_f;
										}
								}else if(spOn){
										return whipCon1L2_w;
								}
								return whipCon1L2;
						}
				}

				public int WhipCon1R2{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1R2_wf;
										}else{
												return whipCon1R2_f;
										}
								}else if(spOn){
										return whipCon1R2_w;
								}
								return whipCon1R2;
						}
				}

				public int WhipCon2L2{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2L2_wf;
										}else{
												return whipCon2L2_f;
										}
								}else if(spOn){
										return whipCon2L2_w;
								}
								return whipCon2L2;
						}
				}

				public int WhipCon2R2{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2R2_wf;
										}else{
												return whipCon2R2_f;
										}
								}else if(spOn){
										return whipCon2R2_w;
								}
								return whipCon2R2;
						}
				}

				/// <summary>
				/// Tier-two unnumbered combo. With only fireOn true it returns whipConL2_f.
				/// </summary>
				public int WhipConL2{
						get{
								if(fireOn){
										if(spOn){
												return whipConL2_wf;
										}else{
												return whipConL2_f;
										}
								}else if(spOn){
										return whipConL2_w;
								}
								return whipConL2;
						}
				}

				public int WhipConR2{
						get{
								if(fireOn){
										if(spOn){
												return whipConR2_wf;
										}else{
												return whipConR2_f;
										}
								}else if(spOn){
										return whipConR2_w;
								}
								return whipConR2;
						}
				}

				/// <summary>
				/// Tier-three combos. If a caller stores the returned number and the flags change
				/// afterwards, the stored number keeps the old variant until the property is read
				/// again.
				/// </summary>
				public int WhipCon1L3{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1L3_wf;
										}else{
												return whipCon1L3_f;
										}
								}else if(spOn){
										return whipCon1L3_w;
								}
								return whipCon1L3;
						}
				}

				public int WhipCon1R3{
						get{
								if(fireOn){
										if(spOn){
												return whipCon1R3_wf;
										}else{
												return whipCon1R3_f;
										}
								}else if(spOn){
										return whipCon1R3_w;
								}
								return whipCon1R3;
						}
				}

				public int WhipCon2L3{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2L3_wf;
										}else{
												return whipCon2L3_f;
										}
								}else if(spOn){
										return whipCon2L3_w;
								}
								return whipCon2L3;
						}
				}

				public int WhipCon2R3{
						get{
								if(fireOn){
										if(spOn){
												return whipCon2R3_wf;
										}else{
												return whipCon2R3_f;
										}
								}else if(spOn){
										return whipCon2R3_w;
								}
								return whipCon2R3;
						}
				}

				/// <summary>
				/// Tier-three unnumbered combo, selected with the same four-way branch.
				/// </summary>
				public int WhipConL3{
						get{
								if(fireOn){
										if(spOn){
												return whipConL3_wf;
										}else{
												return whipConL3_f;
										}
								}else if(spOn){
										return whipConL3_w;
								}
								return whipConL3;
						}
				}

				public int WhipConR3{
						get{
								if(fireOn){
										if(spOn){
												return whipConR3_wf;
										}else{
												return whipConR3_f;
										}
								}else if(spOn){
										return whipConR3_w;
								}
								return whipConR3;
						}
				}


				/// <summary>
				/// Spear properties return the stored numbers unchanged. YariNL and YariNR hold the
				/// entries named "yariSL" and "yariSR".
				/// </summary>
				public int YariL	{ get { return yariL; }}
				public int YariR	{ get { return yariR; }}
				public int YariNL	{ get { return yariNL; }}
				public int YariNR	{ get { return yariNR; }}
				public int YariUL	{ get { return yariUL; }}
				public int YariUR	{ get { return yariUR; }}

				/// <summary>
				/// Swim getters ignore both flags.
				/// </summary>
				public int SwimL	{ get { return swimL; }}
				public int SwimR	{ get { return swimR; }}
				public int SwimStream1L	{ get { return swimStream1L; }}
				public int SwimStream1R	{ get { return swimStream1R; }}
				public int SwimStream2L	{ get { return swimStream2L; }}
				public int SwimStream2R	{ get { return swimStream2R; }}
				public int SwimStreamUDL { get { return swimStreamUDL; }}
				public int SwimStreamUDR { get { return swimStreamUDR; }}

				/// <summary>
				/// Sword attack getter. For example, after setWeaponModeFlag(true, true), SwordL
				/// returns swordL_wf, and SwordR reads the R-side fields in the same way.
				/// </summary>
				public int SwordL{
						get{
								if(fireOn){
										if(spOn){
												return swordL_wf;
										}else{
												return swordL_f;
										}
								}else if(spOn){
										return swordL_w;
								}
								return swordL;
						}
				}

				public int SwordR{
						get{
								if(fireOn){
										if(spOn){
												return swordR_wf;
										}else{
												return swordR_f;
										}
								}else if(spOn){
										return swordR_w;
								}
								return swordR;
						}
				}

				/// <summary>
				/// Fixed getters for squat-wait D, slip, shuriken, slide, omori, push, rool, lookup
				/// and makibishi. None of them reads fireOn or spOn.
				/// </summary>
				public int SquatWaitDL	{ get { return squatWaitDL; }}
				public int SquatWaitDR	{ get { return squatWaitDR; }}

				public int SlipL	{ get { return slipL; }}
				public int SlipR	{ get { return slipR; }}
				public int SlipRunL	{ get { return slipRunL; }}
				public int SlipRunR	{ get { return slipRunR; }}

				public int ShurikenL	{ get { return shurikenL; }}
				public int ShurikenR	{ get { return shurikenR; }}

				public int SlideL	{ get { return slideL; }}
				public int SlideR	{ get { return slideR; }}

				public int OmoriL	{ get { return omoriL; }}
				public int OmoriR	{ get { return omoriR; }}

				public int PushL	{ get { return pushL; }}
				public int PushR	{ get { return pushR; }}

				public int RoolEndL	{ get { return roolEndL; }}
				public int RoolEndR	{ get { return roolEndR; }}
				public int RoolL	{ get { return roolL; }}
				public int RoolR	{ get { return roolR; }}
				public int RoolStartL	{ get { return roolStartL; }}
				public int RoolStartR	{ get { return roolStartR; }}

				public int LookupL	{ get { return lookupL; }}
				public int LookupR	{ get { return lookupR; }}

				public int MakibishiL	{ get { return makibishiL; }}
				public int MakibishiR	{ get { return makibishiR; }}

				/// <summary>
				/// Knife-combo stage getters, one pair per stage. Each applies the four-way choice
				/// to its own fields.
				/// </summary>
				public int KnifeCon1L{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon1L_wf;
										}else{
												return knifeCon1L_f;
										}
								}else if(spOn){
										return knifeCon1L_w;
								}
								return knifeCon1L;
						}
				}

				public int KnifeCon1R{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon1R_wf;
										}else{
												return knifeCon1R_f;
										}
								}else if(spOn){
										return knifeCon1R_w;
								}
								return knifeCon1R;
						}
				}

				public int KnifeCon2L{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon2L_wf;
										}else{
												return knifeCon2L_f;
										}
								}else if(spOn){
										return knifeCon2L_w;
								}
								return knifeCon2L;
						}
				}

				public int KnifeCon2R{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon2R_wf;
										}else{
												return knifeCon2R_f;
										}
								}else if(spOn){
										return knifeCon2R_w;
								}
								return knifeCon2R;
						}
				}

				public int KnifeCon3L{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon3L_wf;
										}else{
												return knifeCon3L_f;
										}
								}else if(spOn){
										return knifeCon3L_w;
								}
								return knifeCon3L;
						}
				}

				public int KnifeCon3R{
						get{
								if(fireOn){
										if(spOn){
												return knifeCon3R_wf;
										}else{
												return knifeCon3R_f;
										}
								}else if(spOn){
										return knifeCon3R_w;
								}
								return knifeCon3R;
						}
				}

				/// <summary>
				/// Unnumbered knife combo. With fire off and spaulder on it returns knifeConL_w.
				/// </summary>
				public int KnifeConL{
						get{
								if(fireOn){
										if(spOn){
												return knifeConL_wf;
										}else{
												return knifeConL_f;
										}
								}else if(spOn){
										return knifeConL_w;
								}
								return knifeConL;
						}
				}

				public int KnifeConR{
						get{
								if(fireOn){
										if(spOn){
												return knifeConR_wf;
										}else{
												return knifeConR_f;
										}
								}else if(spOn){
										return knifeConR_w;
								}
								return knifeConR;
						}
				}

				/// <summary>
				/// Knife end-phase getters. A caller switching from an attack to its end phase gets
				/// matching variants only if the flags are unchanged between the two reads.
				/// </summary>
				public int KnifeLend{
						get{
								if(fireOn){
										if(spOn){
												return knifeLend_wf;
										}else{
												return knifeLend_f;
										}
								}else if(spOn){
										return knifeLend_w;
								}
								return knifeLend;
						}
				}

				public int KnifeRend{
						get{
								if(fireOn){
										if(spOn){
												return knifeRend_wf;
										}else{
												return knifeRend_f;
										}
								}else if(spOn){
										return knifeRend_w;
								}
								return knifeRend;
						}
				}

				/// <summary>
				/// Fixed getters for the extra jump, glap, gun, unsided enter/fanfale, item-pickup,
				/// dash, push-blocked, chaklam, bomb and directional damage numbers.
				/// </summary>
				public int JumpFalldownL	{ get { return jumpFalldownL; }}
				public int JumpFalldownR	{ get { return jumpFalldownR; }}
				public int JumpRollL	{ get { return jumpRollL; }}
				public int JumpRollR	{ get { return jumpRollR; }}
				public int JumpRolldownL	{ get { return jumpRolldownL; }}
				public int JumpRolldownR	{ get { return jumpRolldownR; }}

				public int GlapL	{ get { return glapL; }}
				public int GlapR	{ get { return glapR; }}
				public int GlapPreL	{ get { return glapPreL; }}
				public int GlapPreR	{ get { return glapPreR; }}
				public int GlapSlideL	{ get { return glapSlideL; }}
				public int GlapSlideR	{ get { return glapSlideR; }}

				public int GunL	{ get { return gunL; }}
				public int GunR	{ get { return gunR; }}
				public int GunReL	{ get { return gunReL; }}
				public int GunReR	{ get { return gunReR; }}

				public int Enter	{ get { return enter; }}
				public int Fanfale	{ get { return fanfale; }}
				public int GetItemEndL	{ get { return getItemEndL; }}
				public int GetItemStartL	{ get { return getItemStartL; }}
				public int GetItemStartJ	{ get { return getItemStartJ; }}

				public int GlapEndL	{ get { return glapEndL; }}
				public int GlapEndR	{ get { return glapEndR; }}
				public int GlapJumpL	{ get { return glapJumpL; }}
				public int GlapJumpR	{ get { return glapJumpR; }}

				public int DashEndL	{ get { return dashEndL; }}
				public int DashEndR	{ get { return dashEndR; }}
				public int DashL	{ get { return dashL; }}
				public int DashR	{ get { return dashR; }}

				public int CantPushL	{ get { return cantPushL; }}
				public int CantPushR	{ get { return cantPushR; }}

				public int ChaklamL	{ get { return chaklamL; }}
				public int ChaklamR	{ get { return chaklamR; }}

				public int BombDL	{ get { return bombDL; }}
				public int BombDR	{ get { return bombDR; }}
				public int BombL	{ get { return bombL; }}
				public int BombR	{ get { return bombR; }}

				public int DamageUL	{ get { return damageUL; }}
				public int DamageUR	{ get { return damageUR; }}
				public int DamageFL	{ get { return damageFL; }}
				public int DamageFR	{ get { return damageFR; }}
				public int DamageDL	{ get { return damageDL; }}
				public int DamageDR	{ get { return damageDR; }}
				public int DamageBL	{ get { return damageBL; }}
				public int DamageBR	{ get { return damageBR; }}

				/// <summary>
				/// Fixed getters for the extra walk and wait directions, turn-wait, squat-walk U
				/// and squat end.
				/// </summary>
				public int WalkUL	{ get { return walkUL; }}
				public int WalkUR	{ get { return walkUR; }}
				public int WalkDL	{ get { return walkDL; }}
				public int WalkDR	{ get { return walkDR; }}
				public int WaitUpdownL	{ get { return waitUpdownL; }}
				public int WaitUpdownR	{ get { return waitUpdownR; }}
				public int WaitDL	{ get { return waitDL; }}
				public int WaitDR	{ get { return waitDR; }}

				public int TurnWaitL	{ get { return turnWaitL; }}
				public int TurnWaitR	{ get { return turnWaitR; }}
				public int SquatWalkUL	{ get { return squatWalkUL; }}
				public int SquatWalkUR	{ get { return squatWalkUR; }}
				public int SquatEndL	{ get { return squatEndL; }}
				public int SquatEndR	{ get { return squatEndR; }}

				/// <summary>
				/// Rapier attack getter, using the same four-way choice. With neither flag set it
				/// returns rapierL.
				/// </summary>
				public int RapierL{
						get{
								if(fireOn){
										if(spOn){
												return rapierL_wf;
										}else{
												return rapierL_f;
										}
								}else if(spOn){
										return rapierL_w;
								}
								return rapierL;
						}
				}

				public int RapierR{
						get{
								if(fireOn){
										if(spOn){
												return rapierR_wf;
										}else{
												return rapierR_f;
										}
								}else if(spOn){
										return rapierR_w;
								}
								return rapierR;
						}
				}

				/// <summary>
				/// Knife attack getter. Only knifeL_wf is reached when both flags are true.
				/// </summary>
				public int KnifeL{
						get{
								if(fireOn){
										if(spOn){
												return knifeL_wf;
										}else{
												return knifeL_f;
										}
								}else if(spOn){
										return knifeL_w;
								}
								return knifeL;
						}
				}

				public int KnifeR{
						get{
								if(fireOn){
										if(spOn){
												return knifeR_wf;
										}else{
												return knifeR_f;
										}
								}else if(spOn){
										return knifeR_w;
								}
								return knifeR;
						}
				}

				/// <summary>
				/// Axe attack getter. Switching fire on while spaulder is on moves the result from
				/// axeL_w to axeL_wf.
				/// </summary>
				public int AxeL{
						get{
								if(fireOn){
										if(spOn){
												return axeL_wf;
										}else{
												return axeL_f;
										}
								}else if(spOn){
										return axeL_w;
								}
								return axeL;
						}
				}

				public int AxeR{
						get{
								if(fireOn){
										if(spOn){
												return axeR_wf;
										}else{
												return axeR_f;
										}
								}else if(spOn){
										return axeR_w;
								}
								return axeR;
						}
				}

				/// <summary>
				/// Core jump, narrow, squat, turn, wait and walk getters. They return the
				/// constructor's lookups as stored.
				/// </summary>
				public int JumpDownL	{ get { return jumpDownL; }}
				public int JumpDownR	{ get { return jumpDownR; }}
				public int JumpEndL	{ get { return jumpEndL; }}
				public int JumpEndR	{ get { return jumpEndR; }}
				public int JumpFallL	{ get { return jumpFallL; }}
				public int JumpFallR	{ get { return jumpFallR; }}
				public int JumpSlipL	{ get { return jumpSlipL; }}
				public int JumpSlipR	{ get { return jumpSlipR; }}
				public int JumpStartL	{ get { return jumpStartL; }}
				public int JumpStartR	{ get { return jumpStartR; }}
				public int JumpTopL	{ get { return jumpTopL; }}
				public int JumpTopR	{ get { return jumpTopR; }}
				public int JumpUp1L	{ get { return jumpUp1L; }}
				public int JumpUp1R	{ get { return jumpUp1R; }}
				public int JumpUp2L	{ get { return jumpUp2L; }}
				public int JumpUp2R	{ get { return jumpUp2R; }}
				public int NarrowDownL	{ get { return narrowDownL; }}
				public int NarrowDownR	{ get { return narrowDownR; }}
				public int NarrowL	{ get { return narrowL; }}
				public int NarrowR	{ get { return narrowR; }}
				public int NarrowTurnL	{ get { return narrowTurnL; }}
				public int NarrowTurnR	{ get { return narrowTurnR; }}
				public int NarrowUpL	{ get { return narrowUpL; }}
				public int NarrowUpR	{ get { return narrowUpR; }}
				public int SquatTurnL	{ get { return squatTurnL; }}
				public int SquatTurnR	{ get { return squatTurnR; }}
				public int SquatWaitL	{ get { return squatWaitL; }}
				public int SquatWaitR	{ get { return squatWaitR; }}
				public int SquatWaitUL	{ get { return squatWaitUL; }}
				public int SquatWaitUR	{ get { return squatWaitUR; }}
				public int SquatWalkDL	{ get { return squatWalkDL; }}
				public int SquatWalkDR	{ get { return squatWalkDR; }}
				public int SquatWalkL	{ get { return squatWalkL; }}
				public int SquatWalkR	{ get { return squatWalkR; }}
				public int TurnL	{ get { return turnL; }}
				public int TurnR	{ get { return turnR; }}
				public int WaitL	{ get { return waitL; }}
				public int WaitR	{ get { return waitR; }}
				public int WaitUL	{ get { return waitUL; }}
				public int WaitUR	{ get { return waitUR; }}
				public int WalkL	{ get { return walkL; }}
				public int WalkR	{ get { return walkR; }}

				/// <summary>
				/// Tier-one whip attack. With (true, false) it yields whipL_f, and with (false,
				/// false) it yields whipL.
				/// </summary>
				public int WhipL{
						get{
								if(fireOn){
										if(spOn){
												return whipL_wf;
										}else{
												return whipL_f;
										}
								}else if(spOn){
										return whipL_w;
								}
								return whipL;
						}
				}

				public int WhipR{
						get{
								if(fireOn){
										if(spOn){
												return whipR_wf;
										}else{
												return whipR_f;
										}
								}else if(spOn){
										return whipR_w;
								}
								return whipR;
						}
				}

				/// <summary>
				/// Tier-two whip attack. The tier is fixed by the property name, not by any state
				/// in this class, so the caller decides which tier to read.
				/// </summary>
				public int WhipL2{
						get{
								if(fireOn){
										if(spOn){
												return whipL2_wf;
										}else{
												return whipL2_f;
										}
								}else if(spOn){
										return whipL2_w;
								}
								return whipL2;
						}
				}

				public int WhipR2{
						get{
								if(fireOn){
										if(spOn){
												return whipR2_wf;
										}else{
												return whipR2_f;
										}
								}else if(spOn){
										return whipR2_w;
								}
								return whipR2;
						}
				}

				/// <summary>
				/// Tier-three whip attack, using the same selection as the lower tiers.
				/// </summary>
				public int WhipL3{
						get{
								if(fireOn){
										if(spOn){
												return whipL3_wf;
										}else{
												return whipL3_f;
										}
								}else if(spOn){
										return whipL3_w;
								}
								return whipL3;
						}
				}

				public int WhipR3{
						get{
								if(fireOn){
										if(spOn){
												return whipR3_wf;
										}else{
												return whipR3_f;
										}
								}else if(spOn){
										return whipR3_w;
								}
								return whipR3;
						}
				}

				/// <summary>
				/// The unsided updown getter and its sided end pair, plus the default death pair.
				/// The magma and water deaths have their own getters below.
				/// </summary>
				public int Updown	{ get { return updown; }}
				public int UpdownEndL	{ get { return updownEndL; }}
				public int UpdownEndR	{ get { return updownEndR; }}

				public int DeadL	{ get { return deadL; }}
				public int DeadR	{ get { return deadR; }}

				/// <summary>
				/// Axe end-phase getters, which choose among axeLend, _f, _w and _wf.
				/// </summary>
				public int AxeLend{
						get{
								if(fireOn){
										if(spOn){
												return axeLend_wf;
										}else{
												return axeLend_f;
										}
								}else if(spOn){
										return axeLend_w;
								}
								return axeLend;
						}
				}

				public int AxeRend{
						get{
								if(fireOn){
										if(spOn){
												return axeRend_wf;
										}else{
												return axeRend_f;
										}
								}else if(spOn){
										return axeRend_w;
								}
								return axeRend;
						}
				}

				/// <summary>
				/// g and t suffixed damage getters, which return their stored lookups regardless of
				/// flags.
				/// </summary>
				public int DamageBLg	{ get { return damageBLg; }}
				public int DamageBLt	{ get { return damageBLt; }}
				public int DamageBRg	{ get { return damageBRg; }}
				public int DamageBRt	{ get { return damageBRt; }}
				public int DamageDLg	{ get { return damageDLg; }}
				public int DamageDLt	{ get { return damageDLt; }}
				public int DamageDRg	{ get { return damageDRg; }}
				public int DamageDRt	{ get { return damageDRt; }}
				public int DamageFLg	{ get { return damageFLg; }}
				public int DamageFLt	{ get { return damageFLt; }}
				public int DamageFRg	{ get { return damageFRg; }}
				public int DamageFRt	{ get { return damageFRt; }}
				public int DamageULg	{ get { return damageULg; }}
				public int DamageULt	{ get { return damageULt; }}
				public int DamageURg	{ get { return damageURg; }}
				public int DamageURt	{ get { return damageURt; }}

				/// <summary>
				/// Magma and water death getters, fixed per side.
				/// </summary>
				public int DeadL_magma	{ get { return deadL_magma; }}
				public int DeadL_water	{ get { return deadL_water; }}
				public int DeadR_magma	{ get { return deadR_magma; }}
				public int DeadR_water	{ get { return deadR_water; }}

				/// <summary>
				/// Unsided menu and pause getters sit beside the hatudan pair. Pause and Pause_loop
				/// return different stored entries.
				/// </summary>
				public int HatudanL	{ get { return hatudanL; }}
				public int HatudanR	{ get { return hatudanR; }}

				public int Menu	{ get { return menu; }}
				public int Pause	{ get { return pause; }}
				public int Pause_loop { get { return pause_loop; }}
				public int UseItem	{ get { return useItem; }}

				/// <summary>
				/// Rapier-combo stage one. With fire on and spaulder off it returns rapierCon1L_f.
				/// </summary>
				public int RapierCon1L{
						get{
								if(fireOn){
										if(spOn){
												return rapierCon1L_wf;
										}else{
												return rapierCon1L_f;
										}
								}else if(spOn){
										return rapierCon1L_w;
								}
								return rapierCon1L;
						}
				}

				public int RapierCon1R{
						get{
								if(fireOn){
										if(spOn){
												return rapierCon1R_wf;
										}else{
												return rapierCon1R_f;
										}
								}else if(spOn){
										return rapierCon1R_w;
								}
								return rapierCon1R;
						}
				}

				/// <summary>
				/// Rapier-combo stage two, using the same branch structure as stage one.
				/// </summary>
				public int RapierCon2L{
						get{
								if(fireOn){
										if(spOn){
												return rapierCon2L_wf;
										}else{
												return rapierCon2L_f;
										}
								}else if(spOn){
										return rapierCon2L_w;
								}
								return rapierCon2L;
						}
				}

				public int RapierCon2R{
						get{
								if(fireOn){
										if(spOn){
												return rapierCon2R_wf;
										}else{
												return rapierCon2R_f;
										}
								}else if(spOn){
										return rapierCon2R_w;
								}
								return rapierCon2R;
						}
				}

				/// <summary>
				/// Unnumbered rapier combo. With both flags on it returns rapierConL_wf.
				/// </summary>
				public int RapierConL{
						get{
								if(fireOn){
										if(spOn){
												return rapierConL_wf;
										}else{
												return rapierConL_f;
										}
								}else if(spOn){
										return rapierConL_w;
								}
								return rapierConL;
						}
				}

				public int RapierConR{
						get{
								if(fireOn){
										if(spOn){
												return rapierConR_wf;
										}else{
												return rapierConR_f;
										}
								}else if(spOn){
										return rapierConR_w;
								}
								return rapierConR;
						}
				}

				/// <summary>
				/// Returns the number stored from the "out" lookup.
				/// </summary>
				public int Ssout	{ get { return ssout; }}

				/// <summary>
				/// Rapier end-phase getters.
				/// </summary>
				public int RapierLend{
						get{
								if(fireOn){
										if(spOn){
												return rapierLend_wf;
										}else{
												return rapierLend_f;
										}
								}else if(spOn){
										return rapierLend_w;
								}
								return rapierLend;
						}
				}

				public int RapierRend{
						get{
								if(fireOn){
										if(spOn){
												return rapierRend_wf;
										}else{
												return rapierRend_f;
										}
								}else if(spOn){
										return rapierRend_w;
								}
								return rapierRend;
						}
				}

				/// <summary>
				/// Fixed getters for shield, shield-break, slip-down and slip-fall.
				/// </summary>
				public int ShieldL	{ get { return shieldL; }}
				public int ShieldR	{ get { return shieldR; }}
				public int ShieldBreakL	{ get { return shieldBreakL; }}
				public int ShieldBreakR	{ get { return shieldBreakR; }}
				public int SlipDownL	{ get { return slipDownL; }}
				public int SlipDownR	{ get { return slipDownR; }}
				public int SlipFallL	{ get { return slipFallL; }}
				public int SlipFallR	{ get { return slipFallR; }}

				/// <summary>
				/// Sword-combo stage one. Its fields were declared with _w before _f, but the
				/// choice is still _wf, _f, _w, bare in flag order.
				/// </summary>
				public int SwordCon1L{
						get{
								if(fireOn){
										if(spOn){
												return swordCon1L_wf;
										}else{
												return swordCon1L_f;
										}
								}else if(spOn){
										return swordCon1L_w;
								}
								return swordCon1L;
						}
				}

				public int SwordCon1R{
						get{
								if(fireOn){
										if(spOn){
												return swordCon1R_wf;
										}else{
												return swordCon1R_f;
										}
								}else if(spOn){
										return swordCon1R_w;
								}
								return swordCon1R;
						}
				}

				/// <summary>
				/// Sword-combo stage two. With spaulder only it yields swordCon2L_w.
				/// </summary>
				public int SwordCon2L{
						get{
								if(fireOn){
										if(spOn){
												return swordCon2L_wf;
										}else{
												return swordCon2L_f;
										}
								}else if(spOn){
										return swordCon2L_w;
								}
								return swordCon2L;
						}
				}

				public int SwordCon2R{
						get{
								if(fireOn){
										if(spOn){
												return swordCon2R_wf;
										}else{
												return swordCon2R_f;
										}
								}else if(spOn){
										return swordCon2R_w;
								}
								return swordCon2R;
						}
				}

				/// <summary>
				/// Unnumbered sword combo, using the same four-way selection.
				/// </summary>
				public int SwordConL{
						get{
								if(fireOn){
										if(spOn){
												return swordConL_wf;
										}else{
												return swordConL_f;
										}
								}else if(spOn){
										return swordConL_w;
								}
								return swordConL;
						}
				}

				public int SwordConR{
						get{
								if(fireOn){
										if(spOn){
												return swordConR_wf;
										}else{
												return swordConR_f;
										}
								}else if(spOn){
										return swordConR_w;
								}
								return swordConR;
						}
				}

				/// <summary>
				/// Sword end-phase getters.
				/// </summary>
				public int SwordLend{
						get{
								if(fireOn){
										if(spOn){
												return swordLend_wf;
										}else{
												return swordLend_f;
										}
								}else if(spOn){
										return swordLend_w;
								}
								return swordLend;
						}
				}

				public int SwordRend{
						get{
								if(fireOn){
										if(spOn){
												return swordRend_wf;
										}else{
												return swordRend_f;
										}
								}else if(spOn){
										return swordRend_w;
								}
								return swordRend;
						}
				}

				/// <summary>
				/// Tier-one whip end phase. It pairs with WhipL/WhipR, and both read the same two
				/// flags.
				/// </summary>
				public int WhipLend{
						get{
								if(fireOn){
										if(spOn){
												return whipLend_wf;
										}else{
												return whipLend_f;
										}
								}else if(spOn){
										return whipLend_w;
								}
								return whipLend;
						}
				}

				public int WhipRend{
						get{
								if(fireOn){
										if(spOn){
												return whipRend_wf;
										}else{
												return whipRend_f;
										}
								}else if(spOn){
										return whipRend_w;
								}
								return whipRend;
						}
				}

				/// <summary>
				/// Tier-two whip end phase. "2" follows the side letter in the property name, as in
				/// the tier-two attack getters.
				/// </summary>
				public int WhipL2end{
						get{
								if(fireOn){
										if(spOn){
												return whipL2end_wf;
										}else{
												return whipL2end_f;
										}
								}else if(spOn){
										return whipL2end_w;
								}
								return whipL2end;
						}
				}

				public int WhipR2end{
						get{
								if(fireOn){
										if(spOn){
												return whipR2end_wf;
										}else{
												return whipR2end_f;
										}
								}else if(spOn){
										return whipR2end_w;
								}
								return whipR2end;
						}
				}

				/// <summary>
				/// Tier-three whip end phase, which completes the whip end-phase set.
				/// </summary>
				public int WhipL3end{
						get{
								if(fireOn){
										if(spOn){
												return whipL3end_wf;
										}else{
												return whipL3end_f;
										}
								}else if(spOn){
										return whipL3end_w;
								}
								return whipL3end;
						}
				}

				public int WhipR3end{
						get{
								if(fireOn){
										if(spOn){
												return whipR3end_wf;
										}else{
												return whipR3end_f;
										}
								}else if(spOn){
										return whipR3end_w;
								}
								return whipR3end;
						}
				}

				/// <summary>
				/// Numbered getters, each returning the entry loaded under the matching "animeN"
				/// name.
				/// </summary>
				public int Anime0	{ get { return anime0; }}
				public int Anime1	{ get { return anime1; }}
				public int Anime2	{ get { return anime2; }}
				public int Anime3	{ get { return anime3; }}
				public int Anime4	{ get { return anime4; }}
				public int Anime5	{ get { return anime5; }}
				public int Anime6	{ get { return anime6; }}
				public int Anime7	{ get { return anime7; }}
				public int Anime8	{ get { return anime8; }}
				public int Anime9	{ get { return anime9; }}
				public int Anime10 { get { return anime10; }}
				public int Anime11 { get { return anime11; }}
				public int Anime12 { get { return anime12; }}
				public int Anime13 { get { return anime13; }}
				public int Anime14 { get { return anime14; }}
				public int Anime15 { get { return anime15; }}
				public int Anime16 { get { return anime16; }}
				public int Anime17 { get { return anime17; }}
				public int Anime18 { get { return anime18; }}
				public int Anime19 { get { return anime19; }}

		}
}
