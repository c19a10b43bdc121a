/*
 * Keeps game flags as named short values grouped into sheets, built from the sheet, row and cell
 * table in L2FlagsData with one HashDB store per sheet, and lets the game read, set, reset,
 * compare, combine and save them. L2FlagSystem fills every store in its constructor from each
 * non-header row. A flag number is turned into a name by reading row number + sagaku, and that
 * name is then used for the lookup. L2FlagBox compares two operands, each either a flag or a
 * literal number when its sheet number is negative, and caches its flag objects on the first read.
 * Save and load walk the sheets in array order, and each store advances a shared byte offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using GarvoZa;
using Briretix;

namespace L2Flag
{
	/// <summary>
	/// フラグデータ本体
	/// </summary>
	[System.Serializable]
	public class L2FlagBase
	{
		/// <summary>
		/// フラグの名前
		/// </summary>
		public string flagName;
		/// <summary>
		/// フラグの保存データ
		/// </summary>
		public short flagValue;
        public short resetValue;
		/// <summary>
		/// フラグのメモ
		/// </summary>
		public string memo;

		/// <summary>
		/// 名前のハッシュ
		/// </summary>
		int myHash;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name"></param>
		public L2FlagBase(string name)
		{
			if (this.flagName != null)
			{
				myHash = nameHash(flagName);
			}
			else
			{
				// A null name skips setFlagName, leaving flagName null and myHash 0;
				// setFlagName(null) would throw inside nameHash.
				if (name != null)
				{
					setFlagName(name);
				}
			}
			// addFlag overwrites flagValue right after construction; memo and resetValue keep
			// their defaults unless set later.
			flagValue = 0;
		}
		/// <summary>
		/// ハッシュの取得
		/// </summary>
		/// <returns></returns>
		public int getMyHash()
		{
			return myHash;
		}
		/// <summary>
		/// フラグ名のセット
		/// </summary>
		/// <param name="name"></param>
		public void setFlagName(string name)
		{
			// The hash picks the flag's bucket, and the save data is written bucket by bucket, so it
			// must be the same in every run (nameHash).
			myHash = nameHash(name);
			this.flagName = name;
		}
		/// <summary>
		/// The name's hash as Mono's string.GetHashCode gave it, the same in every run (on .NET the
		/// string hash changes from run to run, and the save file's flag buckets follow the hash).
		/// </summary>
		public static int nameHash(string name)
		{
			int h = 0;
			for (int i = 0; i < name.Length; i++)
			{
				// (h << 5) - h is h * 31, and overflow wraps in the default unchecked context.
				// Example "ab": 97 first, then 97 * 31 + 98 = 3105.
				h = (h << 5) - h + name[i];
			}
			return h;
		}
	}

	/// <summary>
	/// フラグボックス
	/// </summary>
	[System.Serializable]
	public class L2FlagBox
	{
        #region 変数
        /// <summary>
        /// 左項
        /// </summary>
		public int seet_no1;
        /// <summary>
        /// 左項フラグ番号
        /// </summary>
		public int flag_no1;

        /// <summary>
        /// 比較文
        /// </summary>
		public COMPARISON comp;

        /// <summary>
        /// 右項
        /// </summary>
		public int seet_no2;
        /// <summary>
        /// 右項フラグ番号
        /// </summary>
		public int flag_no2;

        /// <summary>
        /// ロジック
        /// </summary>
		public L2Flag.LOGIC logic;

        /// <summary>
        /// 直接数値入力時のフラグ（入力は左項実際には右項に入れられてる。フラグ検索時にif文分岐にしないで済む）
        /// </summary>
        private bool directModeL;

        private bool directModeR;

        private L2FlagBase flgBaseL;
        private L2FlagBase flgBaseR;

        private L2Base.L2System l2sys;

        private bool sysactive=false;

        private bool initFlgL=true;
        private bool initFlgR=true;
        #endregion

        /// <summary>
        /// フラグ数値を獲得
        /// </summary>
        /// <returns></returns>
        public short getFlagValueL()
        {
            // The first call decides once whether the left term is a literal or a flag and caches
            // that. Because initFlgL then stays false, later changes to seet_no1 or flag_no1 have
            // no effect.
            if (initFlgL == true)
            {
                initFlgL = false;
                if (seet_no1 < 0)
                {
                    directModeL = true;
                }
                else
                {
                    if (sysactive == false)
                    {
                        // Needs an active GameObject named GameSystem that carries L2System;
                        // GameObject.Find skips inactive objects, and a miss makes GetComponent
                        // throw. sysactive is shared with getFlagValueR, so a box looks the system
                        // up only once.
                        l2sys = UnityEngine.GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
                        sysactive = true;
                    }
                    // On success flgBaseL is cached. On failure directModeL stays false and
                    // flgBaseL is null, so the read below gives 0.
                    if (l2sys.getFlagSys().getFlagBaseObject(seet_no1, flag_no1, out this.flgBaseL) == false)
                    {
                        directModeL = false;
                    }
                }
            }

            if (directModeL == true)
            {
                // In literal mode flag_no1 itself is the value, truncated to short, so 70000
                // becomes 4464 (70000 - 65536).
                return (short)flag_no1;
            }
            else
            {
                return (flgBaseL != null) ? flgBaseL.flagValue : (short)0;
            }
        }
        /// <summary>
        /// フラグ数値を獲得
        /// </summary>
        /// <returns></returns>
        public short getFlagValueR()
        {
            if (initFlgR == true)
            {
                initFlgR = false;
                // Follows the same rules as the left term: a negative seet_no2 makes flag_no2 the
                // literal, and otherwise the flag object is fetched once and kept in flgBaseR.
                if (seet_no2 < 0)
                {
                    directModeR = true;
                }
                else
                {
                    if (sysactive == false)
                    {
                        l2sys = UnityEngine.GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
                        sysactive = true;
                    }
                    // With seet_no2 non-negative, this lookup fails only for a negative flag_no2;
                    // flgBaseR is then null and the value reads as 0.
                    if (l2sys.getFlagSys().getFlagBaseObject(seet_no2, flag_no2, out this.flgBaseR) == false)
                    {
                        directModeR = false;
                    }
                }
            }

            if (directModeR == true)
            {
                return (short)flag_no2;
            }
            else
            {
                return (flgBaseR != null) ? flgBaseR.flagValue : (short)0;
            }
        }
    }

    /// <summary>
    /// Names a left-hand flag by sheet and flag number, a CALCU operation and a literal right-hand
    /// value; these fields match the parameters of the second addFlag overload.
    /// </summary>
    [System.Serializable]
	public class L2FlagBoxEnd
	{
        #region 変数
        /// <summary>
        /// 左項セルNO
        /// </summary>
		public int seet_no1;
        /// <summary>
        /// 左項フラグ番号
        /// </summary>
		public int flag_no1;
        /// <summary>
        /// 計算方法
        /// </summary>
		public CALCU calcu;
        /// <summary>
        /// 右項の値
        /// </summary>
        public short data;
        #endregion
	}

    /// <summary>
    /// フラグボックス保存用クラス
    /// </summary>
    [System.Serializable]
    public class L2FlagBoxParent
    {
        public L2FlagBox[] BOX;
		public LOGIC logoc;
    }

	/// <summary>
	/// フラグデータ本体管理クラス
	/// </summary>
	public class L2FlagSystem
	{
        /// <summary>
        /// フラグデータ本体
        /// </summary>
		public GarvoZaBaseClass flag;


        /// <summary>
        /// フラグ記録ハッシュ複数
        /// </summary>
		public HashDB[] hdb;

        /// <summary>
        /// セル行のオフセット
        /// </summary>
        private const int sagaku = 1;

        /// <summary>
        /// L2システム
        /// </summary>
        private L2Base.L2System sys;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="l2sys"></param>
		public L2FlagSystem(L2Base.L2System l2sys)
		{
            // sys must be set before InitFlagSystem, which uses it for the book callback and for
            // error printing.
            sys = l2sys;
            flag = new L2FlagsData();
            InitFlagSystem();
		}

        /// <summary>
        /// フラグ登録
        /// </summary>
		public void InitFlagSystem()
		{
			int i;
			int k = flag.seetNum;
			// Rebuilds hdb from scratch with one HashDB per sheet, so calling this again replaces
			// every store and its current values.
			hdb = new HashDB[k];
			for (i = 0; i < k; i++)
			{
				hdb[i] = new HashDB();
				// rawNum counts rows including header row 0, so rawNum 5 covers rows 1 to 4, which
				// are flag numbers 0 to 3 (row minus sagaku).
				int ii = flag.rawNum[i];//行
				if (flag.seetName[i]== "20book")
				{
                    // Only a sheet named exactly 20book gets sys.setbookFlag as its bfcb callback.
                    hdb[i].bfcb = sys.setbookFlag;
                }
				for (int r = 1; r < ii; r++)
				{
					// Column 0 is the flag name and column 1 the start value, parsed as short.
					// Column 2 is the memo, which is not checked for null.
					if ((flag.cellData[i][r][0][0] != null) &&
						(flag.cellData[i][r][1][0] != null))
					{
						try
						{
							if (addFlag(i, flag.cellData[i][r][0][0],
							   short.Parse(flag.cellData[i][r][1][0]),
							   flag.cellData[i][r][2][0]) == true)
							{
                                sys.L2Print("Err Sheet = " + flag.seetName[i] + ": Flag name [" + flag.cellData[i][r][0][0] + "] Ods line " + (r + 1) + " conflicting Flag name") ;
							}
						}
						catch(System.OverflowException)
						{
                            sys.L2Print("i = " + i + " j= " + r);
						}
						catch(System.FormatException)
						{
                            sys.L2Print("i = " + i + " j= " + r);
						}
					}
					else
					{
						// A row missing its name or value still gets a placeholder with value 0
						// named null_dummy plus its flag number r - 1; row 3 becomes null_dummy2.
						addFlag(i, "null_dummy" + (r - 1), 0, "dummy_memo");
					}
				}
			}
		}

        /// <summary>
        /// フラグ登録
        /// </summary>
        /// <param name="db_num"></param>
        /// <param name="flag_name"></param>
        /// <param name="value"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        public bool addFlag(int db_num, string flag_name, short value, string memo)
		{
			// Builds a new flag and stores it with FLAGCALC.NON; the result is setData's, which
			// InitFlagSystem reports as a name clash when true.
			L2FlagBase lb=new L2FlagBase(flag_name);
			lb.flagValue = value;
			lb.memo = memo;
			return hdb[db_num].setData(lb, FLAGCALC.NON);
		}

		/// <summary>
		/// フラグ登録（文の演算つき）
		/// </summary>
		/// <param name="seet_no1"></param>
		/// <param name="flag_no1"></param>
		/// <param name="value"></param>
		/// <param name="cul"></param>
		public void addFlag(int seet_no1, int flag_no1, short value, CALCU cul)
		{
			FLAGCALC flgc = FLAGCALC.NON;
			// The name comes from row flag_no1 + sagaku, so flag number 0 reads row 1. setData's
			// return value is not used here.
			L2FlagBase lb = new L2FlagBase(flag.cellData[seet_no1][flag_no1 + sagaku][0][0]);
			lb.flagValue = value;
			switch (cul)
			{
				case CALCU.ADD:
					flgc = FLAGCALC.ADD;
					break;
				case CALCU.DEV:
					flgc = FLAGCALC.DEV;
					break;
				case CALCU.EQR:
					// EQR maps to NON, and any CALCU value not listed also stays NON.
					flgc = FLAGCALC.NON;
					break;
				case CALCU.MUL:
					flgc = FLAGCALC.MUL;
					break;
				case CALCU.SUB:
					flgc = FLAGCALC.SUB;
					break;
			}
			hdb[seet_no1].setData(lb, flgc);
		}

        /// <summary>
        /// フラグ内容取得(シート番号とフラグ番号から絶対で探す)
        /// </summary>
        /// <param name="seet_no"></param>
        /// <param name="flag_no"></param>
        /// <param name="flgBase"></param>
        /// <returns></returns>
        public bool getFlagBaseObject(int seet_no, int flag_no, out L2FlagBase flgBase)
        {
            // Negative numbers give false and null. Otherwise the result is true whatever hdb
            // returns for the name, and an out-of-range number throws.
            if (seet_no < 0 || flag_no < 0)
            {
                flgBase = null;
                return false;
            }
            flgBase = hdb[seet_no].getFlagBaseObject(flag.cellData[seet_no][flag_no + sagaku][0][0]);
            return true;
        }
        /// <summary>
        /// フラグ内容取得(シート番号とフラグ名から相対で探す)
        /// </summary>
        /// <param name="seet_no"></param>
        /// <param name="flag_name"></param>
        /// <returns></returns>
        public bool getFlagBaseObject(int seet_no, string flag_name, out L2FlagBase flgBase)
        {
            // Only a negative sheet number fails; flag_name is passed to the store unchanged.
            if (seet_no < 0)
            {
                flgBase = null;
                return false;
            }
            flgBase = hdb[seet_no].getFlagBaseObject(flag_name);
            return true;
        }
        /// <summary>
		/// フラグボックスの条件判定処理
		/// </summary>
		/// <param name="flgbox"></param>
		/// <returns></returns>
		public bool checkFlagBox(L2FlagBox flgbox)
		{
            // The left term is read before the right, so on the first check a box sets up its left
            // side first.
            return checkFlagComparison(flgbox.getFlagValueL(), flgbox.getFlagValueR(), flgbox.comp);
		}

        /// <summary>
        /// フラグ演算子の条件判定処理
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
        private bool checkFlagComparison(short val1, short val2, COMPARISON comp)
        {
            // Any COMPARISON not listed falls through to false. Example: Less with 3 and 5 is
            // true, and GreaterEq with 3 and 5 is false.
            switch (comp)
            {
                case COMPARISON.Equal:
                    if (val1 == val2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Greater:
                    if (val1 > val2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.GreaterEq:
                    if (val1 >= val2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Less:
                    if (val1 < val2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.LessEq:
                    if (val1 <= val2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Not:
                    if (val1 != val2)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }
        
        /// <summary>
        /// 直接値入力のフラグボックス
        /// </summary>
        /// <param name="seet_no1"></param>
        /// <param name="flag_no1"></param>
        /// <param name="seet_no2"></param>
        /// <param name="flag_no2"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
		public bool directSetFlag(int seet_no1, int flag_no1, int seet_no2, int flag_no2, COMPARISON comp)
		{
			short val1 = 0;
			short val2 = 0;
			// Unlike L2FlagBox, this reads both values on every call without caching; a negative
			// sheet number again makes the flag number the literal value.
			try
			{
				if (seet_no1 < 0)
				{
					val1 = (short)flag_no1;
				}
				else
				{
					hdb[seet_no1].getData(flag.cellData[seet_no1][flag_no1 + sagaku][0][0], ref val1);
				}
				if (seet_no2 < 0)
				{
					val2 = (short)flag_no2;
				}
				else
				{
					hdb[seet_no2].getData(flag.cellData[seet_no2][flag_no2 + sagaku][0][0], ref val2);
				}

                return checkFlagComparison(val1, val2, comp);
            }
			catch (Exception e)
			{
				// Any exception, such as a sheet or flag number out of range, is logged here, and
				// the method returns false.
				UnityEngine.Debug.Log(e.Message);
				string ws, ws2, ws3, ws4;
				if (seet_no1 < 0)
				{
					ws = "-1";
					ws3 = "NON";
				}
				else
				{
					ws = flag.seetName[seet_no1];
					// The valid flag range is the row count minus the header, minus one: a sheet
					// with cellData length 10 reports 0 - 8.
					ws3 = "0 - " + (flag.cellData[seet_no1].Length - 2).ToString();
				}
				if (seet_no2 < 0)
				{
					ws2 = "-1";
					ws4 = "NON";
				}
				else
				{
					ws2 = flag.seetName[seet_no2];
					ws4 = "0 - " + (flag.cellData[seet_no2].Length - 2).ToString();
				}
				UnityEngine.Debug.Log("L2FlagErr SheetNo=[" + ws +
					"] FlagNo=" + flag_no1 +
					" SheetName=[" + ws2 +
					"] flag_no2=" + flag_no2 +
					" CMP=" + comp.ToString() +
					" Flag1EffNo=" + ws3 +
					" Flag2EffNo=" + ws4);
			}
			return false;
		}

		/// <summary>
		/// シートの名前から、シート番号への変換
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int getSeetNo(string name)
		{
			short val = 0;
			int seetNo = 0;
			// Looks for a flag called name in each sheet's store and returns the first sheet that
			// holds one; it does not compare sheet names, which SeetNametoNo does.
			for (seetNo = 0; seetNo < hdb.Length; seetNo++)
			{
				if (hdb[seetNo].getData(name, ref val) == true)
				{
					return seetNo;
				}
			}
			return -1;
		}
		/// <summary>
		/// フラグ名からフラグ番号の変換
		/// </summary>
		/// <param name="seetno"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public int getFlagNo(int seetno, string name)
		{
			// Scans from row 1 and returns row - 1, so a name on row 4 gives flag number 3. With
			// duplicate names the first wins, and -1 means not found.
			for (int i = 1; i < flag.rawNum[seetno]; i++)
			{
				if (flag.cellData[seetno][i][0][0] == name)
				{
					return i - 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// フラグの中身を取得
		/// </summary>
		/// <param name="seetno"></param>
		/// <param name="name"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool getFlag(int seetno, string name, ref short data)
		{
			if (hdb[seetno].getData(name, ref data) == true)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// フラグの中身を取得
		/// </summary>
		/// <param name="seetno"></param>
		/// <param name="flagno"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool getFlag(int seetno, int flagno, ref short data)
		{
			// The flag number selects row flagno + sagaku, and the name in that row is looked up
			// with data passed on to getData.
			if (hdb[seetno].getData(flag.cellData[seetno][flagno + sagaku][0][0], ref data) == true)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// フラグの値をセットする
		/// </summary>
		/// <param name="seet_no"></param>
		/// <param name="flag_no"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool setFlagData(int seet_no, int flag_no, short data)
		{
			// The numbered setters and resetters turn the number into the row's name first, so an
			// out-of-range flag_no throws instead of returning false.
			return hdb[seet_no].setFlagData(flag.cellData[seet_no][flag_no + sagaku][0][0], data);
		}
		/// <summary>
		/// フラグの値をセットする
		/// </summary>
		/// <param name="seet_no"></param>
		/// <param name="name"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool setFlagData(int seet_no, string name, short data)
		{
			return hdb[seet_no].setFlagData(name, data);
		}

		/// <summary>
		/// フラグの値をリセットする
		/// </summary>
		/// <param name="seet_no"></param>
		/// <param name="flag_no"></param>
		/// <returns></returns>
		public bool reSetFlagData(int seet_no, int flag_no)
		{
			return hdb[seet_no].reSetFlagData(flag.cellData[seet_no][flag_no + sagaku][0][0]);
		}
		/// <summary>
		/// フラグの値をリセットする
		/// </summary>
		/// <param name="seet_no"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool reSetFlagData(int seet_no, string name)
		{
			return hdb[seet_no].reSetFlagData(name);
		}

		/// <summary>
		///シート名からシートNOを獲得
		/// </summary>
		/// <param name="seetName"></param>
		/// <returns></returns>
		public int SeetNametoNo(string seetName)
		{
			// Exact string match over the first seetNum sheet names; -1 when none matches.
			for (int sn = 0; sn < flag.seetNum; sn++)
			{
				if (flag.seetName[sn] == seetName)
				{
					return sn;
				}
			}
			return -1;
		}
		/// <summary>
		///シートのセル数を獲得
		/// </summary>
		/// <param name="seetName"></param>
		/// <returns></returns>
		public int getSheetColumnNum(string seetName)
		{
			int seetno = SeetNametoNo(seetName);
			if (seetno > -1)
			{
				// Returns the store's FlagCounter; an unknown name passes SeetNametoNo's -1
				// straight through.
				return hdb[seetno].FlagCounter;
			}
			return seetno;
		}

		/// <summary>
		///シートのNOからシート名を獲得
		/// </summary>
		/// <param name="no"></param>
		/// <returns></returns>
		public string SeetNotoName(int no)
		{
			if ((no < 0) || (no >= flag.seetNum))
			{
				return null;//初期状態
			}
			else
			{
				return flag.seetName[no];
			}

		}

        #region フラグの演算系
        /// <summary>
        /// ２つのフラグの中身を比較（主にマップジャンプ時に使用）
        /// </summary>
        /// <param name="ret1"></param>
        /// <param name="ret2"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
        public bool compFlag(long ret1, long ret2, COMPARISON comp)
        {
            // Same tests as checkFlagComparison but on long values; a comparison not listed
            // returns false.
            switch (comp)
            {
                case COMPARISON.Equal:
                    if (ret1 == ret2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Greater:
                    if (ret1 > ret2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.GreaterEq:
                    if (ret1 >= ret2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Less:
                    if (ret1 < ret2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.LessEq:
                    if (ret1 <= ret2)
                    {
                        return true;
                    }
                    break;
                case COMPARISON.Not:
                    if (ret1 != ret2)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// フラグの計算処理
        /// </summary>
        /// <param name="dis"></param>
        /// <param name="src"></param>
        /// <param name="fc"></param>
        /// <returns></returns>
        public long calcuFlag(long dis, long src, FLAGCALC fc)
        {
            switch (fc)
            {
                case FLAGCALC.ADD:
                    dis += src;
                    break;
                case FLAGCALC.AND:
                    dis = dis & src;
                    break;
                case FLAGCALC.DEV:
                    // Division by zero yields 0 instead of throwing; otherwise the result
                    // truncates toward zero, so -7 / 2 gives -3.
                    if (src != 0)
                    {
                        dis = dis / src;
                    }
                    else
                    {
                        dis = 0;
                    }
                    break;
                case FLAGCALC.MUL:
                    dis = dis * src;
                    break;
                case FLAGCALC.NOT:
                    // NOT ignores dis and flips only the low 32 bits of src, because 0xffffffff is
                    // a 32-bit unsigned literal widened to long: src 5 gives 4294967290.
                    dis = src ^ 0xffffffff;
                    break;
                case FLAGCALC.OR:
                    dis = dis | src ;
                    break;
                case FLAGCALC.SUB:
                    dis -= src;
                    break;
                case FLAGCALC.XOR:
                    dis = dis ^ src;
                    break;
                case FLAGCALC.NON:
                    // NON assigns src outright, and any FLAGCALC not listed gives 0.
                    dis = src;
                    break;
                default:
                    dis = 0;
                    break;
            }
            return dis;
        }
        #endregion




        /// <summary>
        /// シート番号からセル名とフラグ値のリスト
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="dblist"></param>
        /// <returns></returns>
        public int getSheetData(int sheetNo, out List<L2FlagBase> dblist)
        {
            return getDirectDB(sheetNo, out dblist);
        }
        /// <summary>
        /// シート名からセル名とフラグ値のリスト
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="dblist"></param>
        /// <returns></returns>
        public int getSheetData(string sheetName, out List<L2FlagBase> dblist)
        {
            return getDirectDB(SeetNametoNo(sheetName), out dblist);
        }
        /// <summary>
        /// 共通内部の取り出してる大元シートの特定→フラグ値リスト
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <param name="dblist"></param>
        /// <returns></returns>
        private int getDirectDB(int sheetNo, out List<L2FlagBase> dblist)
        {
            // Out-of-range numbers, including -1 from an unknown sheet name, give -1 and a null
            // list; otherwise the store's FlagCounter and element list are returned.
            if (sheetNo >= 0 && sheetNo < flag.seetNum)
            {
                int ca = hdb[sheetNo].FlagCounter;
                dblist = hdb[sheetNo].element;
                return ca;
            }
            else
            {
                dblist = null;//初期状態

                return -1;
            }
        }

        public bool valuZeroClear(int sheetNo)
        {
            return valuZeroClearSUB(sheetNo);
        }

        public bool valuZeroClear(string sheetName)
        {
            return valuZeroClearSUB(SeetNametoNo(sheetName));
        }

        private bool valuZeroClearSUB(int sheetNo)
        {
            bool flg = true;
            // An out-of-range sheet number returns false and leaves every store untouched.
            if (sheetNo < 0 || sheetNo >= flag.seetNum)
            {
                flg = false;
            }
            else
            {
                hdb[sheetNo].valuZeroClear();
            }

            return flg;
        }

        public bool valuReset(int sheetNo)
        {
            return valuResetSUB(sheetNo);
        }

        public bool valuReset(string sheetName)
        {
            return valuResetSUB(SeetNametoNo(sheetName));
        }

        public bool valeResetAll()
        {
            int i;
            int max = hdb.Length;

            // The result for each sheet is ignored, so this always returns true.
            for (i = 0; i < max; i++)
            {
                valuResetSUB(i);
            }

            return true;
        }

        private bool valuResetSUB(int sheetNo)
        {
            bool flg = true;
            if (sheetNo < 0 || sheetNo >= flag.seetNum)
            {
                flg = false;
            }
            else
            {
                hdb[sheetNo].valuReset();
            }

            return flg;
        }

        public void allReset()
        {
            int i;
            // Resets every store like valeResetAll, but without the range check or a result.
            for (i = 0; i < hdb.Length; i++)
            {
                hdb[i].valuReset();
            }
        }

		public int flagSave(int point,ref byte[] databuffer)
		{
			int i;
			// Sheets are written in hdb order, and each saveFlags returns the offset after its
			// block; a load must walk the same sheets in the same order for the offsets to line
			// up.
			for (i = 0; i < hdb.Length; i++)
			{
                point=hdb[i].saveFlags(point,ref databuffer);
			}
			return point;
		}

        public int flagSave2(int point, ref byte[] databuffer)
        {
            int i;
            for (i = 0; i < hdb.Length; i++)
            {
                point = hdb[i].saveFlags(point, ref databuffer);
                // Two bytes of 237 follow each sheet's block; databuffer must have room for them,
                // or the write throws.
                databuffer[point] = 237;
                point++;
                databuffer[point] = 237;
                point++;

            }
            return point;
        }

        public int flagLoad(int point,ref byte[] databuffer)
		{
			int i;
			for (i = 0; i < hdb.Length; i++)
			{
                // Reads the sheets in the order flagSave writes them, and each loadFlags returns
                // the offset where the next sheet starts.
                point=hdb[i].loadFlags(point, ref databuffer);
            }
			return point;
		}

        public int flagLoad2(int point, ref byte[] databuffer)
        {
            int i;
            for (i = 0; i < hdb.Length; i++)
            {
                // point is passed by reference and also replaced by the return value, so the
                // returned offset is what carries on to the next sheet.
                point = hdb[i].loadFlags2(ref point, ref databuffer);
            }
            return point;
        }

		/// <summary>
		/// フラグ変数名から添え字を獲得
		/// </summary>
		/// <param name="sheetno"></param>
		/// <param name="IDname"></param>
		/// <returns></returns>
		public int getIDtoNo(int sheetno, string IDname)
		{
			// Unlike getFlagNo, this scans every row including header row 0 and returns the raw
			// row index, so a name on row 4 gives 4 rather than 3.
			for(int i= 0;i<flag.cellData[sheetno].Length;i++)
			{
				if(flag.cellData[sheetno][i][0][0] == IDname)
				{
					return i;
				}
			}
			return -1;
		}
    }

}
