using UnityEngine;

public static class GYManager
{

    public static CompanyName GetName(string companyName)
    {
        // Order matters only when one name contains two listed substrings: the earlier check wins.
        if (companyName.Contains("璀璨互联"))
        {
            return CompanyName.cchl;
        }
        
        if (companyName.Contains("璀璨时空"))
        {
            return CompanyName.ccsk;
        }

        if (companyName.Contains("瀚索软件"))
        {
            return CompanyName.hs;
        }

        if (companyName.Contains("金凤凰"))
        {
            return CompanyName.jfh;
        }

        if (companyName.Contains("灵运通"))
        {
            return CompanyName.lyt;
        }

        if (companyName.Contains("赛诺斯"))
        {
            return CompanyName.sns;
        }

        if (companyName.Contains("塞卓联合"))
        {
            return CompanyName.szlh;
        }

        if (companyName.Contains("跃乐游"))
        {
            return CompanyName.yly;
        }

        if (companyName.Contains("指尖灵动"))
        {
            return CompanyName.zjld;
        }

        if (companyName.Contains("掌娱互联"))
        {
            return CompanyName.zyhl;
        }

        if (companyName.Contains("指娱天地"))
        {
            return CompanyName.zytd;
        }

        if (companyName.Contains("讯时天空"))
        {
            return CompanyName.xstk;
        }

        if (companyName.Contains("鸿信缘"))
        {
            return CompanyName.hxy;
        }



        return CompanyName.None;
    }

    public static string LoadInfo(string companyName, string fileName)
    {
        string info = "raw/" + companyName + "/" + fileName;

        // Resources paths omit the file extension; a missing asset makes Load return null, so
        // reading text then throws.
        return Resources.Load<TextAsset>(info).text;
    }
}
