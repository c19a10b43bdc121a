/*
 * Resolves twelve named shield animations in a SpriteStudioContainer to index numbers once, when
 * constructed, and exposes each as a read-only property. Names follow a pattern of level 1 to 3,
 * an optional "s" form, and an L or R ending. Callers read the stored index rather than repeating
 * the string lookup.
 */
using L2MobTask;

namespace L2Base.Charcter
{
    public class PlayerShieldIndex
    {
        /// <summary>
        /// Seven values: non at 0, then each level and its "s" form numbered in pairs, 1 through 6.
        /// The class itself never reads this enum or maps it to the indices below.
        /// </summary>
        public enum PLAYERSHIELDANIME
        {
            non = 0,
            shield1 = 1,
            shield1s = 2,
            shield2 = 3,
            shield2s = 4,
            shield3 = 5,
            shield3s = 6,
        }
        /// <summary>
        /// Each name is looked up exactly once here. No check is made on the result, so a name the
        /// container lacks stores whatever getAnimeIndexNo returns for it.
        /// </summary>
        public PlayerShieldIndex(SpriteStudioContainer ssp)
        {
            shield1L = ssp.getAnimeIndexNo("shield1L");
            shield1R = ssp.getAnimeIndexNo("shield1R");
            shield1sL = ssp.getAnimeIndexNo("shield1sL");
            shield1sR = ssp.getAnimeIndexNo("shield1sR");
            shield2L = ssp.getAnimeIndexNo("shield2L");
            shield2R = ssp.getAnimeIndexNo("shield2R");
            shield2sL = ssp.getAnimeIndexNo("shield2sL");
            shield2sR = ssp.getAnimeIndexNo("shield2sR");
            shield3L = ssp.getAnimeIndexNo("shield3L");
            shield3R = ssp.getAnimeIndexNo("shield3R");
            shield3sL = ssp.getAnimeIndexNo("shield3sL");
            shield3sR = ssp.getAnimeIndexNo("shield3sR");
        }
        /// <summary>
        /// Each getter returns the index captured in the constructor. There is no setter, so the
        /// values stay fixed for the life of the instance.
        /// </summary>
        public int Shield1L
        {
            get{
                return shield1L;
            }
        }
        public int Shield1R
        {
            get
            {
                return shield1R;
            }
        }
        public int Shield1sL
        {
            get
            {
                return shield1sL;
            }
        }
        public int Shield1sR
        {
            get
            {
                return shield1sR;
            }
        }
        public int Shield2L
        {
            get
            {
                return shield2L;
            }
        }
        public int Shield2R
        {
            get
            {
                return shield2R;
            }
        }
        public int Shield2sL
        {
            get
            {
                return shield2sL;
            }
        }
        public int Shield2sR
        {
            get
            {
                return shield2sR;
            }
        }
        public int Shield3L
        {
            get
            {
                return shield3L;
            }
        }
        public int Shield3R
        {
            get
            {
                return shield3R;
            }
        }
        public int Shield3sL
        {
            get
            {
                return shield3sL;
            }
        }
        public int Shield3sR
        {
            get
            {
                return shield3sR;
            }
        }
        /// <summary>
        /// Written only by the constructor and read only through the matching properties above.
        /// </summary>
        private int shield1L;
        private int shield1R;
        private int shield1sL;
        private int shield1sR;
        private int shield2L;
        private int shield2R;
        private int shield2sL;
        private int shield2sR;
        private int shield3L;
        private int shield3R;
        private int shield3sL;
        private int shield3sR;
    }
}
