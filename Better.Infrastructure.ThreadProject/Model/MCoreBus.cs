namespace Better.Infrastructure.ThreadProject.Model
{
/// <summary>
/// 核心的数据传递类
/// </summary>
public class MCoreBus
{
    /// <summary>
    /// 唯一标志
    /// </summary>
    public string ID
    {
        get { return id; }
        set { id = value; }
    }
    /// <summary>
    /// Starts empty rather than null; the setter still stores null as given.
    /// </summary>
    private string id = string.Empty;




}
}
