/*
 * Reads commands marked with "[@" and ended by a comma from a script string, and maps each name to
 * its position in a fixed list; scriptRun looks up only the first one.
 */
using UnityEngine;

public class MojiMojikunScript
{
    /// <summary>
    /// Positions here are the numbers getScriptCommandNo returns and scriptRun's cases match.
    /// </summary>
    private string[] mojiCommandList = { "bc", "ifg", "ifw", "isi", "iff", "setf" };

	public MojiMojikunScript()
	{

	}

    public void scriptRun(string data)
    {
        int no = 0;
        while (true)
        {
            switch (getScriptCommandNo(getMojiCommand(no, data)))
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
            }
            break;
        }
    }

    private void comBC()
    {

    }

    private string getMojiCommand(int no, string com)
    {
        int st = 0;
        int end = 0;
        int no_buff = 0;
        string ret_com = null;

        if (com == null) {
            return null;
        }
        while (true)
        {
            st = com.IndexOf("[@", st);
            if (st == -1)
            {
                ret_com = null;
                break;
            }
            st = st + 2;
            if (no_buff == no)
            {
                end = com.IndexOf(",", st);
                if (end != -1)
                {
                    ret_com = com.Substring(st, (end - st));
                }
                break;
            }
            no_buff++;
        }
        return ret_com;
    }

    /// <summary>
    /// Returns -1 for an unknown name or null.
    /// </summary>
    private int getScriptCommandNo(string com)
    {
        int ret_no = 0;
        for (ret_no = 0; ret_no < mojiCommandList.Length; ret_no++)
        {
            if (com == mojiCommandList[ret_no])
            {
                break;
            }
        }
        if (ret_no >= mojiCommandList.Length)
        {
            ret_no = -1;
        }
        return ret_no;
    }
}
