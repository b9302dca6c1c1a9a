/// <summary>
/// 以图搜图接口 (image search client); the config tunes the score a search result must reach.
/// </summary>
public class zyxApi
{
    //这个类的实例
    public static zyxApi instance = null;

    //搜索结果的最低分数
    public float limitscore = 0.55f;

    //获取zyxApi类的实例（单例）
    public static zyxApi getInstance()
    {
        if (instance == null)
        {
            instance = new zyxApi();
        }

        return instance;
    }
}
