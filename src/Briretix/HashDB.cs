/*
 * Stores named short-valued flags in 256 buckets picked by the top byte of each name's hash, and
 * also appends every stored flag to a flat element list in insertion order. setData registers a
 * flag or combines it through flagCaluc. The name-based getters and setters find a flag by hash
 * and exact name, and valuZeroClear and valuReset rewrite every value to zero or to the value it
 * was first stored with. saveFlags and loadFlags write and read values per bucket by position, not
 * by name, so a load only lines up when flags were registered in the same order before saving and
 * before loading. An optional callback sees each write made through setData and setFlagData.
 */
using L2Base;
using L2Flag;
using System.Collections.Generic;

namespace Briretix
{
    public class HashDB
    {
        /// <summary>
        /// Bucket array indexed by bits 24 to 31 of a flag's hash. A slot stays null until the
        /// first flag lands in it, and each list keeps flags in insertion order, which saveFlags
        /// and loadFlags rely on.
        /// </summary>
        protected List<L2FlagBase>[] header;
        /// <summary>
        /// Number of distinct flags added; only addNewData raises it and nothing here lowers it.
        /// </summary>
        protected int flagcounter;
        /// <summary>
        /// Holds the same L2FlagBase objects as header, in the order they were added, so a value
        /// changed through either view shows in both.
        /// </summary>
        public List<L2FlagBase> element;
        /// <summary>
        /// When set, it is called with the name and the incoming value before setData or
        /// setFlagData touch the store, even when setFlagData then finds no such name.
        /// </summary>
        public bookFlagCallBack bfcb;

        public HashDB()
        {
            header = new List<L2FlagBase>[256];
            element = new List<L2FlagBase>();            
            flagcounter = 0;
            bfcb = null;
        }

        public int FlagCounter
        {
            get { return flagcounter; }
        }

        public void setCallBack(bookFlagCallBack cb)
        {
            bfcb = cb;
        }

        /// <summary>
        /// Returns true when a flag with the same hash and name already existed and was combined
        /// using flagCommand, and false when a new entry was added. Example: a hash of 0x3A123456
        /// gives headNo 0x3A = 58. A new entry keeps data.flagValue as it is, whatever flagCommand
        /// is, and that value also becomes its resetValue.
        /// </summary>
        public bool setData(L2FlagBase data, FLAGCALC flagCommand)
        {
            int hashcode = data.getMyHash();
            int headNo = (hashcode >> 24) & 0xFF;
            bool ret = false;

            // The callback gets the incoming value, not the combined result from flagCaluc.
            if (bfcb != null)
            {
                bfcb(data.flagName, data.flagValue);
            }

            if (header[headNo] == null)
            {
                setNewData(headNo, data, flagCommand);
            }
            else
            {
                int l = header[headNo].Count;

                //すでに同じデータが有るかを検索する
                for (int i = 0; i < l; i++)
                {
                    // Both hash and name are compared because different names can share a bucket,
                    // and even a full hash.
                    if (header[headNo][i].getMyHash() == hashcode && header[headNo][i].flagName == data.flagName)
                    {
                        // The stored value is the left operand, so SUB with a stored 10 and an
                        // incoming 3 stores 7.
                        header[headNo][i].flagValue = flagCaluc(header[headNo][i].flagValue, data.flagValue, flagCommand);
                        ret = true;
                        break;
                    }
                }

                //データがなければ新規格納
                if (ret == false)
                {
                    addNewData(headNo, data, flagCommand);
                }
            }

            return ret;
        }

        /// <summary>
        /// Creates the bucket list the first time headNo is used, then adds the flag as usual.
        /// </summary>
        private void setNewData(int headNo, L2FlagBase data, FLAGCALC flagCommand)
        {
            header[headNo] = new List<L2FlagBase> {};
            addNewData(headNo, data, flagCommand);
        }

        //HashDBにフラグを追加
        private void addNewData(int headNo, L2FlagBase data, FLAGCALC flagCommand)
        {
            // A new L2FlagBase is filled from data, so later changes to the caller's object do not
            // reach the store. resetValue is taken from the first stored value.
            var d = new L2FlagBase(data.flagName);
            d.flagValue = data.flagValue;
            d.memo = data.memo;
            d.resetValue = data.flagValue;
            header[headNo].Add(d);
            element.Add(d);
            flagcounter++;
        }

        /// <summary>
        /// Sets every stored value to 0 but leaves resetValue alone, so valuReset can still bring
        /// back the first stored values.
        /// </summary>
        public void valuZeroClear()
        {
            for(int i = 0; i < 256; i++)
            {
                if(header[i] != null)
                {
                    int l = header[i].Count;
                    L2FlagBase _l;

                    for(int j = 0; j < l; j++)
                    {
                        _l = header[i][j];
                        _l.flagValue = 0;
                        header[i][j] = _l;
                    }
                }
            }
        }

        /// <summary>
        /// Restores each flag to the resetValue recorded when addNewData created it.
        /// </summary>
        public void valuReset()
        {
            for (int i = 0; i < 256; i++)
            {
                if (header[i] != null)
                {
                    int l = header[i].Count;
                    L2FlagBase _l;

                    for (int j = 0; j < l; j++)
                    {
                        _l = header[i][j];
                        _l.flagValue = header[i][j].resetValue;
                        header[i][j] = _l;
                    }
                }
            }
        }

        /// <summary>
        /// Combines the stored value dis with src. Arithmetic wraps within short in an unchecked
        /// context, so ADD of 32767 and 1 gives -32768.
        /// </summary>
        private short flagCaluc(short dis, short src, FLAGCALC fc)
        {
            switch (fc)
            {
                case FLAGCALC.ADD:
                    dis += src;
                    break;
                case FLAGCALC.AND:
                    dis &= src;
                    break;
                // Division by zero gives a result of 0 instead of an exception. Integer division
                // truncates, so 7 DEV 2 gives 3.
                case FLAGCALC.DEV:
                    if (src != 0)
                    {
                        dis /= src;
                    }
                    else
                    {
                        dis = 0;
                    }
                    break;
                case FLAGCALC.MUL:
                    dis *= src;
                    break;
                case FLAGCALC.NOT:
                    // NOT ignores dis and stores the bitwise complement of src: 5 becomes 0xFFFA,
                    // read as -6.
                    dis = ((short)(src ^ 65535));
                    break;
                case FLAGCALC.OR:
                    dis |= src;
                    break;
                case FLAGCALC.SUB:
                    dis -= src;
                    break;
                case FLAGCALC.XOR:
                    dis ^= src;
                    break;
                // NON plainly overwrites the stored value with src.
                case FLAGCALC.NON:
                    dis = src;
                    break;
                // Any operator not listed here, such as a comparison code, stores 0.
                default:
                    dis = 0;
                    break;
            }
            return dis;
        }

        /// <summary>
        /// Returns the live stored object, so changes to it act on the store directly. Returns null
        /// when the name is not present.
        /// </summary>
        public L2FlagBase getFlagBaseObject(string name)
        {
            // Lookups only succeed when nameHash(name) equals getMyHash() of the stored flag,
            // because both the bucket choice and the loop test use that hash.
            int hashcode = L2FlagBase.nameHash(name);
            int headNo = (hashcode >> 24) & 0xFF;

            if(header[headNo] != null)
            {
                L2FlagBase f;
                List<L2FlagBase> h = header[headNo];

                int t = h.Count;

                for (int i = 0; i < t; i++)
                {
                    f = h[i];
                    if (f.getMyHash() == hashcode && f.flagName == name)
                    {
                        return f;
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// On a hit it copies the value into flagdata and returns true. On a miss flagdata keeps
        /// whatever the caller passed in.
        /// </summary>
        public bool getData(string name, ref short flagdata)
        {
            int hashcode = L2FlagBase.nameHash(name);
            int headNo = (hashcode >> 24) & 0xFF;            

            if(header[headNo] != null)
            {
                L2FlagBase f;
                List<L2FlagBase> h = header[headNo];

                int t = h.Count;

                for(int i = 0; i < t; i++)
                {
                    f = h[i];
                    if(f.getMyHash() == hashcode && f.flagName == name)
                    {
                        flagdata = f.flagValue;
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Overwrites the value of a known flag without touching resetValue. An unknown name is not
        /// added and yields false.
        /// </summary>
        public bool setFlagData(string name, short data)
        {
            int hashcode = L2FlagBase.nameHash(name);
            int headNo = (hashcode >> 24) & 0xFF;

            if (bfcb != null)
            {
                bfcb(name, data);
            }

            if (header[headNo] != null)
            {
                L2FlagBase f;
                List<L2FlagBase> h = header[headNo];

                int t = h.Count;

                for (int i = 0; i < t; i++)
                {
                    f = h[i];
                    if (f.getMyHash() == hashcode && f.flagName == name)
                    {
                        f.flagValue = data;
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Puts one flag back to its resetValue, or returns false if the name is unknown.
        /// </summary>
        public bool reSetFlagData(string name)
        {
            int hashcode = L2FlagBase.nameHash(name);
            int headNo = (hashcode >> 24) & 0xFF;

            if (header[headNo] != null)
            {
                L2FlagBase f;
                List<L2FlagBase> h = header[headNo];

                int t = h.Count;

                for (int i = 0; i < t; i++)
                {
                    f = h[i];
                    if (f.getMyHash() == hashcode && f.flagName == name)
                    {
                        f.flagValue = f.resetValue;
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the position inside the flag's bucket list, not inside element, or -1 when the
        /// name is absent.
        /// </summary>
        public int getDataNo(string name)
        {
            int hashcode = L2FlagBase.nameHash(name);
            int headNo = (hashcode >> 24) & 0xFF;

            if (header[headNo] != null)
            {
                L2FlagBase f;
                List<L2FlagBase> h = header[headNo];

                int t = h.Count;

                for (int i = 0; i < t; i++)
                {
                    f = h[i];
                    if (f.getMyHash() == hashcode && f.flagName == name)
                    {
                        return i;
                    }
                }
            }
            else
            {
                return -1;
            }

            return -1;
        }

        /// <summary>
        /// True only when both flags exist and the comparison a fc b holds, as with BIG, a = 5 and
        /// b = 3. A missing flag or a non-comparison fc gives false.
        /// </summary>
        public bool arithmeticFlag(string a_name, string b_name, FLAGCALC fc)
        {
            short a = 0;
            short b = 0;

            if (!getData(a_name, ref a))
            {
                return false;
            }

            if (!getData(b_name, ref b))
            {
                return false;
            }

            switch (fc)
            {
                case FLAGCALC.EQR:
                    if (a == b)
                    {
                        return true;
                    }
                    break;                
                case FLAGCALC.NEQ:
                    if (a != b)
                    {
                        return true;
                    }                    
                    break;
                case FLAGCALC.BEQ:
                    if (a >= b)
                    {
                        return true;
                    }                    
                    break;
                case FLAGCALC.BIG:
                    if (a > b)
                    {
                        return true;
                    }                    
                    break;
                case FLAGCALC.LEQ:
                    if (a <= b)
                    {
                        return true;
                    }                    
                    break;
                case FLAGCALC.LIT:
                    if (a < b)
                    {
                        return true;
                    }                    
                    break;
                default:
                    return false;
            }

            return false;
        }

        public List<L2FlagBase> getElement()
        {
            return element;
        }

        /// <summary>
        /// Writes a bucket count, then for each non-null bucket in index order a header word (index
        /// &lt;&lt; 24) | count, followed by each value in list order. Returns the offset just past
        /// the data. Example: bucket 5 holding 3 flags writes the header 0x05000003 and then three
        /// values.
        /// </summary>
        public int saveFlags(int point, ref byte[] databuffer)
        {
            int point2 = point;
            long s = 0;

            //データの件数をとりあえず確保しておく
            point += 8;

            for (int i = 0; i < 256; i++)
            {
                long ret = 0;
                //データが入ってたらカウントしてデータを入れる
                if (header[i] != null)
                {
                    s++;
                    ret = i << 24;
                    ret |= (header[i].Count & 0xffffff);
                    point = L2Math.dataToByteArray(ret, ref databuffer, point);

                    int l = header[i].Count;
                    for (int j = 0; j < l; j++)
                    {
                        point = L2Math.dataToByteArray(header[i][j].flagValue, ref databuffer, point);
                    }
                }
            }
            // The return value of this write is dropped, so point stays at the end of the bucket
            // data.
            L2Math.dataToByteArray(s, ref databuffer, point2);
            return point;
        }

        /// <summary>
        /// フラグデータのロード
        /// セーブされたデータより大きなデータが有ったら初期値が入る
        /// </summary>
        /// <param name="point">セーブデータのオフセット</param>
        /// <param name="databuffer">出力されたデータ</param>
        /// <returns>セーブデータのオフセット</returns>
        public int loadFlags(int point, ref byte[] databuffer)
        {
            long s;
            point = L2Math.byteArrayToData(out s, ref databuffer, point);
            for (int i = 0; i < s; i++)
            {
                long hash;
                long head;
                long count;
                point = L2Math.byteArrayToData(out hash, ref databuffer, point);
                head = (hash >> 24) & 0xFF;
                count = (hash & 0xffffff);

                try
                {
                    for (int j = 0; j < count; j++)
                    {
                        // Values go to entries by bucket and position, not by name. Saved values
                        // without a matching entry are read into dummy and dropped, and entries
                        // past the saved count keep their current values.
                        if (header[head] != null && j < header[head].Count)
                        {
                            point = L2Math.byteArrayToData(out header[head][j].flagValue, ref databuffer, point);
                        }
                        else
                        {
                            short dummy;
                            point = L2Math.byteArrayToData(out dummy, ref databuffer, point);
                        }

                    }
                }
                catch (System.Exception e)
                {
                    // After an exception, one more value is read and the loop moves on to the next
                    // saved bucket.
                    short dummy;
                    point = L2Math.byteArrayToData(out dummy, ref databuffer, point);
                }
            }

            return point;
        }

        /// <summary>
        /// Reads the same format as loadFlags, but also updates point through ref. Before each
        /// value, if the next two bytes are both 237, it skips those two bytes and returns the
        /// offset after them.
        /// </summary>
        public int loadFlags2(ref int point, ref byte[] databuffer)
        {
            long s;
            point = L2Math.byteArrayToData(out s, ref databuffer, point);
            for (int i = 0; i < s; i++)
            {
                long hash;
                long head;
                long count;
                point = L2Math.byteArrayToData(out hash, ref databuffer, point);
                head = (hash >> 24) & 0xFF;
                count = (hash & 0xffffff);

                try
                {
                    for (int j = 0; j < count; j++)
                    {
                        if(databuffer[point] == 237 && databuffer[point + 1] == 237)
                        {
                            point = point + 2;
                            return point;
                        }

                        if (header[head] != null && j < header[head].Count)
                        {
                            
                            point = L2Math.byteArrayToData(out header[head][j].flagValue, ref databuffer, point);
                        }
                        else
                        {
                            short dummy;
                            point = L2Math.byteArrayToData(out dummy, ref databuffer, point);
                        }

                    }
                }
                catch (System.Exception e)
                {
                    short dummy;
                    point = L2Math.byteArrayToData(out dummy, ref databuffer, point);
                }
            }

            return point;
        }




    }
}
