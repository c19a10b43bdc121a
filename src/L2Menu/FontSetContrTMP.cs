/*
 * Copies each FontSetObjectTMP's TMPSets array into a jagged table in Start, indexed by set number
 * and then language number. Each entry pairs a TextMeshPro font asset with an Arabian flag.
 * setL2System must be called before getL2FontTMP, because the language number comes from that
 * system object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using L2Base;

namespace L2Menu
{
    public class FontSetContrTMP : MonoBehaviour
    {

		public GameObject[] fontset;
		private TMPSets[][] fonts;
        private L2System sys;

        void Start()
        {
            fonts = new TMPSets[fontset.Length][];
            for (int i = 0; i < fontset.Length; i++)
            {
                FontSetObjectTMP set = fontset[i].GetComponent<FontSetObjectTMP>();
                fonts[i] = new TMPSets[set.fonntAssets.Length];
                for (int ii = 0; ii < set.fonntAssets.Length; ii++)
                {
                    fonts[i][ii] = set.fonntAssets[ii];
                }
            }
        }
        /// <summary>
        /// L2Systemオブジェクト受け渡し
        /// </summary>
        /// <param name="l2sys"></param>
        public void setL2System(L2System l2sys)
        {
            sys = l2sys;
        }

		/// <summary>
		/// フォント設置状態の取得TMP
		/// </summary>
		/// <param name="set_no"></param>
		/// <returns></returns>
        public TMPSets getL2FontTMP(int set_no)
        {
            int num = sys.getNowLangageNo();
			// Example: set 0 in language 1 returns the second entry of the first set; a set with
			// fewer entries than languages throws.
			return fonts[set_no][num];
        }
    }
}
