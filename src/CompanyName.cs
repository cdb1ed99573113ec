/// <summary>
/// Results of GYManager.GetName; the name is also the folder of the company's texts.
/// </summary>
public enum CompanyName
{
    cchl,
    ccsk,
    hs,
    jfh,
    lyt,
    sns,
    szlh,
    yly,
    zjld,
    zyhl,
    zytd,
    xstk,
    hxy,
    None,
}
