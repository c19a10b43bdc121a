/*
 * Drives the player's shield sprite. setShield turns the ssBuffer animation on for any nonzero
 * mode, and animetion picks one of the clip indices looked up in init and plays it only when it
 * differs from the last clip played. The chosen clip is the base index for modes 1 to 3, plus 1
 * when facing right and plus 2 when unshield is set. checkShieldFrontMode reads the unshield and
 * attack flags set by setUnshieldAnimeMode together with the facing recorded by the last animetion
 * call.
 */
namespace L2Base.Charcter
{
    public class PlayerShieldAnimation :
      PlayerAnimetionBase
    {
        /// <summary>
        /// 0 means no shield; 1 to 3 select an entry of shieldIndex.
        /// </summary>
        private byte shieldMode;
        private bool unshield;
        private bool attackMode;
        private int[] shieldIndex;
        private int shieldAnimeBackUp;
        private bool rightFlg;

        public bool isShieldOn()
        {
            return shieldMode > (byte)0;
        }

        public void setShield(byte sh)
        {
            shieldMode = sh;
            switch (shieldMode)
            {
                case 0:
                    ssBuffer.setAnimeActive(false);
                    break;
                default:
                    ssBuffer.setAnimeActive(true);
                    break;
            }
        }

        /// <summary>
        /// 0 clears both flags, 1 sets both, and any other value sets only unshield.
        /// </summary>
        public void setUnshieldAnimeMode(int anMode)
        {
            switch (anMode)
            {
                case 0:
                    unshield = false;
                    attackMode = false;
                    break;
                case 1:
                    unshield = true;
                    attackMode = true;
                    break;
                default:
                    unshield = true;
                    attackMode = false;
                    break;
            }
        }

        public int checkShieldFrontMode()
        {
            if (!unshield)
                return 0;
            if (attackMode)
                return rightFlg ? 2 : 1;
            else
                return 0;
        }

        public override void init()
        {
            rightFlg = false;
            setShield((byte)0);
            hitbox.callback = nplay.shieldCallBack;
            shieldIndex = new int[] {
                ssBuffer.getAnimeIndexNo("shield1L"),
                ssBuffer.getAnimeIndexNo("shield2L"),
                ssBuffer.getAnimeIndexNo("shield3L")
            };
            // -1 matches no clip index, so the first animetion call always plays.
            shieldAnimeBackUp = -1;
        }

        public override void animetion(
          PLAYERANIME a,
          VECTOR_TYPE v,
          int loop,
          bool dynamic,
          UnityEngine.Vector3 nor,
          int start = 0,
          float speed = 1f)
        {
            if (shieldMode == (byte)0)
                return;
            int num = 0;
            // A mode above 3 leaves num at 0, and the facing and unshield offsets are added to 0.
            switch (shieldMode)
            {
                case 1:
                    num = shieldIndex[0];
                    break;
                case 2:
                    num = shieldIndex[1];
                    break;
                case 3:
                    num = shieldIndex[2];
                    break;
            }
            if (v == VECTOR_TYPE.RIGHT)
            {
                ++num;
                rightFlg = true;
            }
            else
                rightFlg = false;
            if (unshield)
                num += 2;
            // Example: mode 2, facing right, with unshield set gives shieldIndex[1] + 3. If the
            // result equals the last value, the call is skipped so the clip is not restarted.
            if (shieldAnimeBackUp == num)
                return;
            callAnimetion(num, 0, 0, 1f);
            shieldAnimeBackUp = num;
        }

        public override void checkAnimetionEnd(NewPlayer.LOOK_MODE look_type)
        {
        }
    }
}
