
/// <summary>
/// The person measured from a photo (AiDetect/bodytake): centimetres and kilograms.
/// </summary>
public static class PlayerInfo
{
    public static bool isMan = false;
    public static bool IsChangeSex = false;

    public static float height;
    public static float weight;
    public static float bmi;
    public static float shoulderWidth;
    public static float legLength;
    public static float armLength;
    public static float chestCircumference;
    public static float waistCircumference;
    public static float hipCircumference;
}
