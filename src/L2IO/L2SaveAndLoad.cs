/*
 * Reads and writes the game's persistent state: fifteen numbered save slots, an in-memory slot 15,
 * four small system byte files, an XML options file, key config files per layout, and optional key
 * files from a Keys folder. A slot save runs memSave, which writes a header, the flag system and
 * player, menu and item state into the shared memBffer. save then writes a mark, an int version,
 * an 8-byte tick seed and the angou output of that buffer. load and fileCheck reverse this, and
 * memLoad reads the fields back in exactly the same order. The system files use the same header
 * scheme through saveSystemFile and getSystemFile, and callers run the read* methods before
 * setSystemBuffers.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace L2IO
{
	/// <summary>
	/// Every save path works through instance fields rather than parameters. fileCheck, load and
	/// memSave all replace or overwrite the same memBffer, so a header scan through fileCheck
	/// discards what memSave left there, while memSaveFlag stays true.
	/// </summary>
	public class L2SaveAndLoad
	{
		//ヘッダーマークの文字列(17byte)
		private string BriretixL2VerMark = HeadMark.BriretixL2VerMark;
		/// <summary>
		/// Each header mark pairs a string and an int version taken from HeadMark. The constructor
		/// turns the string into UTF-16 bytes, which open the file, and the four BitConverter bytes
		/// of the version follow them.
		/// </summary>
		private int BriretixL2VerMark_version = HeadMark.BriretixL2VerMark_version;
		private byte[] BriretixL2VerMark_bytearray;

		/// <summary>
		/// SD1 to SD4 belong to the files named by system1data_name to system4data_name.
		/// saveSystemFile and getSystemFile choose the mark by comparing the file name, so any name
		/// outside these four is turned away before any I/O.
		/// </summary>
		private string BriretixL2SD1VM = HeadMark.BriretixL2SD1VM;
		private int BriretixL2SD1VM_version = HeadMark.BriretixL2SD1VM_version;
		private byte[] BriretixL2SD1VM_bytearray;

		private string BriretixL2SD2VM = HeadMark.BriretixL2SD2VM;
		private int BriretixL2SD2VM_version = HeadMark.BriretixL2SD2VM_version;
		private byte[] BriretixL2SD2VM_bytearray;

		private string BriretixL2SD3VM = HeadMark.BriretixL2SD3VM;
		private int BriretixL2SD3VM_version = HeadMark.BriretixL2SD3VM_version;
		private byte[] BriretixL2SD3VM_bytearray;

		private string BriretixL2SD4VM = HeadMark.BriretixL2SD4VM;
		private int BriretixL2SD4VM_version = HeadMark.BriretixL2SD4VM_version;
		private byte[] BriretixL2SD4VM_bytearray;

		/// <summary>
		/// File names inside the System folder: book bits (1), the ather_data slot bytes (2),
		/// book-open bits (3) and the zisseki bytes (4).
		/// </summary>
		private string system1data_name = HeadMark.system1data_name;
		private string system2data_name = HeadMark.system2data_name;
		private string system3data_name = HeadMark.system3data_name;
		private string system4data_name = HeadMark.system4data_name;

		/// <summary>
		/// Key file names looked up in the Keys folder. setSystemBuffers copies them into
		/// key_file_name in the order 1, 2, 4, and checkBuckersKey walks that array from its last
		/// entry backwards.
		/// </summary>
		private string backerskey_name_1 = HeadMark.backerskey_name_1;
		private string backerskey_name_2 = HeadMark.backerskey_name_2;
		private string backerskey_name_4 = HeadMark.backerskey_name_4;
		private string[] key_file_name;

		/// <summary>
		/// This array fixes the on-disk order of the menu pairs. memSave writes two bools per entry
		/// in this order and memLoad reads them back the same way, so inserting or reordering
		/// entries shifts every later field in existing saves.
		/// </summary>
		private L2Menu.MENUOBJECT[] slMenuObjectName = new L2Menu.MENUOBJECT[]{
			L2Menu.MENUOBJECT.text,
			L2Menu.MENUOBJECT.snap,
			L2Menu.MENUOBJECT.mantra,
			L2Menu.MENUOBJECT.music,
			L2Menu.MENUOBJECT.book,
			L2Menu.MENUOBJECT.report,
			L2Menu.MENUOBJECT.skull
		};

		/// <summary>
		/// The six cloth key slots inside ather_data. getClothKeyNum counts entries whose byte is
		/// 1, and useClothKey spends the first such entry in this order.
		/// </summary>
		private SystemData2[] sd2d = new SystemData2[]{
			SystemData2.Getclothkey0,
			SystemData2.Getclothkey1,
			SystemData2.Getclothkey2,
			SystemData2.Getclothkey3,
			SystemData2.Getclothkey4,
			SystemData2.Getclothkey5
		};

		#region 変数定義郡

		//盤外フラグ関係
		private L2Flag.L2FlagSystem fls;

		//暗号関係
		private L2Base.Angoukun angou;

		//インスタンス群
		private L2Base.L2System sys;

		//システムデータ
		private byte[] memBffer;
		/// <summary>
		/// memSaveFlag becomes true after the first memSave and is what lets memLoad(15) run.
		/// fileSaveFlag becomes true once any slot passes fileCheck or is written by save. After
		/// the constructor, neither is set back to false.
		/// </summary>
		private bool memSaveFlag;
		private bool fileSaveFlag;

		//本データ
		public  L2Menu.DataTitle[] datahead;
		/// <summary>
		/// memhead is the header of the in-memory slot 15. datahead holds slots 0 to 14;
		/// createDataHead and fileCheck fill it, and saveHader updates it.
		/// </summary>
		private L2Menu.DataTitle  memhead;

		/// <summary>
		/// Last error from a file operation. Most methods also hand it back through an out
		/// parameter, and getErr and getSaveLoadErr read it from here.
		/// </summary>
		private L2IOERR syserr;

		//読み込みのためのデータバッファ
		private float player_save_x;
		/// <summary>
		/// Position staged by setSaveBeforSet before a save. memSave writes these x and y values
		/// but takes z from the player's transform at save time.
		/// </summary>
		private float player_save_y;

		/// <summary>
		/// Location number stored as data_location_No in numbered slot headers. Slot 15 headers
		/// store the current scene number instead.
		/// </summary>
		private int player_save_loacation;

		/// <summary>
		/// pos and sceen are filled by memLoad and used by runLoad, which jumps there only while
		/// flash_load is true.
		/// </summary>
		private Vector3 pos;
		private int sceen;

		private bool flash_load;

		/// <summary>
		/// getConfigSystem replaces this whole instance when configsys.xml deserialises.
		/// createConfigSystem serialises whatever instance is held here, including the default one
		/// when nothing was read.
		/// </summary>
		private ConfigSystem configsystem;

		/// <summary>
		/// Set true once any book bit is known to be set. inportBookFlags and exportBookFlags raise
		/// it, and isBooksData reports it.
		/// </summary>
		private bool one_over_data;

		/// <summary>
		/// In both bit arrays, book id n lives in byte n / 8 at bit n % 8. The constructor sizes
		/// both from the 20book row count, while zisseki and ather_data get their sizes (128 and
		/// 100 bytes) from their read methods.
		/// </summary>
		private byte[] bookbit_data;
		private byte[] book_open_data;
		private byte[] zisseki;
		private byte[] ather_data;

		/// <summary>
		/// While true, saveSystemFile, save and the create branch of getConfigData write nothing
		/// and report CantWriteException. saveConfigData, createConfigSystem and writeText do not
		/// check it.
		/// </summary>
		private bool noSaveFlg;

		#endregion

		#region システムセーブロード郡

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="bufferSize">バッファサイズ</param>
		/// <param name="l2fs">盤外フラグ管理クラスのインスタンス</param>
		public L2SaveAndLoad(int bufferSize, L2Flag.L2FlagSystem l2fs, L2Base.L2System l2sys)
		{
			//インスタンスの切り替え
			this.fls = l2fs;
			this.sys = l2sys;
			// bufferSize fixes the first memBffer length, which bounds how much memSave can write.
			// load and fileCheck later replace the array with decoded file contents, whose length
			// can differ.
			memBffer = new byte[bufferSize];

			memSaveFlag = false;
			fileSaveFlag = false;
			flash_load = false;
			noSaveFlg = false;

			// Encoding.Unicode is little-endian UTF-16, two bytes per char, so a mark of n chars
			// takes 2n bytes at the start of each file. Every reader compares using the same
			// encoding.
			BriretixL2VerMark_bytearray = System.Text.Encoding.Unicode.GetBytes(BriretixL2VerMark);
			BriretixL2SD1VM_bytearray   = System.Text.Encoding.Unicode.GetBytes(BriretixL2SD1VM);
			BriretixL2SD2VM_bytearray   = System.Text.Encoding.Unicode.GetBytes(BriretixL2SD2VM);
			BriretixL2SD3VM_bytearray   = System.Text.Encoding.Unicode.GetBytes(BriretixL2SD3VM);
			BriretixL2SD4VM_bytearray   = System.Text.Encoding.Unicode.GetBytes(BriretixL2SD4VM);

			angou = new L2Base.Angoukun();

			// The folders are created before createDataHead scans the Save folder and before any
			// system file can be written.
			checkL2Directory();
			configsystem = new ConfigSystem();

			memhead = new L2Menu.DataTitle();

			// Fifteen numbered slots, 0 to 14. Index 15 is the in-memory slot, and its header
			// lives in memhead instead.
			datahead = new L2Menu.DataTitle[15];
			for (int i = 0; i < datahead.Length; i++)
			{
				datahead[i] = new L2Menu.DataTitle();
			}
			// createDataHead runs fileCheck on every slot, and each successful check replaces
			// memBffer. The buffer allocated above may therefore already be gone when the
			// constructor returns.
			createDataHead();

			System.Collections.Generic.List<L2Flag.L2FlagBase> fb = new System.Collections.Generic.List<L2Flag.L2FlagBase>();

			// One bit per 20book row plus a spare byte. For example, 233 rows give 233 / 8 + 1 =
			// 30 bytes, and an exact multiple such as 232 rows also gets 30.
			int len = l2sys.getSheetData("20book", out fb);
			len = (len / 8) + 1;

			this.bookbit_data = new byte[len];
			this.book_open_data = new byte[len];
		}

		public void setNoSaveMode(bool flg)
		{
			this.noSaveFlg = flg;
		}

		/// <summary>
		/// Thin wrapper over getConfigSystem. A missing configsys.xml comes back as
		/// FileNotFoundException without a dialog, so the caller decides what to show.
		/// </summary>
		public void initConfig(out L2IOERR err)
		{
			getConfigSystem(out err);
		}

		/// <summary>
		/// Fills bookbit_data from the first system file. On success the array is replaced by the
		/// decoded bytes, so its length then follows the file, not the constructor's sheet-based
		/// size.
		/// </summary>
		public void readBookBitData(out L2IOERR err)
		{
			if(!(getSystemFile(this.system1data_name, ref this.bookbit_data, out err)))
			{
				drawErrorCode(err);
			}
		}

		public void readBookOpenData(out L2IOERR err)
		{
			if(!(getSystemFile(this.system3data_name, ref this.book_open_data, out err)))
			{
				drawErrorCode(err);
			}
		}

		/// <summary>
		/// Always starts from a fresh 100-byte array. The default values applied to a missing file
		/// are written into this array too.
		/// </summary>
		public void readRewardFlagData(out L2IOERR err)
		{
			this.ather_data = new byte[100];
			if(!(getSystemFile(this.system2data_name, ref this.ather_data, out err)))
			{
				// A file whose mark does not match (err unknown) leaves its raw bytes here.
				if(err == L2IOERR.unknown) this.ather_data = new byte[100];
				// drawErrorCode shows nothing for Non, which is what a freshly created default
				// file reports, and shows err11 for unknown.
				drawErrorCode(err);
			}
		}

		/// <summary>
		/// Same pattern with a 128-byte zisseki array. A file without the SD4 mark leaves its raw
		/// leading bytes in the array, because getSystemFile copies them there.
		/// </summary>
		public void readAchievementFlagData(out L2IOERR err)
		{
			this.zisseki = new byte[128];
			if(!(getSystemFile(this.system4data_name, ref this.zisseki, out err)))
			{
				drawErrorCode(err);
			}
		}

		/// <summary>
		/// readRewardFlagData and readBookBitData must run first. This method applies resolution,
		/// quality and language from ather_data slots, applies any key file, writes system2 back
		/// and pushes the book bits into the 20book sheet flags.
		/// </summary>
		public void setSystemBuffers()
		{
			//メニュー全てのバッファデータ
			this.sys.setL2Resolution(this.readSystem2Data(SaveDataList.DisplaySizeStatus));
			this.sys.setQuality(readSystem2Data(SaveDataList.QualityStatus), true);
			this.sys.setNowLangage(this.readSystem2Data(SaveDataList.Language));

			// key_file_name is built only here. clearClothAndKeys calls checkBuckersKey, so it
			// depends on this method having run first.
			this.key_file_name = new string[3];
			this.key_file_name[0] = backerskey_name_1;
			this.key_file_name[1] = backerskey_name_2;
			this.key_file_name[2] = backerskey_name_4;
			this.checkBuckersKey();
			//↓ベタ書きしてるけど参照された時にvibration/等で一つのバイトを二つの領域から参照して矛盾が発生するため、たまたま整合が取れていた意味のないフラグは変更しないこと
			this.saveSystemFile2();

			// After this call the 20book sheet flags mirror bookbit_data, and isBooksData reflects
			// whether any loaded bit was set.
			this.exportBookFlags();
		}

		/// <summary>
		/// Maps each error code to a dialog key passed to sys.drawErrorDialoge. Non and
		/// PreFileNotFoundException show nothing; PreFileNotFoundException is what getBackersKey
		/// returns when a key file is absent.
		/// </summary>
		public void drawErrorCode(L2IOERR err)
		{
			switch(err)
			{
				case L2IOERR.Non:
					break;
				case L2IOERR.DirectoryNotFoundException:
					sys.drawErrorDialoge("error","err1");
					break;
				case L2IOERR.DriveNotFoundException:
					sys.drawErrorDialoge("error","err2");
					break;
				case L2IOERR.EndOfStreamException:
					sys.drawErrorDialoge("error","err3");
					break;
				case L2IOERR.FileLoadException:
					sys.drawErrorDialoge("error","err4");
					break;
				case L2IOERR.FileNotFoundException:
					sys.drawErrorDialoge("error","err5");
					break;
				case L2IOERR.PathTooLongException:
					sys.drawErrorDialoge("error","err6");
					break;
				case L2IOERR.IsolatedStorageException:
					sys.drawErrorDialoge("error","err7");
					break;
				case L2IOERR.FileBrokenException:
					sys.drawErrorDialoge("error","err8");
					break;
				case L2IOERR.IOException:
					sys.drawErrorDialoge("error","err9");
					break;
				case L2IOERR.TamperingWithData:
					sys.drawErrorDialoge("error","err10");
					break;
				case L2IOERR.unknown:
					sys.drawErrorDialoge("error","err11");
					break;
				case L2IOERR.PreFileNotFoundException:
					break;
				case L2IOERR.CantWriteException:
					// The no-save dialog is shown only when noSaveFlg is false at the moment of
					// this call.
					if(!this.noSaveFlg)sys.drawErrorDialoge("error","errC13");
					break;

			}
		}

		/// <summary>
		/// Tries the key files from the last name to the first, checking slot 20 before each one.
		/// Once a file succeeds, slot 20 becomes 1 and the remaining names are skipped, so one call
		/// applies at most one key file. A later call reads the files again only after slot 20 has
		/// been cleared.
		/// </summary>
		private void checkBuckersKey()
		{
			//バッカーズキーが使われているかどうか
			for(int i = this.key_file_name.Length - 1; i >= 0; i --)
			{
				//まだ使われていない
				if(this.readSystem2Data(20) == 0)
				{
					//キーファイル読み込み、判定
					L2IOERR err;
					byte no;
					// no is byte 256 of the decoded key file. The values 1, 2 and 4 grant one, two
					// and four cloth keys. Any other value still sets slots 10 and 20 but grants
					// no key.
					if(this.getBackersKey(this.key_file_name[i], out no, out err))
					{
						//キーファイルが正しく、
						//中身のBackヘ登録
						this.writeSystem2Data(10, no);

						this.writeSystem2Data(20, 1);

						//フラグの設定：基本値はOFFが入っているので、１をセットする
						//なので、最初からリモコン式着替えになることはない
						switch(no)
						{
							// Each addClosthKey call rewrites slot 10 with the count of keys at
							// value 1, so the key byte stored above is replaced. On a profile with
							// no keys, no = 4 leaves a count of 4 there.
							case 1:
								this.addClosthKey(0);
								break;
							case 2:
								this.addClosthKey(0);
								this.addClosthKey(1);
								break;
							case 4:
								this.addClosthKey(0);
								this.addClosthKey(1);
								this.addClosthKey(2);
								this.addClosthKey(3);
								break;
							default:
								break;
						}
					}
					else
					{
						// A missing key file gives PreFileNotFoundException, which drawErrorCode
						// ignores, so an absent key file produces no dialog.
						this.drawErrorCode(err);
					}
				}
			}
		}

		/// <summary>
		/// Zeroes all six keys and slots 0 to 9, 12, 20 and 10, then runs checkBuckersKey again.
		/// Because slot 20 is now 0, the key files are read again and their keys re-granted before
		/// system2 is saved.
		/// </summary>
		public void clearClothAndKeys()
		{
			//各着替え用キーフラグOFF
			this.writeSystem2Data((int)SystemData2.Getclothkey0, 0);
			this.writeSystem2Data((int)SystemData2.Getclothkey1, 0);
			this.writeSystem2Data((int)SystemData2.Getclothkey2, 0);
			this.writeSystem2Data((int)SystemData2.Getclothkey3, 0);
			this.writeSystem2Data((int)SystemData2.Getclothkey4, 0);
			this.writeSystem2Data((int)SystemData2.Getclothkey5, 0);

			//キー効果設定フラグOFF
			this.writeSystem2Data(0, 0);
			this.writeSystem2Data(1, 0);
			this.writeSystem2Data(2, 0);
			this.writeSystem2Data(3, 0);
			this.writeSystem2Data(4, 0);
			this.writeSystem2Data(5, 0);
			this.writeSystem2Data(6, 0);
			this.writeSystem2Data(7, 0);
			this.writeSystem2Data(8, 0);
			this.writeSystem2Data(9, 0);

			//着替えモード設定OFF
			this.writeSystem2Data(12, 0);

			this.writeSystem2Data(20, 0);
			this.writeSystem2Data(10, 0);

			//fairyモードOFF
			this.writeSystem2Data(0, 0);
			this.writeSystem2Data(0, 0);
			this.writeSystem2Data(0, 0);

			//初期状態のキーのみの設定
			this.checkBuckersKey();

			this.saveSystemFile2();
		}

		/// <summary>
		/// Only raises a key from 0 to 1; a key already at 1, or spent at 2, is left as it is. A no
		/// outside 0 to 5 changes no key but still recounts slot 10. Example: keys {1,2,0,0,0,0}
		/// with no = 2 become {1,2,1,0,0,0}, and slot 10 becomes 2.
		/// </summary>
		public void addClosthKey(int no)
		{
			switch(no)
			{
				case 0:
					if(this.readSystem2Data((int)SystemData2.Getclothkey0) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey0, 1);
					}
					break;
				case 1:
					if(this.readSystem2Data((int)SystemData2.Getclothkey1) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey1, 1);
					}
					break;
				case 2:
					if(this.readSystem2Data((int)SystemData2.Getclothkey2) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey2, 1);
					}
					break;
				case 3:
					if(this.readSystem2Data((int)SystemData2.Getclothkey3) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey3, 1);
					}
					break;
				case 4:
					if(this.readSystem2Data((int)SystemData2.Getclothkey4) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey4, 1);
					}
					break;
				case 5:
					if(this.readSystem2Data((int)SystemData2.Getclothkey5) == 0)
					{
						this.writeSystem2Data((int)SystemData2.Getclothkey5, 1);
					}
					break;
			}

			this.writeSystem2Data(10, this.getClothKeyNum());
		}

		/// <summary>
		/// Counts only keys whose byte is exactly 1, so spent keys (2) are left out. With six slots
		/// the result is at most 6.
		/// </summary>
		public byte getClothKeyNum()
		{
			int i;
			byte ret = 0;

			for(i = 0; i < this.sd2d.Length; i ++)
			{
				if(this.getClothKeyNum_sub(this.sd2d[i]))
				{
					ret ++;
				}
			}

			return ret;
		}

		private bool getClothKeyNum_sub(SystemData2 data)
		{
			if(this.readSystem2Data((int)data) == 1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Spends the first available key in sd2d order by setting it to 2 and recounting slot 10.
		/// Returns false, with nothing changed, when no key is at 1.
		/// </summary>
		public bool useClothKey()
		{
			for(int i = 0; i < this.sd2d.Length; i ++)
			{
				if(this.getClothKeyNum_sub(this.sd2d[i]))
				{
					//データを持っていれば、使用状態にする
					this.writeSystem2Data((int)this.sd2d[i], 2);
					this.writeSystem2Data(10, this.getClothKeyNum());
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the bit for id_no, then runs the completion check. Example: id_no 13 sets byte 1,
		/// bit 5 (mask 0x20). id_no must be below 8 times bookbit_data.Length, or the index throws.
		/// </summary>
		public void inportBookFlags(int id_no)
		{
			System.Collections.Generic.List<L2Flag.L2FlagBase> p = new System.Collections.Generic.List<L2Flag.L2FlagBase>();
			int len = this.sys.getSheetData("20book", out p);
			this.one_over_data = true;
			this.bookbit_data[id_no / 8] |= (byte)(1 << (id_no & 7));

			//コンプリートチェック
			this.checkCompleteBookDatas();
		}

		/// <summary>
		/// Same bit update without the completion check; inportAllBookFlag uses it for bulk import.
		/// </summary>
		private void inportBookFlags2(int id_no)
		{
			System.Collections.Generic.List<L2Flag.L2FlagBase> p = new System.Collections.Generic.List<L2Flag.L2FlagBase>();
			int len = this.sys.getSheetData("20book", out p);
			this.one_over_data = true;
			this.bookbit_data[id_no / 8] |= (byte)(1 << (id_no & 7));
		}

		/// <summary>
		/// Copies every 20book flag with a positive value into bookbit_data. This method only sets
		/// bits, never clears them, and no completion check or file save follows.
		/// </summary>
		public void inportAllBookFlag()
		{
			short value = 0;
			System.Collections.Generic.List<L2Flag.L2FlagBase> dic = new System.Collections.Generic.List<L2Flag.L2FlagBase>();
			int rownum = this.sys.getSheetData("20book", out dic);

			int i;
			int n = this.sys.SeetNametoNo("20book");
			for(i = 0; i < rownum; i ++)
			{
				this.sys.getFlag(n, i, ref value);
				if(value > 0)
				{
					this.inportBookFlags2(i);
				}
			}
		}

		/// <summary>
		/// Requires bytes 0 to 27 fully set (ids 0 to 223). In byte 28 the mask 0xbf requires ids
		/// 224 to 229 and 231, but not 230. Byte 29 bit 0 (id 232) is also required, so
		/// bookbit_data must hold at least 30 bytes.
		/// </summary>
		public bool isCompleteBookDatas()
		{
			int i = 0;
			for(; i <= 27; i ++)
			{
				if((this.bookbit_data[i] & 0xff) != 0xff)
				{
					//全てのデータを取得していない
					return false;
				}
			}

			if((this.bookbit_data[i] & 0xbf) != 0xbf)
			{
				//全てのデータを取得していない
				return false;
			}
			i++;

			if((this.bookbit_data[i] & 1) != 1)
			{
				//全てのデータを取得していない
				return false;
			}

			return true;
		}

		/// <summary>
		/// Calls openAchivement on every call while the set is complete, not only the first time.
		/// </summary>
		public void checkCompleteBookDatas()
		{
			if(this.isCompleteBookDatas())
			{
				//achi
				this.sys.getL2SystemCore().openAchivement(AchivementManager.ACH_ID.ACH_C4_CATALOGUE, true);
			}
		}

		/// <summary>
		/// Reverse of inportAllBookFlag: each row's flagValue is set to 0 or 1 from its bit.
		/// Example: bookbit_data[1] = 0x20 gives row 13 the value 1 and rows 8 to 12, 14 and 15 the
		/// value 0. An empty sheet clears one_over_data, but a sheet whose bits are all zero leaves
		/// its earlier value.
		/// </summary>
		public void exportBookFlags()
		{
			int i;
			System.Collections.Generic.List<L2Flag.L2FlagBase> p = new System.Collections.Generic.List<L2Flag.L2FlagBase>();
			int len = this.sys.getSheetData("20book", out p);
			if(len < 1)
			{
				//データが参照できなかった、エラー？
				this.one_over_data = false;
			}
			else
			{
				for(i = 0; i < len; i ++)
				{
					p[i].flagValue = (short)((this.bookbit_data[i / 8] >> (i & 7)) & 1);
					if(p[i].flagValue > 0)
					{
						this.one_over_data = true;
					}
				}
			}
		}

		public bool isBooksData()
		{
			return this.one_over_data;
		}
		#endregion

		#region ファイル群

		//各保存パスの作成
		public string getL2SaveDirectory()
		{
			// Save holds the numbered slot files, System the four encoded byte files, Config the
			// XML settings and Keys the optional key files, all under Unity's persistentDataPath.
			return UnityEngine.Application.persistentDataPath + "/Save";

		}
		//各保存パスの作成
		public string getL2SystemDirectory()
		{
			return UnityEngine.Application.persistentDataPath + "/System";
		}
		//各保存パスの作成
		public string getL2ConfigDirectory()
		{
			return UnityEngine.Application.persistentDataPath + "/Config";
		}

		//バッカーズキーの参照パス
		public string getBuckersKeyDirectory()
		{
			return UnityEngine.Application.persistentDataPath + "/Keys";
		}

		//保存フォルダがあるかないか調査
		public void checkL2Directory()
		{
			// Directory.CreateDirectory also creates missing parent folders, and the Exists checks
			// skip folders already present. Any failure is only printed, so later reads and writes
			// report their own DirectoryNotFoundException.
			try
			{
				string path;
				//フォルダの有無
				path = this.getL2SystemDirectory();
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
				//フォルダの有無
				path = this.getL2SaveDirectory();
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
				//フォルダの有無
				path = this.getL2ConfigDirectory();
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}

				path = this.getBuckersKeyDirectory();
				//フォルダの有無
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
			}
			catch(System.Exception err)
			{
				//エラー処理
				this.sys.L2Print(err.Message);
			}
		}

		/// <summary>
		/// Slot indices used directly in this class: 0 to 9 and 12 are cleared by
		/// clearClothAndKeys, 10 holds the key count, 13 to 15 default to 100, 18 is set from the
		/// system language and 20 marks an applied key file. ather_data must have been allocated by
		/// readRewardFlagData, and an index outside the array throws.
		/// </summary>
		public void writeSystem2Data(int no, byte data)
		{
			this.ather_data[no] = data;
		}
	
		public byte readSystem2Data(int no)
		{
			return this.ather_data[no];
		}

		/// <summary>
		/// Each wrapper saves one system file and shows a dialog on failure. memSave calls the
		/// first three on every save.
		/// </summary>
		public void saveSystemFile1()
		{
			L2IOERR err;
			if(!(this.saveSystemFile(this.system1data_name, ref this.bookbit_data, out err)))
			{
				drawErrorCode(err);
			}
		}

		public void saveSystemFile2()
		{
			L2IOERR err;
			if(!(this.saveSystemFile(this.system2data_name, ref this.ather_data, out err)))
			{
				drawErrorCode(err);
			}
		}

		public void saveSystemFile3()
		{
			L2IOERR err;
			if(!(this.saveSystemFile(this.system3data_name, ref this.book_open_data, out err)))
			{
				drawErrorCode(err);
			}
		}

		/// <summary>
		/// Byte accessors for zisseki, which readAchievementFlagData allocates. saveZissekiFile
		/// writes it as the fourth system file, and memSave does not call it.
		/// </summary>
		public void writeZissekiData(int no, byte data)
		{
			this.zisseki[no] = data;
		}
	
		public byte readZissekiData(int no)
		{
			return this.zisseki[no];
		}

		public void saveZissekiFile()
		{
			L2IOERR err;
			if(!(this.saveSystemFile(this.system4data_name, ref this.zisseki, out err)))
			{
				drawErrorCode(err);
			}
		}

		/// <summary>
		/// バッカーズキーファイルを読み込む
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="keys">キーの種類</param>
		/// <param name="err">エラー内容</param>
		/// <returns></returns>
		public bool getBackersKey(string filename, out byte keys, out L2IOERR err)
		{
			// Reads the whole key file, decodes it with a fixed seed and takes byte 256 as the key
			// kind. An absent file gives PreFileNotFoundException. An empty file returns false
			// with err still unknown, and a null decode gives TamperingWithData.
			bool ret = false;

			keys = 0;

			this.syserr = err = L2IOERR.unknown;

			//システムデータのパスを取得
			string path = this.getBuckersKeyDirectory() + "/" + filename;

			//ファイルの有無
			if(File.Exists(path))
			{
				// FileNotFoundException has no clause of its own here, so a file removed after the
				// Exists check lands in the IOException clause. The specific IO clauses must stay
				// above IOException, their base class, or compilation fails.
				try
				{
					FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
					FileInfo info = new FileInfo(path);
					//ファイルサイズバイト配列
					Byte[] readbyte = new Byte[info.Length];

					int length = fs.Read(readbyte, 0, readbyte.Length);
					if(this.checkFileData(fs, length))
					{
						//処理の中断
						return false;
					}

					fs.Close();

					//復号
					this.angou.createAngouKey(2565963);
					Byte[] mybyte = this.angou.hukugou(readbyte);

					if(mybyte == null)
					{
						this.syserr = err = L2IOERR.TamperingWithData;
						ret = false;
					}
					else
					{
						keys = mybyte[256];
						this.syserr = err = L2IOERR.Non;
						ret = true;
					}
				}
				catch(DirectoryNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DirectoryNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = err = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = err = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = err = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = err = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
			}
			else
			{
				this.syserr = err = L2IOERR.PreFileNotFoundException;
			}

			return ret;
		}

		//そのデータ構造に書かれている情報
		public bool saveSystemFile(string filname, ref byte[] data, out L2IOERR err)
		{
			// Writes the mark, the BitConverter version bytes, the 8-byte seed and the encoded
			// data as one block. A file name other than the four system names returns false while
			// err stays Non, which drawErrorCode treats as no error.
			bool ret = false;

			//セーブが禁止されているとき
			if(this.noSaveFlg)
			{
				this.syserr = err = L2IOERR.CantWriteException;
				return ret;
			}

			this.syserr = err = L2IOERR.Non;

			//システムデータのパスを取得
			string path = this.getL2SystemDirectory() + "/" + filname;

			byte[] marker, marker_v;
			if(filname == this.system1data_name)
			{
				marker = this.BriretixL2SD1VM_bytearray;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD1VM_version);
			}
			else if(filname == this.system2data_name)
			{
				marker = this.BriretixL2SD2VM_bytearray;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD2VM_version);
			}
			else if(filname == this.system3data_name)
			{
				marker = this.BriretixL2SD3VM_bytearray;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD3VM_version);
			}
			else if(filname == this.system4data_name)
			{
				marker = this.BriretixL2SD4VM_bytearray;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD4VM_version);
			}
			else
			{
				marker = null;
				marker_v = null;
				return false;
			}


			try
			{
				// FileMode.Create replaces any existing file with that name.
				FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);

				// The seed is DateTime.Now.Ticks and is stored unencoded after the version. Each
				// write therefore uses a new seed, and getSystemFile rebuilds it from the file.
				// For an n-char mark the payload starts at 2n + 12; a 10-char mark puts it at
				// offset 32.
				long Akey = System.DateTime.Now.Ticks;

				//暗号変数群を初期化(毎回違う作業キーと暗号キーに置き換わる)
				this.angou.createAngouKey(Akey);

				byte[] angoudata = this.angou.angou(data);

				//ヘッダー結合
				marker = L2Base.L2Math.mergeByteArray(marker, marker_v);

				//暗号を書き込む
				byte[] angou_key = System.BitConverter.GetBytes(Akey);
				marker = L2Base.L2Math.mergeByteArray(marker, angou_key);

				// The header is built in two merges and then put in front of the encoded data. The
				// order mark, version, seed must match the order the readers skip.
				angoudata = L2Base.L2Math.mergeByteArray(marker, angoudata);

				fs.Write(angoudata, 0, angoudata.Length);
				fs.Close();

				this.syserr = err = L2IOERR.Non;
				ret = true;
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DirectoryNotFoundException;
				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DriveNotFoundException;
				sys.L2Print(dnfe.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = err = L2IOERR.FileLoadException;
				sys.L2Print(fle.Message);
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = err = L2IOERR.PathTooLongException;
				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = err = L2IOERR.IsolatedStorageException;
				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = err = L2IOERR.IOException;
				sys.L2Print(ioe.Message);
			}

			return ret;
		}

		/// <summary>
		/// 読み込んだサイズの確認
		/// </summary>
		/// <param name="fs"></param>
		/// <param name="length"></param>
		/// <returns>true=不正な状態 false=正常</returns>
		private bool checkFileData(FileStream fs, long length) 
		{
			// A read of zero bytes counts as a broken file, and this method closes the stream for
			// the caller. A short read of one byte or more passes.
			if(length < 1)
			{
				fs.Close();
				return true;
			}

			return false;
		}

		//そのデータ構造に書かれている情報
		public bool getSystemFile(string filname, ref byte[] data, out L2IOERR err)
		{
			// err starts as unknown, so every early return without a specific error reports
			// unknown. That includes a foreign header and a zero-byte read.
			this.syserr = err = L2IOERR.unknown;

			FileStream fs;

			//システムデータのパスを取得
			string path = this.getL2SystemDirectory() + "/" + filname;

			bool ret = false;

			byte[] marker, marker_v;
			int marker_version;

			byte[] angoukey = new byte[8];

			if(filname == this.system1data_name)
			{
				marker = this.BriretixL2SD1VM_bytearray;
				marker_version = this.BriretixL2SD1VM_version;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD1VM_version);
			}
			else if(filname == this.system2data_name)
			{
				marker = this.BriretixL2SD2VM_bytearray;
				marker_version = this.BriretixL2SD2VM_version;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD2VM_version);
			}
			else if(filname == this.system3data_name)
			{
				marker = this.BriretixL2SD3VM_bytearray;
				marker_version = this.BriretixL2SD3VM_version;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD3VM_version);
			}
			else if(filname == this.system4data_name)
			{
				marker = this.BriretixL2SD4VM_bytearray;
				marker_version = this.BriretixL2SD4VM_version;
				marker_v = System.BitConverter.GetBytes(this.BriretixL2SD4VM_version);
			}
			else
			{
				marker = null;
				marker_v = null;
				marker_version = 0;
				return false;
			}

			//ファイルの有無
			if(File.Exists(path))
			{
				try
				{
					fs = new FileStream(path, FileMode.Open, FileAccess.Read);

					//ファイルサイズの取得
					int datasize;

					FileInfo info = new FileInfo(path);//ファイル2
					// Payload size is the file length minus the mark, 4 version bytes and 8 seed
					// bytes, clamped at 0. Example: a 146-byte file with a 34-byte mark leaves 146
					// - 46 = 100 bytes.
					datasize = (int)(info.Length - (marker.Length + marker_v.Length + 8));
					if(datasize < 0) datasize = 0;

					//ファイルデータ格納バイト配列
					Byte[] readbyte = new Byte[datasize];
					//Mark確認用のバイト配列
					Byte[] checkbyte = new Byte[marker.Length];

					int length = fs.Read(checkbyte, 0, marker.Length);
					if(this.checkFileData(fs, length))
					{
						return false;
					}

					// The bytes read and the expected mark are both decoded as UTF-16 and compared
					// as strings.
					string str1 = System.Text.Encoding.Unicode.GetString(checkbyte);
					string str2 = System.Text.Encoding.Unicode.GetString(marker);

					if(str1 == str2)
					{
						//Version確認用のバイト配列
						Byte[] marker_version_readbyte = new Byte[marker_v.Length];
						length = fs.Read(marker_version_readbyte, 0, marker_v.Length);
						if(this.checkFileData(fs, length))
						{
							return false;
						}
						// The version is read to move past its four bytes; getSystemFile does not
						// compare it with anything.
						marker_version = System.BitConverter.ToInt32(marker_version_readbyte, 0);

						length = fs.Read(angoukey, 0, 8);
						if(this.checkFileData(fs, length))
						{
							return false;
						}
					}
					else
					{
						// A file without the mark is read again from its start straight into data,
						// up to data's length. The method then returns false with err still
						// unknown, and readRewardFlagData relies on that.
						fs.Close();
						fs = new FileStream(path, FileMode.Open, FileAccess.Read);
						length = fs.Read(data, 0, data.Length);
						fs.Close();
						return false;
					}

					length = fs.Read(readbyte, 0, datasize);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
					// ToInt64 rebuilds the seed from the 8 stored bytes, reversing GetBytes(long)
					// in saveSystemFile.
					this.angou.createAngouKey(BitConverter.ToInt64(angoukey, 0));

					byte[] checkdata = this.angou.hukugou(readbyte);
					fs.Close();

					if(checkdata != null)
					{
						// On success the caller's array reference is replaced by the decoded
						// array, so its length becomes the decoded length.
						data = checkdata;
						ret = true;

						this.syserr = err = L2IOERR.Non;
					}
					else
					{
						ret = false;

						this.syserr = err = L2IOERR.TamperingWithData;	
					}
				}
				catch(DirectoryNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DirectoryNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(EndOfStreamException eose)
				{
					this.syserr = err = L2IOERR.EndOfStreamException;

					sys.L2Print(eose.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = err = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(FileNotFoundException fnfe)
				{
					// A FileNotFoundException whose message contains .dat is recorded but not
					// printed.
					int i = fnfe.Message.IndexOf(".dat");
					this.syserr = err = L2IOERR.FileNotFoundException;

					//セーブファイルの無し表示は行わない
					if(i < 0)
					{
						sys.L2Print(fnfe.Message);
					}
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = err = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = err = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = err = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
			}
			else
			{
				//データ内容初期化
				for(int i = 0; i < data.Length; i ++)
				{
					data[i] = 0;
				}

				// A missing system2 file gets defaults: slots 13 to 15 become 100, and slot 18
				// follows Application.systemLanguage (Japanese 0, any Chinese variant 2, anything
				// else 1). data must hold at least 19 bytes.
				if(filname == this.system2data_name)
				{
					data[13] = 100;
					data[14] = 100;
					data[15] = 100;
					if(Application.systemLanguage == SystemLanguage.Japanese)
					{
						//日本語
						data[18] = 0;
					}
					else if(Application.systemLanguage == SystemLanguage.ChineseSimplified ||
						Application.systemLanguage == SystemLanguage.ChineseTraditional ||
						Application.systemLanguage == SystemLanguage.Chinese)
					{
						//中国語
						data[18] = 2;
					}
					else
					{
						//その他
						data[18] = 1;
					}
				}

				// The defaults are written at once, but the method still returns false. err then
				// carries saveSystemFile's result, Non when the write worked, so callers show no
				// dialog on a first run.
				this.saveSystemFile(filname, ref data, out err);
			}

			return ret;
		}

		/// <summary>
		/// オプションコンフィグファイルの呼び出し
		/// </summary>
		/// <param name="err"></param>
		public void getConfigSystem(out L2IOERR err)
		{
			// A missing file reports FileNotFoundException without a dialog. Malformed XML makes
			// XmlSerializer throw InvalidOperationException, which is reported as
			// FileBrokenException.
			string path = this.getL2ConfigDirectory() + "/configsys.xml";

			this.syserr = err = L2IOERR.Non;

			//ファイルの有無
			if(File.Exists(path))
			{
				try
				{
					System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ConfigSystem));
					//読み込むファイルを開く
					StreamReader sr = new StreamReader(path, new System.Text.UTF8Encoding(false));

					//XMLファイルから読み込み、逆シリアル化する
					try
					{
						// The inner finally closes the reader even when deserialisation throws,
						// before the outer catch runs.
						this.configsystem = (ConfigSystem)xs.Deserialize(sr);
					}
					finally
					{
						//ファイルを閉じる
						sr.Close();
					}

					//キーコンフィグバージョンが切り替わっていたら削除
					if(this.configsystem.keyConfigver != 2)
					{
						// A keyConfigver other than 2 deletes keyconfig.xml and rewrites
						// configsys.xml with version 2. File.Delete does not throw for an absent
						// file, and numbered keyconfigN.xml files are not touched.
						string path2 = this.getL2ConfigDirectory();
						path2 += "/keyconfig.xml";
						File.Delete(path2);
						this.configsystem.keyConfigver = 2;

						System.Xml.Serialization.XmlSerializer xs2 = new System.Xml.Serialization.XmlSerializer(typeof(ConfigSystem));
						//書き込むファイルを開く（UTF-8 BOM無し）
						StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
						//シリアル化し、XMLファイルに保存する
						xs2.Serialize(sw, this.configsystem);
						//ファイルを閉じる
						sw.Close();
					}
				}
				catch(DirectoryNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DirectoryNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = err = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = err = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = err = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = err = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
				catch(InvalidOperationException ioe2)
				{
					this.syserr = err = L2IOERR.FileBrokenException;

					sys.L2Print(ioe2.Message);
				}
			}
			else
			{
				this.syserr = err = L2IOERR.FileNotFoundException;

				//タイトル画面で表示するのでここでは行わない
			}
		}

		/// <summary>
		/// オプションズを初期化
		/// </summary>
		/// <param name="err"></param>
		public void deleteConfigSystemFiles(out L2IOERR err)
		{
			// Deletes configsys.xml and keyconfig.xml. File.Delete treats an absent file as no
			// error, so err stays Non unless the folder or path fails.
			this.syserr = err = L2IOERR.Non;

			try
			{
				string path = this.getL2ConfigDirectory() + "/configsys.xml";
				File.Delete(path);

				path = this.getL2ConfigDirectory() + "/keyconfig.xml";
				File.Delete(path);
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DirectoryNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DriveNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = err = L2IOERR.FileLoadException;

				sys.L2Print(fle.Message);
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = err = L2IOERR.PathTooLongException;

				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = err = L2IOERR.IsolatedStorageException;

				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = err = L2IOERR.IOException;

				sys.L2Print(ioe.Message);
			}

		}

		/// <summary>
		/// ファイルを作成
		/// </summary>
		/// <param name="err"></param>
		/// <returns>err値</returns>
		public void createConfigSystem(out L2IOERR err)
		{
			// Writes the current configsystem with keyConfigver forced to 2, overwriting any
			// existing file because append is false.
			string path = this.getL2ConfigDirectory() + "/configsys.xml";

			this.syserr = err = L2IOERR.Non;

			try
			{
				this.configsystem.keyConfigver = 2;

				System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ConfigSystem));

				//書き込むファイルを開く（UTF-8 BOM無し）
				StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));

				//シリアル化し、XMLファイルに保存する
				xs.Serialize(sw, this.configsystem);

				//ファイルを閉じる
				sw.Close();
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DirectoryNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DriveNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = err =  L2IOERR.FileLoadException;

				sys.L2Print(fle.Message);
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = err = L2IOERR.PathTooLongException;

				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = err = L2IOERR.IsolatedStorageException;

				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = err = L2IOERR.IOException;

				sys.L2Print(ioe.Message);
			}
		}

		/// <summary>
		/// キーコンフィグデータ読込
		/// </summary>
		public void getConfigData()
		{
			// Reports only through syserr. Layout 0 uses keyconfig.xml and layout n uses
			// keyconfign.xml, so 3 gives keyconfig3.xml. An existing file is deserialised into
			// sys; a missing one is created from sys's current key data unless no-save mode is on.
			this.syserr = L2IOERR.Non;

			//キーコンフィグパスの取得
			string path;

			if(this.sys.getSystemKeyNo() == 0)
			{
				path = this.getL2ConfigDirectory();
				path += "/keyconfig.xml";
			}
			else
			{
				path = this.getL2ConfigDirectory();
				path += "/keyconfig" + this.sys.getSystemKeyNo() + ".xml";
			}

			if(File.Exists(path))
			{
				try
				{
					System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(L2Base.KeyCodeData[]));
					//読み込むファイルを開く
					StreamReader sr = new StreamReader(path, new System.Text.UTF8Encoding(false));
					//XMLファイルから読み込み、逆シリアル化する
					L2Base.KeyCodeData[] d = (L2Base.KeyCodeData[])xs.Deserialize(sr);
					//ファイルを閉じる
					sr.Close();
					this.sys.setKeyCodeData(d);
				}
				catch(DirectoryNotFoundException dnfe)
				{
					this.syserr = L2IOERR.DirectoryNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
			}
			else
			{
				L2Base.KeyCodeData[] d = this.sys.getKeyCodeData();

				//セーブ禁止状態では作らない
				if(this.noSaveFlg)
				{
					this.syserr = L2IOERR.CantWriteException;
					return;
				}

				try
				{
					System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(L2Base.KeyCodeData[]));
					//書き込むファイルを開く（UTF-8 BOM無し）
					StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
					//シリアル化し、XMLファイルに保存する
					xs.Serialize(sw, d);
					//ファイルを閉じる
					sw.Close();
				}
				catch(DirectoryNotFoundException dnfe)
				{
					this.syserr = L2IOERR.DirectoryNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
			}
		}

		/// <summary>
		/// コンフィグファイルを保存する
		/// </summary>
		public void saveConfigData()
		{
			// Same path rule as getConfigData. It always writes, and any error is left in syserr
			// only.
			this.syserr = L2IOERR.Non;

			//キーコンフィグパスの取得
			string path;
			if(this.sys.getSystemKeyNo() == 0)
			{
				path = this.getL2ConfigDirectory();
				path += "/keyconfig.xml";
			}
			else
			{
				path = this.getL2ConfigDirectory();
				path += "/keyconfig" + this.sys.getSystemKeyNo() + ".xml";
			}

			//書き込み用の配列
			L2Base.KeyCodeData[] d = this.sys.getKeyCodeData();
			try
			{
				System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(L2Base.KeyCodeData[]));
				//書き込むファイルを開く（UTF-8 BOM無し）
				StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
				//シリアル化し、XMLファイルに保存する
				xs.Serialize(sw, d);
				//ファイルを閉じる
				sw.Close();
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = L2IOERR.DirectoryNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = L2IOERR.DriveNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = L2IOERR.FileLoadException;

				sys.L2Print(fle.Message);
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = L2IOERR.PathTooLongException;

				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = L2IOERR.IsolatedStorageException;

				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = L2IOERR.IOException;

				sys.L2Print(ioe.Message);
			}
		}


		/// <summary>
		/// セーブデータの更新
		/// </summary>
		public void createDataHead()
		{
			// A slot that fails fileCheck is marked empty. A slot that passes gets its header from
			// the file through loadHader, and any passing slot sets fileSaveFlag.
			for(int i = 0; i < 15; i ++)
			{
				L2IOERR err;

				if(!this.fileCheck(i, out err))
				{
					//データがない
					this.datahead[i].isData = false;
				}
				else
				{
					this.fileSaveFlag = true;
				}
			}
		}

		/// <summary>
		/// Returns the live array, so callers see later header changes made by saveHader and
		/// fileCheck.
		/// </summary>
		public L2Menu.DataTitle[] getDataTitles()
		{
			return datahead;
		}

		//ゲームスタートした後の、仮セーブロードとして用意する
		public bool memSave(int field_no=15)
		{
			// Always returns true. field_no 15 fills memhead, and 0 to 14 fill datahead[field_no].
			bool ret = true;

			// buffsize is the write cursor: each dataToByteArray call writes at it and returns the
			// next offset. memLoad must read the same fields in the same order and with the same
			// types.
			int buffsize = 0;
			//セーブ時点の時刻をセット
			this.saveHader(field_no, ref buffsize);

			//フラグシステムを保存する
			buffsize = this.fls.flagSave(buffsize, ref this.memBffer);



			//プレイヤーのポジションとレベルとHP、ゲーム内時間を保存
			buffsize = L2Base.L2Math.dataToByteArray(this.player_save_x, ref this.memBffer, buffsize);
			// x and y come from setSaveBeforSet, while z is read from the live player.
			// setSaveBeforSet has to run before a save for the stored x and y to be current.
			buffsize = L2Base.L2Math.dataToByteArray(this.player_save_y, ref this.memBffer, buffsize);

			buffsize = L2Base.L2Math.dataToByteArray(sys.getPlayer().transform.position.z, ref this.memBffer, buffsize);

			//祭壇データ
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getL2SystemCore().SceaneNo, ref this.memBffer, buffsize);

			// Weight, max coin, gold, level, HP and EXP are stored as ints, cast from whatever the
			// getters return.
			buffsize = L2Base.L2Math.dataToByteArray((int)(this.sys.getItemNum("Weight")), ref this.memBffer, buffsize);

			//最大所持貫数
			buffsize = L2Base.L2Math.dataToByteArray((int)(this.sys.getMaxCoin()), ref this.memBffer, buffsize);
			//所持貫数
			buffsize = L2Base.L2Math.dataToByteArray((int)(this.sys.getItemNum("Gold")), ref this.memBffer, buffsize);


			//プレイヤー側が参照するEXP情報
			buffsize = L2Base.L2Math.dataToByteArray ((int)(this.sys.getPlayerLeve()), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray ((int)(this.sys.getSaveHpData()), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray ((int)(this.sys.getSaveExpData()), ref this.memBffer, buffsize);


			//さんすくリット
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getMantraEq(), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getSkullRead(), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getReportRead(), ref this.memBffer, buffsize);


			//夫婦エルプッタ
			L2Menu.XELPTTERDATA[] xe_d = this.sys.getXelptterData();
			// Exactly 500 entries are written whatever the array's length, and memLoad reads back
			// the same 500, so getXelptterData must return at least 500. A null sheet name is
			// written as the literal dmy, so the name comes back non-null.
			for(int member_n = 0; member_n < 500; member_n ++)
			{
				//シート名
				if(xe_d[member_n].sheet_name == null)
				{
					buffsize = L2Base.L2Math.dataToByteArray("dmy", ref this.memBffer, buffsize);
				}
				else
				{
					buffsize = L2Base.L2Math.dataToByteArray(xe_d[member_n].sheet_name, ref this.memBffer, buffsize);
				}

				//プレイ時間
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[member_n].play_time_h, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[member_n].play_time_m, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[member_n].play_time_s, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.dataToByteArray(xe_d[member_n].readflag, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray((int)(xe_d[member_n].wait_count), ref this.memBffer, buffsize);

				//読み込んだBIT
				buffsize = L2Base.L2Math.dataToByteArray((int)(xe_d[member_n].bit_flag), ref this.memBffer, buffsize);
			}


			//ギミックスタック
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getXeleptterStuckCount(), ref this.memBffer, buffsize);

			//新隠し扉、回収ソフトのデータ
			//セーブソフトフラグ
			bool[][] b_v = this.sys.getSoftLiveDataFlag();

			// The jagged bool arrays are written row by row without lengths. memLoad therefore
			// needs getSoftLiveDataFlag to have the same shape at load time.
			for(int x = 0; x < b_v.Length; x ++)
			{
				for(int y = 0; y < b_v[x].Length; y ++)
				{
					buffsize = L2Base.L2Math.dataToByteArray(b_v[x][y], ref this.memBffer, buffsize);
				}
			}

			//今プレイ中のソフト
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.isNowSoftSet(), ref this.memBffer, buffsize);

			//回収ソフト取得数
			int i;
			bool b_int1, b_int2;
			for(i = 0; i < this.slMenuObjectName.Length; i ++)
			{
				this.sys.getMenuLiveSL(this.slMenuObjectName[i], out b_int1, out b_int2);
				buffsize = L2Base.L2Math.dataToByteArray(b_int1, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(b_int2, ref this.memBffer, buffsize);
			}



			//着せ替えマネージャー
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getNowCharNo(), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getNowClothesNo(), ref this.memBffer, buffsize);



			//Beepデータ
			int[] k;
			// Three soft-live int arrays, each written without a length prefix, followed by the
			// holy flag.
			for(i = 0; i < 3; i ++)
			{
				k = this.sys.getSoftLiveData(i);
				for(int j = 0; j < k.Length; j ++)
				{
					buffsize = L2Base.L2Math.dataToByteArray(k[j], ref this.memBffer, buffsize);
				}
			}
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getHolyLive(), ref this.memBffer, buffsize);




			//装備郡
			bool[] equip = this.sys.getItemEquipBuffer();

			for(i = 0; i < equip.Length; i ++)
			{
				buffsize = L2Base.L2Math.dataToByteArray(equip[i], ref this.memBffer, buffsize);
			}

			//mainWeapon
			int w = (int)(this.sys.getMainWeapon());
			// Weapon and item enums are written as ints and cast back in memLoad, so renumbering
			// an enum changes what old saves mean.
			buffsize = L2Base.L2Math.dataToByteArray(w, ref this.memBffer, buffsize);
			//subWeapon
			w = (int)(this.sys.getSubWeapon());
			buffsize = L2Base.L2Math.dataToByteArray(w, ref this.memBffer, buffsize);
			//useItem
			w = (int)(this.sys.getUseItem());
			buffsize = L2Base.L2Math.dataToByteArray(w, ref this.memBffer, buffsize);
			//言語
			w = this.sys.getNowLangageNo();
			buffsize = L2Base.L2Math.dataToByteArray(w, ref this.memBffer, buffsize);




			//ブンショウデーモン
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getBunsyouSireal(), ref this.memBffer, buffsize);
			L2Menu.BUNSYOEMON[] bmn = this.sys.getAllBunsyouemonData();
			// The field order in each entry must match memLoad exactly. kataribe_text is written
			// element by element with no count, so its length at load must equal its length at
			// save.
			for(int n = 0; n < bmn.Length; n ++)
			{
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].id, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].field_no, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].name_sheet, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].name_id, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].race_name, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].place_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].bg_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].main_sheet, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].main_id, ref this.memBffer, buffsize);

				for(i = 0; i < bmn[n].kataribe_text.Length; i ++)
				{
					buffsize = L2Base.L2Math.dataToByteArray(bmn[n].kataribe_text[i], ref this.memBffer, buffsize);
				}

				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].next, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].parent, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[n].sireal_no, ref this.memBffer, buffsize);
			}

			//夫婦エルプッタ訪問フラグの退避
			xe_d = this.sys.getXelptterOneBufferData();
			// A second xelptter array is written with no count after the bunsyou entries, so its
			// length must match at load time.
			for(i = 0; i < xe_d.Length; i ++)
			{
				//シート名
				if(xe_d[i].sheet_name == null)
				{
					buffsize = L2Base.L2Math.dataToByteArray("dmy", ref this.memBffer, buffsize);
				}
				else
				{
					buffsize = L2Base.L2Math.dataToByteArray(xe_d[i].sheet_name, ref this.memBffer, buffsize);
				}

				//プレイ時間
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[i].play_time_h, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[i].play_time_m, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(xe_d[i].play_time_s, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.dataToByteArray(xe_d[i].readflag, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray((int)(xe_d[i].wait_count), ref this.memBffer, buffsize);

				//読み込んだBIT
				buffsize = L2Base.L2Math.dataToByteArray((int)(xe_d[i].bit_flag), ref this.memBffer, buffsize);
			}

			// view_id and view_sheet_name are added in a second pass over the same bunsyou
			// entries, so they come after everything above.
			for(i = 0; i < bmn.Length; i ++)
			{
				buffsize = L2Base.L2Math.dataToByteArray(bmn[i].view_id, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.dataToByteArray(bmn[i].view_sheet_name, ref this.memBffer, buffsize);
			}

			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getStartBunsyouemon(), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getPointBunsyouemon(), ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.dataToByteArray(this.sys.getEndBunsyouemon(), ref this.memBffer, buffsize);


			// Every save, in memory or to a slot, also writes system files 1 to 3 (book bits,
			// ather_data slots, book-open bits). zisseki is not included.
			this.saveSystemFile1();
			this.saveSystemFile2();
			this.saveSystemFile3();

			// This is set even for slot saves. memLoad(15) then reads whatever memBffer holds: the
			// last memSave output, until a fileCheck or load replaces it.
			this.memSaveFlag = true;

			return ret;
		}

		//バッファからヘッダーデータを読み込む
		private void loadHader(int file_no, ref int point)
		{
			// Reads the 13 header fields in saveHader's order, into memhead for slot 15 and into
			// datahead[file_no] otherwise. point starts at 0 and ends at the first byte of the
			// flag data.
			if(file_no == 15)
			{
				//フラグ解放
				point = L2Base.L2Math.byteArrayToData(out this.memhead.isData, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.seconds, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.minutes, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.hours, ref this.memBffer, point);

				point = L2Base.L2Math.byteArrayToData(out this.memhead.data_location_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.charctor_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.clothes_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_year, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_month, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_day, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_hour, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_minute, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.memhead.time_second, ref this.memBffer, point);
			}
			else
			{
				//フラグ解放
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].isData, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].seconds, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].minutes, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].hours, ref this.memBffer, point);

				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].data_location_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].charctor_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].clothes_No, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_year, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_month, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_day, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_hour, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_minute, ref this.memBffer, point);
				point = L2Base.L2Math.byteArrayToData(out this.datahead[file_no].time_second, ref this.memBffer, point);
			}
		}


		public bool memLoad(int file_no=15)
		{
			bool ret = true;

			// Slot 15 loads only after a memSave in this session. Numbered slots skip the check
			// because load has just put the decoded file into memBffer.
			if(!this.memSaveFlag && file_no == 15)
			{
				return false;
			}

			int i, j;

			//戻り値バッファ
			int buffsize = 0;

			//ヘッダーデータ
			this.loadHader(file_no, ref buffsize);

			//フラグ系
			buffsize = this.fls.flagLoad(buffsize, ref this.memBffer);
			//盤外フラグのアイテムへの反映
			this.sys.loadInitFlagToItem();

			//位置のロード
			buffsize = L2Base.L2Math.byteArrayToData(out this.pos.x, ref this.memBffer, buffsize);
			// pos and sceen are only staged here; runLoad performs the jump.
			buffsize = L2Base.L2Math.byteArrayToData(out this.pos.y, ref this.memBffer, buffsize);
			buffsize = L2Base.L2Math.byteArrayToData(out this.pos.z, ref this.memBffer, buffsize);
			//祭壇データ
			buffsize = L2Base.L2Math.byteArrayToData(out this.sceen, ref this.memBffer, buffsize);
			//Weightバッファ
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			//最大所持貫数情報
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			// Every int must be read even when it is not applied, because the cursor has to pass
			// it to reach the next field.
			sys.setMaxCoin(i);
			//所持貫情報
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);

			//プレイヤーのレベル、HP、EXP
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setLoadPlayerLevel(i);
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setLoadHpData(i);
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setLoadExpData(i);

			//さんすくリット
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setMantraEq(i);
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setSkullRead(i);
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			sys.setReportRead(i);


			//夫婦エルプッタ
			bool b, r;
			L2Menu.XELPTTERDATA[] memxe = this.sys.getXelptterData();
			// Same fixed 500 entries and field order as memSave. The dmy placeholder comes back as
			// the sheet name.
			for(int member_n = 0; member_n < 500; member_n ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].sheet_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].play_time_h, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].play_time_m, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].play_time_s, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].readflag, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].wait_count, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[member_n].bit_flag, ref this.memBffer, buffsize);
			}

			//ギミックスタック
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setXeleptterStuckCount(i);

			//新隠し扉、回収ソフトのデータ
			//セーブソフトフラグ
			bool[][] bo = this.sys.getSoftLiveDataFlag();

			// Each bool goes both into the array from getSoftLiveDataFlag and through setSoftLive.
			for(i = 0; i < bo.Length; i ++)
			{
				for(j = 0; j < bo[i].Length; j ++)
				{
					buffsize = L2Base.L2Math.byteArrayToData(out bo[i][j], ref this.memBffer, buffsize);
					this.sys.setSoftLive(i, j, bo[i][j]);
				}
			}

			//今プレイ中のソフト
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setSoftSet(i);

			//回収ソフト取得数
			for(i = 0; i < this.slMenuObjectName.Length; i ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out b, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out r, ref this.memBffer, buffsize);
				this.sys.setMenuLiveSL(this.slMenuObjectName[i], b, r);
			}

			//着せ替えマネージャー
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setNowCharNo(i);

			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setNowClothesNo(i);



			//Beepデータ
			int[] k = new int[this.sys.getSoftLiveData(0).Length];
			// Values are read into k, which is sized from array 0, and passed to setSoftLiveData
			// for each of the three arrays. The inner count comes from getSoftLiveData(i), so it
			// follows the lengths at load time.
			int v;
			for(i = 0; i < 3; i ++)
			{
				for(j = 0; j < this.sys.getSoftLiveData(i).Length; j ++)
				{
					buffsize = L2Base.L2Math.byteArrayToData(out v, ref this.memBffer, buffsize);
					k[j] = v;
				}
				this.sys.setSoftLiveData(i, k);
			}
			buffsize = L2Base.L2Math.byteArrayToData(out b, ref this.memBffer, buffsize);
			this.sys.setHolyLive(b);




			//装備郡
			bool[] equip = this.sys.getItemEquipBuffer();

			for(i = 0; i < equip.Length; i ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out equip[i], ref this.memBffer, buffsize);
			}
			// The equip array is filled in place and then handed back through setItemEquipBuffer.
			this.sys.setItemEquipBuffer(equip);

			//mainWeapon
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setMainWeapon((L2Hit.MAINWEAPON)i);
			//subWeapon
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setSubWeapon((L2Hit.SUBWEAPON)i);
			//useItem
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setUseItem((L2Hit.USEITEM)i);
			//言語
			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);



			//ブンショウデーモン
			uint bunsyou;
			buffsize = L2Base.L2Math.byteArrayToData(out bunsyou, ref this.memBffer, buffsize);
			this.sys.setBunsyouSireal(bunsyou);

			L2Menu.BUNSYOEMON[] b_v_save = this.sys.getAllBunsyouemonData();
			for(int n = 0; n < b_v_save.Length; n ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].id, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].field_no, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].name_sheet, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].name_id, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].race_name, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].place_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].bg_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].main_sheet, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].main_id, ref this.memBffer, buffsize);

				for(j = 0; j < b_v_save[n].kataribe_text.Length; j ++)
				{
					buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].kataribe_text[j], ref this.memBffer, buffsize);
				}

				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].next, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].parent, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[n].sireal_no, ref this.memBffer, buffsize);
			}

			//夫婦エルプッタ訪問フラグの退避
			memxe = this.sys.getXelptterOneBufferData();
			for(j = 0; j < memxe.Length; j ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].sheet_name, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].play_time_h, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].play_time_m, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].play_time_s, ref this.memBffer, buffsize);

				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].readflag, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].wait_count, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out memxe[j].bit_flag, ref this.memBffer, buffsize);
			}

			for(j = 0; j < b_v_save.Length; j ++)
			{
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[j].view_id, ref this.memBffer, buffsize);
				buffsize = L2Base.L2Math.byteArrayToData(out b_v_save[j].view_sheet_name, ref this.memBffer, buffsize);
			}


			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setStartBunsyouemon(i);

			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setPointBunsyouemon(i);

			buffsize = L2Base.L2Math.byteArrayToData(out i, ref this.memBffer, buffsize);
			this.sys.setEndBunsyouemon(i);

			// The four fairy flags in the 00system sheet are cleared on every load, whatever they
			// were at save time.
			this.sys.setFlagData(this.sys.SeetNametoNo("00system"), "fairy1On", (short)0);
			this.sys.setFlagData(this.sys.SeetNametoNo("00system"), "fairy2On", (short)0);
			this.sys.setFlagData(this.sys.SeetNametoNo("00system"), "fairy3On", (short)0);
			this.sys.setFlagData(this.sys.SeetNametoNo("00system"), "fairy4On", (short)0);

			//プレイヤーの着せ替えなど、見た目系を復旧
			this.sys.setSystemDataToClothFlag();


			//古いゲームデータの着せ替えなど、フラグに照らし合わせると、不整合が発生するため、補正処理
			i = this.sys.getNowClothesNo();
			// A clothes number above 1 maps to cloth box i - 2. Example: clothes 3 checks box 1
			// and falls back to 0 if that box is not owned. Numbers 0 and 1 are kept as they are.
			if(i > 1 && !this.sys.getClothBox(i - 2))
			{
				this.sys.setNowClothesNo(0);
			}

			//プレイヤーエラーが出るためここで作った
			if(sys.getPlayer() == null)
			{
				// With no player object yet, a pending equip check is flagged for later; otherwise
				// the equipment is checked at once.
				sys.setPlayerEqCheck(true);
			}
			else
			{
				sys.getPlayer().checkEquipItem();
			}

			//ブンショウデーモンの調査
			this.sys.salvageBunsyou();

			//アンクジュエルの調査
			this.sys.salvageAnkjwel();

			//データロードが成功すれば、読み込み完了フラグON
			this.flash_load = true;

			return ret;
		}
		//ヘッダーデータをバッファに書き込む
		private void saveHader(int file_no, ref int point)
		{
			// Writes the same 13 fields loadHader reads and updates memhead or datahead[file_no]
			// as it goes. Play time comes from getPlayTImes, and each clock field reads
			// DateTime.Now separately.
			L2Base.PLAYTIMES memtimes = this.sys.getPlayTImes();

			//ファイルデータから作られるヘッダー群を操作
			if(file_no == 15)
			{
				this.memhead.isData = true;
				point = L2Base.L2Math.dataToByteArray(this.memhead.isData, ref this.memBffer, point);

				this.memhead.seconds = memtimes.playtime_s;
				point = L2Base.L2Math.dataToByteArray(this.memhead.seconds, ref this.memBffer, point);
				this.memhead.minutes = memtimes.playtime_m;
				point = L2Base.L2Math.dataToByteArray(this.memhead.minutes, ref this.memBffer, point);
				this.memhead.hours = memtimes.playtime_h;
				point = L2Base.L2Math.dataToByteArray(this.memhead.hours, ref this.memBffer, point);

				this.memhead.data_location_No = this.sys.getL2SystemCore().SceaneNo;
				point = L2Base.L2Math.dataToByteArray(this.memhead.data_location_No, ref this.memBffer, point);
				this.memhead.charctor_No = this.sys.getNowCharNo();
				point = L2Base.L2Math.dataToByteArray(this.memhead.charctor_No, ref this.memBffer, point);
				this.memhead.clothes_No = this.sys.getNowClothesNo();
				point = L2Base.L2Math.dataToByteArray(this.memhead.clothes_No, ref this.memBffer, point);
				this.memhead.time_year =	System.DateTime.Now.Year;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_year, ref this.memBffer, point);
				this.memhead.time_month = System.DateTime.Now.Month;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_month, ref this.memBffer, point);
				this.memhead.time_day = System.DateTime.Now.Day;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_day, ref this.memBffer, point);
				this.memhead.time_hour = System.DateTime.Now.Hour;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_hour, ref this.memBffer, point);
				this.memhead.time_minute = System.DateTime.Now.Minute;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_minute, ref this.memBffer, point);
				this.memhead.time_second = System.DateTime.Now.Second;
				point = L2Base.L2Math.dataToByteArray(this.memhead.time_second, ref this.memBffer, point);
			}
			else
			{
				//ファイルデータから作られるヘッダー群を操作
				this.datahead[file_no].isData = true;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].isData, ref this.memBffer, point);

				this.datahead[file_no].seconds = memtimes.playtime_s;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].seconds, ref this.memBffer, point);
				this.datahead[file_no].minutes = memtimes.playtime_m;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].minutes, ref this.memBffer, point);
				this.datahead[file_no].hours = memtimes.playtime_h;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].hours, ref this.memBffer, point);

				// Numbered slots store the location from setSaveBeforSet, while slot 15 stores the
				// current scene number.
				this.datahead[file_no].data_location_No = this.player_save_loacation;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].data_location_No, ref this.memBffer, point);
				this.datahead[file_no].charctor_No = this.sys.getNowCharNo();
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].charctor_No, ref this.memBffer, point);
				this.datahead[file_no].clothes_No = this.sys.getNowClothesNo();
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].clothes_No, ref this.memBffer, point);
				this.datahead[file_no].time_year =	System.DateTime.Now.Year;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_year, ref this.memBffer, point);
				this.datahead[file_no].time_month = System.DateTime.Now.Month;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_month, ref this.memBffer, point);
				this.datahead[file_no].time_day = System.DateTime.Now.Day;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_day, ref this.memBffer, point);
				this.datahead[file_no].time_hour = System.DateTime.Now.Hour;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_hour, ref this.memBffer, point);
				this.datahead[file_no].time_minute = System.DateTime.Now.Minute;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_minute, ref this.memBffer, point);
				this.datahead[file_no].time_second = System.DateTime.Now.Second;
				point = L2Base.L2Math.dataToByteArray(this.datahead[file_no].time_second, ref this.memBffer, point);
			}
		}

		/// <summary>
		/// セーブ関数
		/// </summary>
		/// <param name="file_no"></param>
		/// <returns></returns>
		public bool dataSave(int file_no)
		{
			// Wraps save and shows the error dialog on failure; the error also stays in syserr.
			bool ret = save(file_no, out this.syserr);
			if(!ret)
			{
				//エラーの表示
				this.drawErrorCode(this.syserr);
			}

			return ret;
		}

		//指定ファイルへのセーブ
		public bool save(int file_no, out L2IOERR err)
		{
			byte[] marker, marker_v;

			bool ret = false;

			//セーブ禁止状態では、作らない
			if(this.noSaveFlg)
			{
				this.syserr = err = L2IOERR.CantWriteException;
				return ret;
			}

			// The slot file is named from file_no under the Save folder, so file_no 3 gives a name
			// ending in _3.dat.
			string path = this.getL2SaveDirectory() + "/Lamulana2_" + file_no + ".dat";

			//バッファ格納
			ret = this.memSave(file_no);

			if(ret)
			{
				this.sys.checkTimeDataFlag();
			}

			marker = this.BriretixL2VerMark_bytearray;
			marker_v = System.BitConverter.GetBytes(this.BriretixL2VerMark_version);

			if(ret)
			{
				try
				{
					FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);

					long Akey = System.DateTime.Now.Ticks;

					//暗号変数群を初期化(毎回違う作業キーと暗号キーに置き換わる)
					this.angou.createAngouKey(Akey);

					// The whole memBffer is encoded, not just the part memSave filled, so the file
					// size follows the buffer's length. After a load, that length is the decoded
					// file's length.
					byte[] angoudata = this.angou.angou(this.memBffer);

					//ヘッダー結合
					marker = L2Base.L2Math.mergeByteArray(marker, marker_v);

					//暗号を書き込む
					byte[] angou_key = System.BitConverter.GetBytes(Akey);
					marker = L2Base.L2Math.mergeByteArray(marker, angou_key);

					angoudata = L2Base.L2Math.mergeByteArray(marker, angoudata);

					fs.Write(angoudata, 0, angoudata.Length);
					fs.Close();
					this.syserr = err = L2IOERR.Non;
					ret = true;
					this.fileSaveFlag = true;
				}
				catch(DirectoryNotFoundException dnfe)
				{
					// Here the message is printed only when it contains .dat, the opposite of the
					// test in the FileNotFoundException handlers.
					int i = dnfe.Message.IndexOf(".dat");
					this.syserr = err = L2IOERR.DirectoryNotFoundException;
					if(i > -1)
					{
						sys.L2Print(dnfe.Message);
					}
				}
				catch(DriveNotFoundException dnfe)
				{
					this.syserr = err = L2IOERR.DriveNotFoundException;

					sys.L2Print(dnfe.Message);
				}
				catch(FileLoadException fle)
				{
					this.syserr = err = L2IOERR.FileLoadException;

					sys.L2Print(fle.Message);
				}
				catch(PathTooLongException ptle)
				{
					this.syserr = err = L2IOERR.PathTooLongException;

					sys.L2Print(ptle.Message);
				}
				catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
				{
					this.syserr = err = L2IOERR.IsolatedStorageException;

					sys.L2Print(ise.Message);
				}
				catch(IOException ioe)
				{
					this.syserr = err = L2IOERR.IOException;

					sys.L2Print(ioe.Message);
				}
			}
			else
			{
				this.syserr = err = L2IOERR.FileBrokenException;
			}

			return ret;
		}

		/// <summary>
		/// ファイルのロード
		/// </summary>
		/// <param name="file_no"></param>
		/// <returns></returns>
		public bool dataLoad(int file_no)
		{
			// Wraps load and shows the error dialog on failure; the error also stays in syserr.
			bool ret = load(file_no, out this.syserr);
			if(!ret)
			{
				//エラーの表示
				this.drawErrorCode(this.syserr);
			}

			return ret;
		}

		//指定ファイルのロード
		//どんなデータヘッダーがあるかどうかは不明
		public bool load(int file_no, out L2IOERR err)
		{
			// Unknown covers a foreign header and any version other than 1 or 2; both return false
			// without a more specific code.
			this.syserr = err = L2IOERR.unknown;

			FileStream fs;
			long length;

			int version;

			byte[] marker, marker_v;
			byte[] angoukey = new byte[8];

			bool ret = false;

			string path = this.getL2SaveDirectory() + "/Lamulana2_" + file_no + ".dat";

			if(!File.Exists(path))
			{
				this.syserr = err = L2IOERR.FileNotFoundException;
				return false;
			}

			marker = this.BriretixL2VerMark_bytearray;
			version = this.BriretixL2VerMark_version;
			marker_v = System.BitConverter.GetBytes(this.BriretixL2VerMark_version);

			try
			{
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);

				//ファイルサイズの取得
				int datasize;

				FileInfo info = new FileInfo(path);//ファイル2
				datasize = (int)(info.Length - (marker.Length + marker_v.Length + 8));
				if(datasize < 0) datasize = 0;

				//ファイルデータ格納バイト配列
				Byte[] readbyte = new Byte[datasize];
				//Mark確認用のバイト配列
				Byte[] checkbyte = new Byte[marker.Length];

				length = fs.Read(checkbyte, 0, marker.Length);
				if(this.checkFileData(fs, length))
				{
					return false;
				}

				string str1 = System.Text.Encoding.Unicode.GetString(checkbyte);
				string str2 = System.Text.Encoding.Unicode.GetString(marker);

				if(str1 == str2)
				{
					//Version確認用のバイト配列
					Byte[] marker_version_readbyte = new Byte[marker_v.Length];
					length = fs.Read(marker_version_readbyte, 0, marker_v.Length);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
					version = System.BitConverter.ToInt32(marker_version_readbyte, 0);

					//暗号キーの復号
					length = fs.Read(angoukey, 0, 8);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
				}
				else
				{
					fs.Close();
					return false;
				}

				// Only versions 1 and 2 are decoded, and both share one field layout in memLoad.
				if(version == 1 || version == 2)
				{
					//本データ
					length = fs.Read(readbyte, 0, readbyte.Length);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
					this.angou.createAngouKey(BitConverter.ToInt64(angoukey, 0));
					// memBffer is replaced here. A null result from hukugou is reported as
					// TamperingWithData and leaves memBffer as it was.
					byte[] checkdata = this.angou.hukugou(readbyte);

					fs.Close();

					if(checkdata == null)
					{
						this.syserr = err = L2IOERR.TamperingWithData;
						return false;
					}
					// The decoded bytes become memBffer before memLoad reads them. A numbered-slot
					// load therefore also changes what memLoad(15) would read.
					this.memBffer = checkdata;

					//データロードが終わったら
					ret = this.memLoad(file_no);
					if(ret)
					{
						this.syserr = err = L2IOERR.Non;
					}
					else
					{
						this.syserr = err = L2IOERR.FileBrokenException;
					}
				}
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DirectoryNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DriveNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(EndOfStreamException eose)
			{
				this.syserr = err = L2IOERR.EndOfStreamException;

				sys.L2Print(eose.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = err = L2IOERR.FileLoadException;

				sys.L2Print(fle.Message);
			}
			catch(FileNotFoundException fnfe)
			{
				this.syserr = err = L2IOERR.FileNotFoundException;

				sys.L2Print(fnfe.Message);
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = err = L2IOERR.PathTooLongException;

				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = err = L2IOERR.IsolatedStorageException;

				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = err = L2IOERR.IOException;

				sys.L2Print(ioe.Message);
			}

			return ret;
		}

		public void runLoad()
		{
			// Applies the staged position and scene once, then clears flash_load. A second call
			// does nothing until the next memLoad.
			if(this.flash_load)
			{
				sys.getL2SystemCore().setJumpPositionForLoad(ref this.pos);
				sys.getL2SystemCore().quickLoadJump(this.sceen, false, true);

				this.flash_load = false;
			}
		}

		public bool isLoadBuffinData()
		{
			return this.flash_load;
		}

		//ファイルの更新チェック
		public bool fileCheck(int file_no, out L2IOERR err)
		{
			// Reads a slot file only far enough to fill its header. A marked file is fully decoded
			// into memBffer and its header parsed. A file without the mark is copied raw into
			// memBffer, its first bytes are parsed as a header, and the method still returns true.
			this.syserr = err = L2IOERR.unknown;

			FileStream fs;
			int length;
			int version;

			byte[] marker, marker_v;
			byte[] angoukey = new byte[8];

			bool ret = false;

			string path = this.getL2SaveDirectory() + "/Lamulana2_" + file_no + ".dat";

			if(!File.Exists(path))
			{
				this.syserr = err =  L2IOERR.FileNotFoundException;
				return false;
			}

			marker = this.BriretixL2VerMark_bytearray;
			version = this.BriretixL2VerMark_version;
			marker_v = System.BitConverter.GetBytes(this.BriretixL2VerMark_version);
			int pointcount = 0;
			try
			{
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);

				//ファイルサイズの取得
				int datasize;

				FileInfo info = new FileInfo(path);//ファイル2
				datasize = (int)(info.Length - (marker.Length + marker_v.Length + 8));
				if(datasize < 0) datasize = 0;

				//ファイルデータ格納バイト配列
				Byte[] readbyte = new Byte[datasize];
				//Mark確認用のバイト配列
				Byte[] checkbyte = new Byte[marker.Length];

				length = fs.Read(checkbyte, 0, marker.Length);
				if(this.checkFileData(fs, length))
				{
					return false;
				}

				string str1 = System.Text.Encoding.Unicode.GetString(checkbyte);
				string str2 = System.Text.Encoding.Unicode.GetString(marker);

				if(str1 == str2)
				{
					//Version確認用のバイト配列
					Byte[] marker_version_readbyte = new Byte[marker_v.Length];
					length = fs.Read(marker_version_readbyte, 0, marker_v.Length);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
					version = System.BitConverter.ToInt32(marker_version_readbyte, 0);

					//暗号キーの復号
					length = fs.Read(angoukey, 0, 8);
					if(this.checkFileData(fs, length))
					{
						return false;
					}

					length = fs.Read(readbyte, 0, readbyte.Length);
					if(this.checkFileData(fs, length))
					{
						return false;
					}
					fs.Close();
					this.angou.createAngouKey(BitConverter.ToInt64(angoukey, 0));

					byte[] checkdata = this.angou.hukugou(readbyte);

					if(checkdata != null)
					{
						// On success memBffer is replaced, the same side effect load has.
						this.memBffer = checkdata;
						//データテーブルの作成
						this.loadHader(file_no, ref pointcount);

						ret = true;
						this.syserr = err = L2IOERR.Non;
					}
					else
					{
						ret = false;
						this.syserr = err = L2IOERR.TamperingWithData;
					}
				}
				else
				{
					fs.Close();
					fs = new FileStream(path, FileMode.Open, FileAccess.Read);
					// Reads at most memBffer.Length bytes, and loadHader then parses whatever
					// those bytes hold.
					length = fs.Read(this.memBffer, 0, this.memBffer.Length);
					fs.Close();

					//データテーブルの作成
					this.loadHader(file_no, ref pointcount);

					ret = true;
					this.syserr = err = L2IOERR.Non;
				}
			}
			catch(DirectoryNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DirectoryNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(DriveNotFoundException dnfe)
			{
				this.syserr = err = L2IOERR.DriveNotFoundException;

				sys.L2Print(dnfe.Message);
			}
			catch(EndOfStreamException eose)
			{
				this.syserr = err = L2IOERR.EndOfStreamException;

				sys.L2Print(eose.Message);
			}
			catch(FileLoadException fle)
			{
				this.syserr = err = L2IOERR.FileLoadException;

				sys.L2Print(fle.Message);
			}
			catch(FileNotFoundException fnfe)
			{
				int i = fnfe.Message.IndexOf(".dat");
				this.syserr = err = L2IOERR.FileNotFoundException;

				//セーブファイルの無し表示は行わない
				if(i < 0)
				{
					sys.L2Print(fnfe.Message);
				}
			}
			catch(PathTooLongException ptle)
			{
				this.syserr = err = L2IOERR.PathTooLongException;

				sys.L2Print(ptle.Message);
			}
			catch(System.IO.IsolatedStorage.IsolatedStorageException ise)
			{
				this.syserr = err = L2IOERR.IsolatedStorageException;

				sys.L2Print(ise.Message);
			}
			catch(IOException ioe)
			{
				this.syserr = err = L2IOERR.IOException;

				sys.L2Print(ioe.Message);
			}

			return ret;
		}


		/// <summary>
		/// エラー内容を取得
		/// </summary>
		/// <returns></returns>
		public L2IOERR getErr()
		{
			return syserr;
		}

		/// <summary>
		/// エラー原因の簡易表示取得
		/// </summary>
		/// <returns></returns>
		public string getSaveLoadErr()
		{
			return (getL2FileErrMess (this.syserr));
		}

		/// <summary>
		/// エラー内容を文字列で渡す
		/// </summary>
		/// <param name="err"></param>
		/// <returns></returns>
		public string getL2FileErrMess(L2IOERR err)
		{
			// Codes without a case, including Non, unknown, TamperingWithData, CantWriteException
			// and PreFileNotFoundException, fall through to the final no-error text.
			switch(err)
			{
				case L2IOERR.FileBrokenException:
					return "ファイルが不正です";
				case L2IOERR.DirectoryNotFoundException:
					return "指定のディレクトリが存在しません";
				case L2IOERR.DriveNotFoundException:
					return "指定のドライブが存在しません";
				case L2IOERR.EndOfStreamException:
					return "ファイルサイズが不正です";
				case L2IOERR.FileLoadException:
					return "ファイルの読み込みに失敗しました";
				case L2IOERR.FileNotFoundException:
					return "ファイルが存在しません";
				case L2IOERR.IOException:
					return "不明なエラーです";
				case L2IOERR.IsolatedStorageException:
					return "ストレージエラーです";
				case L2IOERR.PathTooLongException:
					return "ファイルパスが不正です";
			}

			return "異常ありません";
		}

		#endregion

		#region ゲッター・セッター群

		/// <summary>
		/// 状態保存用のデータバッファに、何か書き込まれているか
		/// </summary>
		/// <returns></returns>
		public bool isMemSaveData()
		{
			return this.memSaveFlag;
		}

		//ファイルセーブデータがあるかどうか
		public bool isFileSaveData()
		{
			return this.fileSaveFlag;
		}

		/// <summary>
		/// メインキャラクターの座標とセーブが可能かどうかを参照しておくための情報をセットしておく
		/// </summary>
		/// <param name="x">メインキャラクターのX座標</param>
		/// <param name="y">メインキャラクターのY座標</param>
		/// <param name="data">セーブ場所の番号</param>
		public void setSaveBeforSet(float x, float y, int data)
		{
			// Only x, y and the location are staged; z is taken from the player at save time.
			this.player_save_x = x;
			this.player_save_y = y;
			this.player_save_loacation = data;
		}



		#endregion
		//ボリューム設定関係

		/// <summary>
		/// コンフィグで決めた各サウンドボリュームを再設定
		/// </summary>
		public void recoverSoundVolume()
		{
			// Reads the BGM, SE and ambient volumes from ather_data slots, so readRewardFlagData
			// must have run first.
			SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeBGM, this.readSystem2Data(SaveDataList.BGM), this.sys);
			SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeSE, this.readSystem2Data(SaveDataList.SE),  this.sys);
			SetConfig.ConfigSetVolume.SetVolume(SetConfig.VolumeNum.VolumeENVIRONMENT, this.readSystem2Data(SaveDataList.AmbientSound), this.sys);
		}

		public bool isBookOpen(int no)
		{
			// Example: no = 19 checks byte 2, bit 3 (mask 0x08). no must be below 8 times the
			// array length.
			int i = no / 8;
			int j = no % 8;

			if((this.book_open_data[i] & (1 << j)) != 0)
			{
				return true;
			}

			return false;
		}

		public void openBookNo(int no)
		{
			// Only sets bits and does not save; saveSystemFile3 or the next memSave writes them to
			// disk.
			int i = no / 8;
			int j = no % 8;

			this.book_open_data[i] |= (byte)(1 << j);
		}

		/// <summary>
		/// テキスト書き込みをするためのもの
		/// </summary>
		/// <param name="mess"></param>
		/// <param name="isOver"></param>
		public void writeText(string mess, bool isOver)
		{
			// isOver is StreamWriter's append flag: true adds a line to move_log.txt, false
			// replaces the file. The System folder comes from checkL2Directory.
			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
			StreamWriter sr = new StreamWriter(this.getL2SystemDirectory() + "/move_log.txt", isOver, enc);
			sr.WriteLine(mess);
			sr.Close();
		}
	}

}
