/*
 * Interprets commands embedded in a text line as "[@name,arg1,arg2,...]", and measures and cuts
 * colour-tagged text so it can be shown a character at a time. Each run method walks the commands
 * in order through getMojiCommand, which returns a command's name and the index where its
 * arguments start. It then dispatches by name to a com_ handler, which splits the arguments with
 * getCommData into the shared commbuff slots. Handlers either act on the L2System (flags, items,
 * sound) or pass the arguments to callbacks that the owner registers through the set methods. A
 * condition that holds writes the next sheet and id through the ref parameters and ends the walk.
 * Separately, mojiAnalyze records the spans of text inside <c...> tags, and getNumMoji uses them
 * to return the text cut after a given number of visible characters.
 */
using UnityEngine;
using System.Text;
using L2Base;
using L2Task;

namespace GarvoZa
{
    /// <summary>
    /// Holds one parsed command argument; getCommData clears and refills the same builder instead
    /// of allocating a new one.
    /// </summary>
    public class COMMDATA
    {
        public StringBuilder sbuff = new StringBuilder(100);
    }

    public class MojiScript
    {
	    /// <summary>
	    /// Game system that the flag, item, wait, coin and sound commands read and update.
	    /// </summary>
	    L2System sys;			

        /// <summary>
        /// Shared argument slots filled by getCommData. Each handler reads them right after
        /// parsing, before the next command overwrites them. Ten slots cover the largest request,
        /// which is seven, made by com_branch3.
        /// </summary>
        COMMDATA[] commbuff = new COMMDATA[10];
	    /// <summary>
	    /// Alpha text used by exAlphaColor; the a command replaces it and the line-level reset puts
	    /// it back to "FF".
	    /// </summary>
	    StringBuilder alpha = new StringBuilder(5);
	    /// <summary>
	    /// Reused output buffer of getNumMoji; it is cleared on every call that does not return
	    /// early.
	    /// </summary>
	    public StringBuilder numMoji = new StringBuilder(1000);
        
        //コールバック
        animeCallBack animecb;
        animePlayerCallBack animepcb;
        itemCallBack itemcb;
        pageCallBack pagecb;
        exitCallBack exitcb;
        outCallBack outcb;
        randCallBack rndcb;
        noCharCallBack nchcb;
        branch3CallBack brh3cb;
        branch2CallBack brh2cb;
        takeCallBack takecb;
        metaCallBack metacb;
        /// <summary>
        /// callbucksSetToDummy gives no default to aniflacb, dcfcb or nobcb. com_animeflag and
        /// com_nobunsyou invoke theirs without a null check, so their setters must run before a
        /// line containing anifla or nobu is processed. dcfcb is checked and may stay null.
        /// </summary>
        animeFlagCallBack aniflacb;
        dontColorFont dcfcb;
        notBunsyouUemon nobcb;

        //
        //コンストラクタ
        //
        public MojiScript(L2System s)
	    {
		    sys = s;
		    // Every slot is allocated up front so getCommData can clear and append without null
		    // checks.
		    for(int i=0;i<10;i++){
                commbuff[i] = new COMMDATA();
		    }
		    animecb = null;
            itemcb = null;
		    alpha.Length = 0;
		    alpha.Append("FF");
            // Installs do-nothing delegates so most commands can run before the owner registers
            // real callbacks; this overwrites the nulls assigned above.
            callbucksSetToDummy();
       	}

        /// <summary>
        /// Each set method replaces one callback. If null is passed, handlers that check for null
        /// skip the call. com_take, com_meta, com_ntex, com_out, com_animeflag and com_nobunsyou
        /// invoke their callback without that check.
        /// </summary>
        public void setDontBunsyou(notBunsyouUemon cb)
        {
            nobcb = cb;
        }

        public void setDontColorCallBack(dontColorFont cb)
        {
            dcfcb = cb;
        }

        public void setAnimeFlagCallBack(animeFlagCallBack afcb)
        {
            aniflacb = afcb;
        }

        public void setMetaCallBack(metaCallBack mcb)
        {
            metacb = mcb;
        }

        public void setTakeCallBack(takeCallBack tcb)
        {
            takecb = tcb;
        }

        public void setBranch2CallBack(branch2CallBack b2cb)
        {
            brh2cb = b2cb;
        }

        public void setBranch3CallBack(branch3CallBack b3cb)
        {
            brh3cb = b3cb;
        }

        public void setNoCharCallBack(noCharCallBack ncb)
        {
            nchcb = ncb;
        }

        public void setRandCallBack(randCallBack rcb)
        {
            rndcb = rcb;
        }

        public void setPageCallBack(pageCallBack pcb)
        {
            pagecb = pcb;
        }

        public void setAnimeCallBack(animeCallBack acb)
	    {
		    animecb = acb;
	    }

	    public void setAnimePlayerCallBack(animePlayerCallBack apcb)
	    {
		    animepcb = apcb;
	    }

	    public void setSItemCallBack(itemCallBack icb)
	    {
		    itemcb = icb;
	    }

        public void setExitCallBack(exitCallBack ecb)
        {
            exitcb = ecb;
        }

        public void setOutCallBack(outCallBack ocb)
        {
            outcb = ocb;
        }

	    //
	    //文字コマンドからアルファ値を設定する
	    //
        public string getmojiAlpha()
	    {
		    // Returns "FF" unless an a command on the current line has replaced it.
		    return alpha.ToString();
	    }

	    //
	    //色情報にアルファ値をつける
	    //
	    public string exAlphaColor(string color)
	    {
		    // Keeps the first 14 characters, which for a tag such as "<color=#FF0000>" is
		    // everything before the closing bracket. It then appends the alpha and a new bracket,
		    // so with alpha "80" the result is "<color=#FF000080>". An input shorter than 14
		    // characters makes Substring throw.
		    color = color.Substring(0,14);
		    color += getmojiAlpha() + ">";
		    return color;
	    }

        /// <summary>
        /// Runs every command of one line in order and returns whether a jump was chosen. A
        /// condition (iff, iseq, isi, ifg, ifw) that holds sets the next sheet and id and breaks
        /// the loop, so commands after it in the same line are not run. Names not listed are
        /// skipped.
        /// </summary>
        public bool runScriptLine(string data, int sheet_no, int line_no,ref string nx_sheet_name,ref string nx_id_name)
        {
            string com;
            int raw = 0, length = 0;
            bool stop_flag = false;
            int no = 0;

            // The reset happens per line, so an a command only affects the line it appears in.
            alpha.Length = 0;
            alpha.Append("FF");

            // getMojiCommand rescans data from the start for the no-th "[@" on each call and
            // returns null when none is left, which ends the loop. raw receives the index where
            // that command's arguments begin.
            while ((com = getMojiCommand(no, data, out raw, out length)) != null)
            {
                no++;
                if (com == "iff")
                {
                    if (com_iff(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "iseq")
                {
                    if (com_iseq(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "isi")
                {
                    if (com_isi(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifg")
                {
                    if (com_ifg(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifw")
                {
                    if (com_ifw(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "setf")
                {
                    com_setf(data, raw, false);
                }
                else if (com == "setfd")
                {
                    com_setf(data, raw, true);
                }
                else if (com == "a")
                {
                    com_a(data, raw);
                }
                else if (com == "anim")
                {
                    com_anim(data, raw);
                }
                else if (com == "animp")
                {
                    com_animp(data, raw);
                }
                else if (com == "sitm")
                {
                    com_sitm(data, raw);
                }
                else if (com == "sbgm")
                {
                    com_sbgm(data, raw);
                }
                else if (com == "p")
                {
                    com_p(data, raw);
                }
                else if (com == "exit")
                {
                    com_ntex(data, raw);
                }
                else if (com == "out")
                {
                    com_out(data, raw);
                }
                else if (com == "rtalk")
                {
                    com_rnd(data, raw);
                }
                else if (com == "nochar")
                {
                    com_nchar(data, raw);
                }
                else if (com == "se")
                {
                    com_se(data, raw);
                }
                else if (com == "branch3")
                {
                    com_branch3(data, raw);
                }
                else if (com == "branch2")
                {
                    com_branch2(data, raw);
                }
                else if (com == "take")
                {
                    com_take(data, raw);
                }
                else if (com == "meta")
                {
                    com_meta(data, raw);
                }
                else if (com == "anifla")
                {
                    com_animeflag(data, raw);
                }
                else if (com == "ifcf")
                {
                    com_ifcolorfont(data, raw);
                }
                else if (com == "nobu")
                {
                    com_nobunsyou(data, raw);
                }
            }
            return stop_flag;
        }

        /// <summary>
        /// Handles the same jump conditions plus sbgm, exit, out, nochar, meta, anifla and nobu.
        /// Commands such as a, p, anim, se, setf and take are ignored, and alpha is not reset here.
        /// The return value means the same as in runScriptLine.
        /// </summary>
        public bool runScriptLineFirst(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name)
        {
            string com;
            int raw = 0, length = 0;
            bool stop_flag = false;
            int no = 0;

            while ((com = getMojiCommand(no, data, out raw, out length)) != null)
            {
                no++;
                if (com == "iff")
                {
                    if (com_iff(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                if (com == "iseq")
                {
                    if (com_iseq(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "isi")
                {
                    if (com_isi(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifg")
                {
                    if (com_ifg(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifw")
                {
                    if (com_ifw(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "sbgm")
                {
                    com_sbgm(data, raw);
                }
                else if (com == "exit")
                {
                    com_ntex(data, raw);
                }
                else if (com == "out")
                {
                    com_out(data, raw);
                }
                else if (com == "nochar")
                {
                    com_nchar(data, raw);
                }
                else if (com == "meta")
                {
                    com_meta(data, raw);
                }
                else if (com == "anifla")
                {
                    com_animeflag(data, raw);
                }
                else if (com == "nobu")
                {
                    com_nobunsyou(data, raw);
                }
            }
            return stop_flag;
        }

        /// <summary>
        /// Evaluates only iff commands. Returns false when the first iff that holds changes
        /// nx_id_name from the value passed in, and true otherwise, including when no iff holds.
        /// nx_sheet_name may already have been overwritten when false is returned.
        /// </summary>
        public bool runScriptLineXelptter(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name)
        {
            string com;
            int raw = 0, length = 0;
            int no = 0;
            // Saved so the id chosen by a matching iff can be compared with the caller's current
            // id.
            string before_nex_id = nx_id_name;

            while ((com = getMojiCommand(no, data, out raw, out length)) != null)
            {
                no++;
                if (com == "iff")
                {
                    if (com_iff(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        if (before_nex_id != nx_id_name)
                        {
                            //ブランチ直結じゃなかったら
                            return false;
                        }
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same dispatch as runScriptLine, except that setf and setfd are recognised but not
        /// applied. Flag changes written in such a line therefore take effect only through the
        /// other run methods.
        /// </summary>
        public bool runScriptLineBunsyou(string data, int sheet_no, int line_no, ref string nx_sheet_name, ref string nx_id_name)
        {
            string com;
            int raw = 0, length = 0;

            bool stop_flag = false;
            int no = 0;
            alpha.Length = 0;
            alpha.Append("FF");

            while ((com = getMojiCommand(no, data, out raw, out length)) != null)
            {
                no++;
                if (com == "iff")
                {
                    if (com_iff(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "iseq")
                {
                    if (com_iseq(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "isi")
                {
                    if (com_isi(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifg")
                {
                    if (com_ifg(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "ifw")
                {
                    if (com_ifw(data, raw, ref nx_sheet_name, ref nx_id_name))
                    {
                        stop_flag = true;
                        break;
                    }
                }
                else if (com == "setf")
                {
                    //文章だけはsetfしない
                }
                else if (com == "setfd")
                {
                    //文章だけはsetfしない
                }
                else if (com == "a")
                {
                    com_a(data, raw);
                }
                else if (com == "anim")
                {
                    com_anim(data, raw);
                }
                else if (com == "animp")
                {
                    com_animp(data, raw);
                }
                else if (com == "sitm")
                {
                    com_sitm(data, raw);
                }
                else if (com == "sbgm")
                {
                    com_sbgm(data, raw);
                }
                else if (com == "p")
                {
                    com_p(data, raw);
                }
                else if (com == "exit")
                {
                    com_ntex(data, raw);
                }
                else if (com == "out")
                {
                    com_out(data, raw);
                }
                else if (com == "rtalk")
                {
                    com_rnd(data, raw);
                }
                else if (com == "nochar")
                {
                    com_nchar(data, raw);
                }
                else if (com == "se")
                {
                    com_se(data, raw);
                }
                else if (com == "branch3")
                {
                    com_branch3(data, raw);
                }
                else if (com == "branch2")
                {
                    com_branch2(data, raw);
                }
                else if (com == "take")
                {
                    com_take(data, raw);
                }
                else if (com == "meta")
                {
                    com_meta(data, raw);
                }
                else if (com == "anifla")
                {
                    com_animeflag(data, raw);
                }
                else if (com == "ifcf")
                {
                    com_ifcolorfont(data, raw);
                }
                else if (com == "nobu")
                {
                    com_nobunsyou(data, raw);
                }
            }
            return stop_flag;
        }
        //
        // 分岐系
        //		
        void com_animeflag(string data, int raw)
        {
            getCommData(data, raw, 2);
            aniflacb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString());
        }
        void com_meta(string data, int raw)
        {
            // Three fields are requested, but only the first two reach metacb. If the command has
            // only two, getCommData stops at the bracket and clears the third slot.
            getCommData(data, raw, 3);
            metacb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString());
        }

        void com_take(string data, int raw)
        {
            // Fields are: item id, a second field that is only forwarded to takecb, and a
            // quantity.
            getCommData(data, raw, 3);
            string itemId = commbuff[0].sbuff.ToString();
            // While the KATARIBESCP system flag is set, the quantity is queued with setMojiItemQ;
            // otherwise setItem applies it at once. In both cases takecb then receives the first
            // two fields. A non-numeric quantity makes int.Parse throw FormatException.
            if (sys.checkSysFlag(SYSTEMFLAG.KATARIBESCP) != 0)
            {
                sys.setMojiItemQ(itemId, int.Parse(commbuff[2].sbuff.ToString()));
            }
            else
            {
                sys.setItem(itemId, int.Parse(commbuff[2].sbuff.ToString()), false, false, true);
            }

            takecb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString());
        }

        void com_branch2(string data, int raw)
        {
            // The five fields are passed to brh2cb in the order they are written in the command.
            getCommData(data, raw, 5);
            if (brh2cb != null)
            {
                brh2cb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString(),
                            commbuff[2].sbuff.ToString(), commbuff[3].sbuff.ToString(),
                            commbuff[4].sbuff.ToString());
            }
        }

        void com_branch3(string data, int raw)
        {
            // The seven fields, the most any command uses, are passed to brh3cb in written order.
            getCommData(data, raw, 7);
            if (brh3cb != null)
            {
                brh3cb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString(),
                            commbuff[2].sbuff.ToString(), commbuff[3].sbuff.ToString(),
                            commbuff[4].sbuff.ToString(), commbuff[5].sbuff.ToString(),
                            commbuff[6].sbuff.ToString());
            }
        }

        void com_se(string data, int raw)
        {
            getCommData(data, raw, 1);
            // The single field must parse as an integer; it is handed to setL2SysSE.
            sys.setL2SysSE(int.Parse(commbuff[0].sbuff.ToString()));
        }

        void com_nchar(string data, int raw)
        {
            // nochar has no arguments, so data is not parsed.
            if (nchcb != null)
            {
                nchcb();
            }
        }


        void com_rnd(string data, int raw)
        {
            // The three fields go to rndcb in written order.
            getCommData(data, raw, 3);
            if (rndcb != null)
            {
                rndcb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString(), commbuff[2].sbuff.ToString());
            }
        }

        void com_nobunsyou(string data, int raw)
        {
            nobcb();
        }

        void com_out(string data, int raw)
        {
            outcb();
        }

        void com_ntex(string data, int raw)
        {
            exitcb();
        }

        void com_sbgm(string data, int raw)
        {
            getCommData(data, raw, 1);
        }

        void com_p(string data, int raw)
        {
            // The single field is passed to pagecb as text.
            getCommData(data, raw, 1);
            if (pagecb != null)
            {
                pagecb(commbuff[0].sbuff.ToString());
            }
        }

        void com_sitm(string data, int raw)
        {
            // The first two fields are passed as text; the third and fourth must parse as
            // integers.
            getCommData(data, raw, 4);
            if (itemcb != null) {
                itemcb(commbuff[0].sbuff.ToString(), commbuff[1].sbuff.ToString(), int.Parse(commbuff[2].sbuff.ToString()), int.Parse(commbuff[3].sbuff.ToString()));
            } 
         }

        void com_animp(string data, int raw)
        {
            // The second field is parsed as an integer and passed between the two text fields.
            getCommData(data, raw, 3);
            if (animepcb != null)
            {
                animepcb(commbuff[0].sbuff.ToString(), int.Parse(commbuff[1].sbuff.ToString()), commbuff[2].sbuff.ToString());
            }
        }

        void com_anim(string data, int raw)
        {
            // Same field layout as com_animp, but sent to animecb.
            getCommData(data, raw, 3);
            if (animecb != null)
            {
                animecb(commbuff[0].sbuff.ToString(), int.Parse(commbuff[1].sbuff.ToString()), commbuff[2].sbuff.ToString());
            }
        }

        void com_a(string data, int raw)
        {
            // The field replaces alpha exactly as written. exAlphaColor appends it in place of
            // "FF" until the next line resets it.
            getCommData(data, raw, 1);
            alpha.Length = 0;
            alpha.Append(commbuff[0].sbuff.ToString());
        }

        bool com_ifw(string data, int raw, ref string nx_sheet_name, ref string nx_id_name)
        {
            bool ret = false;

            getCommData(data, raw, 4);

            if (com_comparision(commbuff[0].sbuff.ToString(), sys.getNowWait(), int.Parse(commbuff[1].sbuff.ToString())))
            {
                nx_sheet_name = commbuff[2].sbuff.ToString();
                nx_id_name = commbuff[3].sbuff.ToString();

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Same layout as com_ifw, but the left operand is the coin count from getNowCoin.
        /// </summary>
        bool com_ifg(string data, int raw, ref string nx_sheet_name, ref string nx_id_name)
        {
            bool ret = false;

            getCommData(data, raw, 4);

            if (com_comparision(commbuff[0].sbuff.ToString(), sys.getNowCoin(), int.Parse(commbuff[1].sbuff.ToString())))
            {
                nx_sheet_name = commbuff[2].sbuff.ToString();
                nx_id_name = commbuff[3].sbuff.ToString();

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Fields are item id, sheet, id. It jumps when isHaveItem returns a count above zero; zero
        /// or a negative value means no jump.
        /// </summary>
        bool com_isi(string data, int raw, ref string nx_sheet_name, ref string nx_id_name)
        {
            int num;

            getCommData(data, raw, 3);

            num = sys.isHaveItem(commbuff[0].sbuff.ToString());
            if (num > 0)
            {
                nx_sheet_name = commbuff[1].sbuff.ToString();
                nx_id_name = commbuff[2].sbuff.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fields are item id, sheet, id. It jumps when isEquipItem is true for that item.
        /// </summary>
        bool com_iseq(string data, int raw, ref string nx_sheet_name, ref string nx_id_name)
        {

            getCommData(data, raw, 3);

            if (sys.isEquipItem(commbuff[0].sbuff.ToString()))
            {
                nx_sheet_name = commbuff[1].sbuff.ToString();
                nx_id_name = commbuff[2].sbuff.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fields are flag index, comp, operator, value. Reads the flag, applies + (add), -
        /// (subtract) or = (assign), and writes the result back. Any other operator writes back the
        /// value that was read, unchanged.
        /// </summary>
        void com_setf(string data, int raw, bool direct_flag)
        {
            int index, comp;
            short now = 0;

            getCommData(data, raw, 4);

            index = int.Parse(commbuff[0].sbuff.ToString());
            comp = int.Parse(commbuff[1].sbuff.ToString());

            sys.getFlag(index, comp, ref now);

            switch (commbuff[2].sbuff.ToString())
            {
                case "+":
                    // The addition is done in int and narrowed back to short, so in the default
                    // unchecked context 32767 + 1 wraps to -32768.
                    now += short.Parse(commbuff[3].sbuff.ToString());
                    break;
                case "-":
                    now -= short.Parse(commbuff[3].sbuff.ToString());
                    break;
                case "=":
                    now = short.Parse(commbuff[3].sbuff.ToString());
                    break;
            }

            // With direct_flag (setfd) the value is stored at once and setFlagToItemAll runs
            // afterwards; without it nothing is stored in this method.
            if (direct_flag)
            {
                sys.setFlagData(index, comp, now);
                sys.setFlagToItemAll();
            }
            else
            {
                //キューに入れて、paで処理
                sys.setMojiFlagQue(index, comp, now);
            }
        }

        /// <summary>
        /// Reads the flag index, comp, operator and value as iff does. When the flag can be read
        /// and the comparison fails, dcfcb is called. When the comparison holds, or getFlag returns
        /// false, nothing happens.
        /// </summary>
        void com_ifcolorfont(string data, int raw)
        {
            int index, comp;
            short now = 0;
            bool ret = false;

            getCommData(data, raw, 6);

            index = int.Parse(commbuff[0].sbuff.ToString());
            comp = int.Parse(commbuff[1].sbuff.ToString());

            if (sys.getFlag(index, comp, ref now))
            {
                ret = com_comparision(commbuff[2].sbuff.ToString(), now, int.Parse(commbuff[3].sbuff.ToString()));
                if ((ret == false) && (dcfcb != null))
                {
                    dcfcb();
                }
            }
        }

        bool com_iff(string data, int raw, ref string nx_sheet_name, ref string nx_id_name)
        {
            int index, comp;
            short now = 0;
            bool ret = false;

            getCommData(data, raw, 6);


            index = int.Parse(commbuff[0].sbuff.ToString());
            comp = int.Parse(commbuff[1].sbuff.ToString());

            if (sys.getFlag(index, comp, ref now))
            {
                ret = com_comparision(commbuff[2].sbuff.ToString(), now, int.Parse(commbuff[3].sbuff.ToString()));
                if (ret)
                {
                    nx_sheet_name = commbuff[4].sbuff.ToString();
                    nx_id_name = commbuff[5].sbuff.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Matches the operator text literally: "=", "&amp;gt;" or "&amp;lt;", with the left
        /// operand first, so ("&amp;lt;", 2, 5) is true. Any other string yields false.
        /// </summary>
        bool com_comparision(string comp, int data1, int data2)
        {
            bool ret = false;
            switch (comp)
            {
                case "=":
                    if (data1 == data2)
                    {
                        ret = true;
                    }
                    break;
                case "&gt;":
                    if (data1 > data2)
                    {
                        ret = true;
                    }
                    break;
                case "&lt;":
                    if (data1 < data2)
                    {
                        ret = true;
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Copies up to num fields into commbuff[0..num-1], starting at start and ending at the
        /// first "]". For example, "Potion,50,1]" with num 4 fills "Potion", "50" and "1", then
        /// clears slot 3 and returns false. Fields beyond num are left unread. Callers ignore the
        /// result, so a missing numeric field reaches int.Parse as an empty string and throws
        /// FormatException.
        /// </summary>
        bool getCommData(string data, int start, int num)
        {
            int no = 0;
            int length, lengthBracket;
            bool endcomm = false;

            for (no = 0; no < num; no++)
            {
                length = data.IndexOf(",", start) - start;
                lengthBracket = data.IndexOf("]", start) - start;
                // This field is the last one when the bracket is nearer than the next comma, or
                // when no comma remains. In that second case IndexOf returns -1, length becomes
                // negative, and the check below applies.
                if (lengthBracket < length)
                {
                    length = lengthBracket;
                    //終わり
                    endcomm = true;
                }
                if (length < 0)
                {
                    length = data.IndexOf("]", start) - start;
                    //終わり
                    endcomm = true;
                }

                commbuff[no].sbuff.Length = 0;
                commbuff[no].sbuff.Append(data.Substring(start, length));

                if (endcomm == true)
                {
                    //ここで終わり
                    break;
                }
                // Skips the comma so the next field starts at its first character.
                start = start + length + 1;
            }

            if (no < (num - 1))
            {
                no++;
                //足りない場合初期化
                for (; no < num; no++)
                {
                    commbuff[no].sbuff.Length = 0;
                }
                return false;
            }
            return true;
        }

        string getMojiCommand(int no, string com, out int raw, out int length)
        {
            raw = -1;
            length = 0;

            int startIndex = 0, endIndex = 0;
            int now = 0;
            string str = null;

            if (com == null)
            {
                return null;
            }

            while (true)
            {
                startIndex = com.IndexOf("[@", startIndex);
                if (startIndex == -1)
                {
                    //該当なし
                    str = null;
                    break;
                }
                // Moves past "[@" so the name starts at its first character and the next search
                // begins after this command.
                startIndex += 2;
                if (now == no)
                {
                    //最初のから探す
                    int length_temp;

                    length_temp = com.IndexOf("]", startIndex);
                    endIndex = com.IndexOf(",", startIndex);
                    //終わり表示の場合
                    if (endIndex != -1)
                    {
                        // A bracket before the comma means this command has no arguments and the
                        // comma belongs to a later one. The name then stops at the bracket and raw
                        // points just after it.
                        if (length_temp < endIndex)
                        {
                            endIndex = length_temp;
                            str = com.Substring(startIndex, endIndex - startIndex);
                            length = (endIndex - startIndex);
                        }
                        else
                        {
                            str = com.Substring(startIndex, endIndex - startIndex);
                        }
                        raw = endIndex + 1;
                        endIndex = com.IndexOf("]", raw);
                        length = (endIndex - raw);
                    }
                    else
                    {
                        // No comma anywhere after the command: raw is 0 and the name runs up to
                        // the "]".
                        raw = 0;
                        str = com.Substring(startIndex, length_temp - startIndex);
                        length = (length_temp - startIndex);
                    }
                    break;
                }
                now++;
            }

            return str;
        }

        /// <summary>
        /// Returns data cut after num visible characters of the spans recorded by mojiAnalyze,
        /// closed with "&lt;/color&gt;", and increases num by one so that repeated calls reveal one
        /// more character each time. Characters between spans, such as the excluded line breaks,
        /// are copied but not counted. If num is larger than the total of all spans, the result is
        /// empty.
        /// </summary>
        public string getNumMoji(string data, ref int[] analyzebuffer, ref int num)
        {
            if (num < 0)
            {
                //全表示
                return data;
            }

            int raw;
            int start = 0, end = 0, buffRaw = 0, buffLeng = 0, lastRaw = 0;

            numMoji.Length = 0;

            // Moves lastRaw forward two at a time until it reaches the -1 terminator. The pairs
            // loop below stops there.
            for (raw = 0; raw < analyzebuffer.Length; raw++)
            {
                if (analyzebuffer[lastRaw] == -1)
                {
                    break;
                }
                lastRaw+=2;
            }

            while (true)
            {
                start = analyzebuffer[buffRaw];
                buffRaw++;
                end = analyzebuffer[buffRaw];
                buffRaw++;
                buffLeng += end - start;

                // For "<color=#FFFFFFFF>AB\r\nCD</color>" the buffer is [17,19,21,23,-1]. With
                // num=3, buffLeng is 2 after the first pair and 4 after the second, so end =
                // 23-(4-3) = 22. The result is the first 22 characters, through "C", plus
                // "</color>", and num becomes 4.
                if (buffLeng >= num)
                {
                    //これ以上ないとき
                    end -= buffLeng - (num);

                    //次がない
                    if ((buffLeng - (num) == 0) && (buffRaw == lastRaw))
                    {
                        // Reached when num ends exactly at the last span's end (num=4 in the
                        // example). num becomes -1, so this call and later ones return the whole
                        // text.
                        num = -1;
                        numMoji.Append(data);
                        break;
                    }

                    numMoji.Append(data.Substring(0, end));
                    numMoji.Append("</color>");
                    num = (num + 1);
                    break;
                }
                //最後
                if (buffRaw >= lastRaw)
                {
                    break;
                }
            }

            return numMoji.ToString();
        }

        /// <summary>
        /// Fills analyzebuffer with start/end index pairs of the text inside each tag beginning
        /// with "&lt;c". A span starts just after the tag's "&gt;" and ends at the next "&lt;/". A
        /// "\r\n" inside the text splits the span so the two break characters are left out, and a
        /// -1 follows the last pair. The caller must supply an array large enough for every pair
        /// plus the terminator.
        /// </summary>
        public void mojiAnalyze(string data, ref int[] analyzebuffer)
        {
            int buff = 0, length;
            int raw = 0;
            while (true)
            {
                buff = data.IndexOf("<c", buff);
                if (buff < 0)
                {
                    //終わり
                    analyzebuffer[raw] = -1;
                    raw++;
                    break;
                }
                // Steps past "<" so the search for ">" finds the end of this opening tag.
                buff += 1;
                buff = data.IndexOf(">", buff);
                buff += 1;
                analyzebuffer[raw] = buff;
                raw++;
                while (true)
                {
                    length = data.IndexOf("\r\n", buff);

                    if (length > -1)
                    {
                        buff = data.IndexOf("</", buff);
                        //まだある場合
                        if (length < buff)
                        {
                            analyzebuffer[raw] = length;
                            raw++;
                            length += 2;
                            analyzebuffer[raw] = length;
                            raw++;
                            buff = length;
                        }
                        else
                        {
                            //最後
                            analyzebuffer[raw] = buff;
                            raw++;
                            break;
                        }

                    }
                    else
                    {
                        //最後
                        buff = data.IndexOf("</", buff);
                        analyzebuffer[raw] = buff;
                        raw++;
                        break;
                    }

                }
                // Skips past the closing tag before searching for the next "<c".
                buff = data.IndexOf(">", buff);
                buff += 1;
            }

        }

        /// <summary>
        /// Searches the sheets in order and, in each, rows from index 2 up to rawNum[i]-1,
        /// comparing cellData[i][j][0][0] with id. Returns the first matching sheet's name, or null
        /// if none match. Rows 0 and 1 are never compared.
        /// </summary>
        public string getMojiDBIDToSheetName(string id, GarvoZaBaseClass db)
        {

            for (int i = 0; i < db.seetNum; i++)
            {
                for (int j = 2; j < db.rawNum[i]; j++)
                {
                    if (db.cellData[i][j][0][0] == id)
                    {
                        return db.seetName[i];
                    }
                }
            }
            return null;
        }

        // dummy call back
        void callbucksSetToDummy()
        {
            // Twelve of the fifteen callback fields get a method from this class that ignores its
            // arguments and returns true.
            animecb = new animeCallBack(dummyAnim);
            animepcb = new animePlayerCallBack(dummyPlayer);
            itemcb = new itemCallBack(dummyItem);
            pagecb = new pageCallBack(dummyPage);
            exitcb = new exitCallBack(dummyExit);
            outcb = new outCallBack(dummyOut);
            rndcb = new randCallBack(dummyRand);
            nchcb = new noCharCallBack(dummyNoChar);
            brh3cb = new branch3CallBack(dummyBranch3);
            brh2cb = new branch2CallBack(dummyBranch2);
            takecb = new takeCallBack(dummyTake);
            metacb = new metaCallBack(dummyMeta);
        }

        /// <summary>
        /// Each dummy has the signature of its delegate and returns true with no side effects.
        /// </summary>
        public bool dummyAnim(string ani, int it, string nx)
        {
            return true;
        }

        public bool dummyPlayer(string ani, int st, string nx)
        {
            return true;
        }

        public bool dummyItem(string tab, string name, int vale, int num)
        {
            return true;
        }

        public bool dummyPage(string id)
        {
            return true;
        }

        public bool dummyExit()
        {
            return true;
        }

        public bool dummyOut()
        {
            return true;
        }

        public bool dummyRand(string sheet, string stid, string endid)
        {
            return true;
        }

        public bool dummyNoChar()
        {
            return true;
        }

        public bool dummyBranch3(string sheet, string mess1, string mess2, string mess3, string jump1, string jump2, string jump3)
        {
            return true;
        }

        public bool dummyBranch2(string sheet, string mess1, string mess2, string jump1, string jump2)
        {
            return true;
        }

        public bool dummyTake(string itemId,string sheet)
        {
            return true;
        }

        public bool dummyMeta(string id1, string id2)
        {
            return true;
        }

    }
}
