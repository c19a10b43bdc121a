/*
 * Damaging wall inside a scroll frame. Each tick it copies its world position, and Hit registers a
 * trap-damage hitbox at colTarget only while the wall is active and inside a Z band derived from
 * the scroll speed.
 */
using UnityEngine;
using L2MobTask;
using L2Hit;

public class AnuWall : MoveCharacterBase
{
    public int wallDamage;
    public float hitWidth = 40f;
    public float hitHeight = 40f;

    AnuScrollController scCon;

    public GameObject colTarget;

    public override bool ActionCharacterBack()
    {
        if(somethingHit) {
        }
        return true;
    }

    public override bool ActionCharacterFarst()
    {
        actionPosition.x = gameObject.transform.position.x;
        actionPosition.y = gameObject.transform.position.y;
        actionPosition.z = gameObject.transform.position.z;


        return true;
    }

    public override void Hit()
    {
        totalDmg = 0;
        totalHit = 0;
        totalGuard = 0;
        totalShield = 0;
        hitResCount = 0;
        // Hidden walls carry flag 4 from resetActionCharacter(false), and this mask includes that
        // bit.
        if((eventActiveFlg & 14) != 0)
            return;
        // Example: a speed of -3 gives the open band from -3 to 6, while a zero or positive speed
        // gives an empty band.
        float normalScrollMin = -scCon.ScrollSpeed * 2;
        float normalScrollMax = scCon.ScrollSpeed;
        if(actionPosition.z < normalScrollMin&& actionPosition.z > normalScrollMax) {
            hitbox.hit.center = colTarget.transform.position;
            hitbox.weapon_id = sys.getWeaponID();
            sys.setHitData(ref hitbox);
        }

    }

    public void setScrollSystem(AnuScrollController sc) {
        scCon = sc;
    }

    public override void Init()
    {
        systemStopFlg = 66588u;

        hitbox.dmg = wallDamage;
        hitbox.hit.width = hitWidth;
        hitbox.hit.height = hitHeight;
        hitbox.flag = HITELEMENT.ATTACK | HITELEMENT.ENEMY;
        hitbox.element = HITELEMENT.TRAP_DAMAGE;
        // Places the wall on the tunnel floor's location mode.
        locMode = preLocMode = LocationMode.ANU_FLOOR;
    }

    public override void resetActionCharacter(bool total_reset)
    {
        if(total_reset) {
            eventActiveFlg = 0;
        } else {
            eventActiveFlg = 4;
        }
    }

}
