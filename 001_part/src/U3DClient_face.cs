/// <summary>
/// Address of the face server; the config replaces both values.
/// </summary>
public static class U3DClient_face
{
    public static string[] faceip = new string[0];
    public static int faceport = 1088;
}
