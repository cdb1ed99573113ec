/*
 * Static helpers for lists of integers stored as comma-separated strings.
 */
using UnityEngine;

public class Tool
{

    /// <summary>
    /// Appends the number with a comma only when the source is non-empty, so "" with 3 gives "3"
    /// and "1,2" with 3 gives "1,2,3".
    /// </summary>
    public static string JointStr(string source_data, int Joint_data)
    {
        string strResult = string.Empty;
        strResult += source_data;
        if (source_data.Length > 0)
        {
            strResult += ",";
        }
        strResult += Joint_data;
        return strResult;
    }

    /// <summary>
    /// An empty string returns false; an entry that is not an integer makes int.Parse throw.
    /// </summary>
    public static bool HaveIndex(string str, int Index)
    {
        if (str.Length > 0)
        {
            string[] entries = str.Split(',');
            foreach (string entry in entries)
            {
                if (int.Parse(entry) == Index)
                {
                    return true;
                }
            }
        }
        return false;
    }

}
