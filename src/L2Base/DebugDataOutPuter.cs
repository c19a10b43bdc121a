/*
 * Writes every flag sheet of an L2System to DeBugData.txt in the system directory. OutPut asks for
 * sheets 0, 1, 2 and so on until one reports no flags. Each sheet becomes a "SheetNo n" line, its
 * flag values joined by commas and a blank line. The whole text is then written at once, replacing
 * any earlier file.
 */
using UnityEngine;
using System.Text;
using L2Base;
using System.IO;
using System.Collections.Generic;
using System;

namespace L2Base {
	/// <summary>
	/// @brief デバッグデータのアウトプット
	/// </summary>
	public class DebugDataOutPuter{
		private L2System sys;

		/// <summary>
		/// @brief L2Systemを登録
		/// </summary>
		/// <param name="l2sys">登録するL2System</param>
		public DebugDataOutPuter(L2System l2sys){
			sys = l2sys;
		}

		/// <summary>
		/// @brief デバッグデータのアウトプット
		/// </summary>
		public void OutPut() {
			// 取得したフラグの長さ
			int flagLength;
			// くりかえし用変数
			int i = 0, j;
			// データ格納用
			StringBuilder sb = new StringBuilder(1024*1024*2);
            //行に入れるリスト
            List<L2Flag.L2FlagBase> saveFlagList = new List<L2Flag.L2FlagBase>();

			// すべてのシートを調べて存在する限りループを続ける
			while(true){
                //フラグ列の取得
                flagLength = sys.getSheetData(i, out saveFlagList);
				//flagLength数が0以下の場合、それ以上シートは無いのでループを抜け出す
				if (flagLength < 1) {
					// getSheetData swaps in a new list through its out parameter; sheets after the
					// first empty one are never read.
					break;
                }

				//現在のシート番号を記録
                sb.Append("SheetNo ");
                sb.Append(i.ToString());
                sb.Append("\r\n");

				//１列目のセル内容を直接追加（コンマ多発を防ぐため、必ず文字が挿入されるフラグの列構成が前提）
                sb.Append(saveFlagList[0].flagValue.ToString());
				//残り列数を記録するフラグのデータを空白区切りで取得～コンマ区切りで追加
				for (j = 1; j < flagLength; j++) {
                    // For sheet 0 holding values 1, 0 and 5 the output is "SheetNo 0", then
                    // "1,0,5", then a blank line.
                    sb.Append(",");
                    sb.Append(saveFlagList[j].flagValue.ToString());
                }

				//改行コードで文末を表記
                sb.Append("\r\n\r\n");

				//シート番号記録
				i++;
			}

			//出力
			try {
                // Append is false, so the file is overwritten. Any exception is printed through
                // L2Print instead of being thrown.
                StreamWriter sw = new StreamWriter(sys.getL2SystemDirectory() + "/DeBugData.txt", false, System.Text.Encoding.GetEncoding("utf-8"));
                sw.Write(sb.ToString());
                sw.Close();
            }
			catch( Exception e ) {
                sys.L2Print(e.Message);
            }
		}
	}
}
