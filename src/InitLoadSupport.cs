/*
 * Sets up display, quality and audio at startup from a saved system file. The constructor fills a
 * resolution table from ResolutionData, reads the second system file into ather_data through
 * getSystemFile, and applies quality and music volume from fixed byte offsets, or uses defaults if
 * the read fails. getSystemFile checks a Unicode tag at the head of the file, reads an Int32
 * version and an Int64 that angou turns into a key, then decodes the rest with angou.hukugou.
 * ather_data stays in the object so setLoadL2Resolution can later apply the saved resolution byte.
 */
using UnityEngine;
using L2IO;
using L2Base;
using L2Menu;
using System.IO;
using TMPro;

/// <summary>
/// 起動時にシステムファイルを読み込み、解像度・画質・音量を初期化する。
/// </summary>
public class InitLOadSupport
{
	private string BriretixL2SD1VM = HeadMark.BriretixL2SD1VM;
	private int BriretixL2SD1VM_version = HeadMark.BriretixL2SD1VM_version;
	private string BriretixL2SD2VM = HeadMark.BriretixL2SD2VM;
	private int BriretixL2SD2VM_version = HeadMark.BriretixL2SD2VM_version;
	private string system1data_name = HeadMark.system1data_name;
	private string system2data_name = HeadMark.system2data_name;
	private byte[] BriretixL2SD1VM_bytearray;
	private byte[] BriretixL2SD2VM_bytearray;
	private L2RESBUFF[] reslution_array;
	private Angoukun angou;
	private int Music_Volume;
	private AudioSource audios;
	private byte[] ather_data;
	private InitScreenWait isw;

	public InitLOadSupport(out int wait_time,out bool stop_flag )
	{
		angou = new Angoukun();

		// The tag bytes are built once in UTF-16, so their length fixes how many header bytes
		// getSystemFile reads before the version.
		BriretixL2SD1VM_bytearray =  System.Text.Encoding.Unicode.GetBytes(BriretixL2SD1VM);
		BriretixL2SD2VM_bytearray =  System.Text.Encoding.Unicode.GetBytes(BriretixL2SD2VM);

		audios = GameObject.FindObjectOfType<AudioSource>();

		// One entry per L2RESOLUTION name, filled by index, so the enum order must line up with
		// the ResolutionData arrays.
		reslution_array = new L2RESBUFF[System.Enum.GetNames(typeof(L2RESOLUTION)).Length];
		
		int i;
		ResolutionData r_data = new ResolutionData();
		for(i=0;i<System.Enum.GetNames(typeof(L2RESOLUTION)).Length;i++){
			reslution_array[i].fullscreen_flag = r_data.fullflag[i];
			reslution_array[i].res_x = r_data.x[i];
			reslution_array[i].res_y = r_data.y[i];
		}

		ather_data = new byte[100];

		L2IO.L2IOERR err;
		// On success, byte 17 holds the quality level and byte 13 the volume. The resolution is
		// fixed at 960x540 here either way; the saved choice comes later through
		// setLoadL2Resolution.
		if (getSystemFile(system2data_name, ref ather_data, out err)){
			setL2Resolution(L2RESOLUTION.res960x540);
			setQuality(ather_data[17], true);
			Music_Volume = ather_data[13];
		}else{
			// A fresh zeroed buffer is used because a failed read can leave raw file bytes in
			// ather_data. With zeros, byte 16 is 0, so setLoadL2Resolution later applies table
			// entry 0.
			ather_data = new byte[100];
			setL2Resolution(L2RESOLUTION.res960x540);
			setQuality(0, true);
			Music_Volume = 100;
		}
		// The stored volume is a percentage, so a saved 80 gives an AudioSource volume of 0.8.
		audios.volume = Music_Volume * 0.01f;

		Application.targetFrameRate = 60;

		// This must run first, because it creates isw, which is read on the next two lines.
		getScreenChangeWaitTime();
		wait_time = isw.wait_mseconds;
		stop_flag = isw.stop_flag;

	}

	/// <summary>
	/// StartMenu初期化時にL2画面解像度を設定する。
	/// </summary>
	public void setLoadL2Resolution(){
		// A saved value of 2 keeps the resolution set in the constructor. Any other byte within the
		// table is cast straight to L2RESOLUTION and used as an array index.
		if (ather_data[16] != 2 && ather_data[16] < reslution_array.Length){
			setL2Resolution((L2RESOLUTION)ather_data[16]);
		}
	}

	/// <summary>
	/// L2画面解像度を設定する。
	/// </summary>
	private void setL2Resolution(L2RESOLUTION res){
		int index = (int)res;
		Screen.SetResolution(reslution_array[index].res_x, reslution_array[index].res_y, reslution_array[index].fullscreen_flag,60);
	}

	/// <summary>
	/// 画質レベルを設定する。範囲外のときは0にする。
	/// </summary>
	private bool setQuality(int no, bool antiaa = true)
	{
		bool read_flag = true;
		// For example, with six quality levels a saved value of 7 falls back to level 0 and
		// returns false.
		if (no >= getQualitysNum() || no < 0)
		{
			no = 0;
			read_flag = false;
		}
		QualitySettings.SetQualityLevel(no, antiaa);
		return read_flag;
	}
	
	private int getQualitysNum()
	{
		return QualitySettings.names.Length;
	}

	/// <summary>
	/// システムファイルを取得する。
	/// </summary>
	private bool getSystemFile(string filname, ref byte[] data, out L2IOERR err){
		bool ret_flag = false;
		err = L2IO.L2IOERR.unknown;
		string file_path = Application.persistentDataPath + "/System/" + filname;
		byte[] compara_text_data;
		byte[] ahchack_data;
		int version;

		if (filname == system1data_name){
			compara_text_data = BriretixL2SD1VM_bytearray;
			version = BriretixL2SD1VM_version;
			ahchack_data = System.BitConverter.GetBytes(BriretixL2SD1VM_version);
		}
		else if (filname == system2data_name){
			compara_text_data = BriretixL2SD2VM_bytearray;
			version = BriretixL2SD2VM_version;
			ahchack_data = System.BitConverter.GetBytes(BriretixL2SD2VM_version);
		}else{
			compara_text_data = null;
			ahchack_data = null;
			version = 0;
			return ret_flag;
		}
		//ファイルがあるか
		if (System.IO.File.Exists(file_path))
		{
			try
			{
				FileStream fs = new FileStream(file_path, FileMode.Open, FileAccess.Read);
				int filesize;
				FileInfo fi = new FileInfo(file_path);
				// The payload size is the file length minus the tag, the 4-byte version and the
				// 8-byte Int64. For example, a 200-byte file with a 20-byte tag leaves 200 - (20 +
				// 4 + 8) = 168 bytes.
				filesize = (int)(fi.Length - (compara_text_data.Length + ahchack_data.Length + 8));
				if (filesize < 0)
				{
					fs.Close();
					return ret_flag;
				}
				byte[] angousu_data = new byte[filesize];
				byte[] tag_data = new byte[compara_text_data.Length];
				byte[] at_flag_data = new byte[8];

				//タグが正規のものか確認
				int len = fs.Read(tag_data, 0, compara_text_data.Length);
				// checkFileData closes the stream when a read returned no bytes, and the method
				// then reports failure.
				if (checkFileData(fs, len))
				{
					return ret_flag;
				}
				string roads_tag = System.Text.Encoding.Unicode.GetString(tag_data);
				string koyomi_tag = System.Text.Encoding.Unicode.GetString(compara_text_data);
				// The tag is compared as decoded text, not byte by byte.
				if (roads_tag == koyomi_tag)
				{
					//アハチャックが正規のものか確認
					byte[] version_data = new byte[ahchack_data.Length];
					len = fs.Read(version_data, 0, ahchack_data.Length);
					if (checkFileData(fs, len))
					{
						return ret_flag;
					}
					version = System.BitConverter.ToInt32(version_data, 0);
					// These 8 bytes are kept and later read as the Int64 that angou uses to build
					// its key.
					len = fs.Read(at_flag_data, 0, sizeof(System.Int64));
					if (checkFileData(fs, len))
					{
						return ret_flag;
					}
				}
				else
				{
					// When the tag does not match, the file is reopened and its leading bytes are
					// copied raw into data, up to the buffer's length, and the method still
					// returns false.
					fs.Close();
					fs = new FileStream(file_path, FileMode.Open, FileAccess.Read);
					len = fs.Read(data, 0, data.Length);
					fs.Close();
					return ret_flag;
				}

				//データが正規のものか検査
				len = fs.Read(angousu_data, 0, filesize);
				if (checkFileData(fs, len))
				{
					return ret_flag;
				}
				// The key has to be created from the header value before hukugou is called on the
				// payload.
				angou.createAngouKey(System.BitConverter.ToInt64(at_flag_data, 0));
				data = angou.hukugou(angousu_data);
				fs.Close();
				// A null result from hukugou is reported as TamperingWithData; any other result
				// counts as valid data.
				if (data != null)
				{//正常なデータ
					ret_flag = true;
					err=L2IOERR.Non;
				}
				else
				{//改ざん
					ret_flag = false;
					err = L2IOERR.TamperingWithData;
				}

			}
			catch (DirectoryNotFoundException)
			{
				err = L2IOERR.DirectoryNotFoundException;
			}
			catch (System.IO.DriveNotFoundException)
			{
				err = L2IOERR.DriveNotFoundException;
			}
			catch (EndOfStreamException)
			{
				err = L2IOERR.EndOfStreamException;
			}
			catch (FileLoadException)
			{
				err = L2IOERR.FileLoadException;
			}
			catch (FileNotFoundException)
			{
				err = L2IOERR.FileNotFoundException;
			}
			catch (PathTooLongException)
			{
				err = L2IOERR.PathTooLongException;
			}
			catch (System.IO.IsolatedStorage.IsolatedStorageException)
			{
				err = L2IOERR.IsolatedStorageException;
			}
			catch (IOException)
			{
				err = L2IOERR.IOException;
			}
		}
		return ret_flag;
	}

	/// <summary>
	/// This returns true when a read produced fewer than one byte, and it closes the stream before
	/// returning.
	/// </summary>
	private bool checkFileData(FileStream fs,long length){
		if (length < 1){
			fs.Close();
			return true;
		}
		return false;
	}

	public int getMusicVolume(){
		return Music_Volume;
	}

	/// <summary>
	/// Configディレクトリの場所を取得する。
	/// </summary>
	private string getL2ConfigDirectory(){
		return Application.persistentDataPath + "/Config";
	}

	/// <summary>
	/// 画面切りかえ時のウェイトタイムを取得する。
	/// </summary>
	private void getScreenChangeWaitTime(){
		// These are fixed values, 2000 ms with no stop; nothing is read from a file here.
		isw = new InitScreenWait();
		isw.stop_flag = false;
		isw.wait_mseconds = 2000;
	}

	/// <summary>
	/// L２用のConfigのディレクトリがあるか探査し、なければ作成する
	/// </summary>
	public void checkL2Directory()
	{
		try
		{
			// Any exception is caught and ignored, so the caller gets no sign of whether the
			// directory now exists.
			string d_name = getL2ConfigDirectory();
			if (!(System.IO.Directory.Exists(d_name)))
			{
				System.IO.Directory.CreateDirectory(d_name);
			}
		}
		catch (System.Exception)
		{

		}
	}

}


public class InitScreenWait{
	public int wait_mseconds;
	public bool stop_flag;
	public InitScreenWait(){}
}
