/*
 * Copies each font-set object's Font array into a jagged table in Start, indexed by set number and
 * then language number, and getL2Font returns the current language's font from it. setL2System
 * must be called before getL2Font, because the language number comes from that system object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace L2Base
{
    public class FontSetContr:MonoBehaviour
    {

        /// <summary>
        /// フォント状態
        /// </summary>
        public GameObject[] FontSet;
		/// <summary>
		/// フォント設置クラス内容用変数
		/// </summary>
        private Font[][] fonts;
		/// <summary>
		/// L2Systemオブジェクト
		/// </summary>
        private L2System sys;

		private void Start()
		{
			int i;
			fonts = new Font[FontSet.Length][];
            for (i = 0; i < FontSet.Length; i++)
			{
                int ii;
                FontSetObject set = FontSet[i].GetComponent<FontSetObject>();
                fonts[i] = new Font[set.fonts.Length ];
                for (ii = 0; ii < set.fonts.Length; ii++)
                {
                    fonts[i][ii] = set.fonts[ii];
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
		/// フォント設置状態の取得
		/// </summary>
		/// <param name="set_no"></param>
		/// <returns></returns>
		public Font getL2Font(int set_no)
        {
			int num = sys.getNowLangageNo();
			// Example: set_no 1 in language 2 returns the third font of the second set; a set with
			// fewer fonts than languages throws IndexOutOfRangeException.
			return fonts[set_no][num];
        }
    }
}
