using UnityEngine;

/// <summary>
/// The current user's sex and body measures (centimetres, kilograms), and the try-on state the
/// render server's client reports back (Error, renderisDone) for the garment in clothinfo.
/// </summary>
public static class GlobalData
{
    /// <summary>
    /// 0 female, 1 male.
    /// </summary>
    public static int SEX = 0;

    public static float G_Height = 166;
    public static float G_Weight = 50;
    public static float shoulder = 38;
    public static float arm = 22;
    public static float breast = 84;
    public static float lowerbreast = 72;
    public static float cup = 10;
    public static float abdomen = 66;
    public static float hip = 88;
    public static float leg = 76;
    public static float legW = 44;

    //试衣状态
    public static string clothinfo = string.Empty;
    public static string clothName = string.Empty;
    public static int sizeID = 0;
    public static int serverID = 0;
    /// <summary>
    /// 0 top, 1 bottom.
    /// </summary>
    public static int G_curClothKind = 0;
    public static string G_curCoat = string.Empty;
    public static string G_curPoseID = "P0";
    public static string Error = string.Empty;
    public static bool renderisDone = false;

    /// <summary>
    /// The measurement sliders Creat_Slider built for the current sex.
    /// </summary>
    public static GameObject[] cruSliderALL;

    /// <summary>
    /// Closes every measurement slider.
    /// </summary>
    public static void setAcruSliderALLFalse()
    {
        if (cruSliderALL == null)
        {
            return;
        }
        for (int i = 0; i < cruSliderALL.Length; i++)
        {
            if (cruSliderALL[i] != null)
            {
                cruSliderALL[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The shoulder as shown: SEX 1 shows it 6 cm wider, and the body panels subtract the same 6
    /// before storing what was typed.
    /// </summary>
    public static float getShowShoulder()
    {
        if (SEX == 1)
        {
            return shoulder + 6;
        }
        return shoulder;
    }

    /// <summary>
    /// Shader names by the two-digit code a material name carries after its last '$'. An unknown
    /// code gives the plain double-sided texture shader.
    /// </summary>
    static string[] shaderNames = new string[]
    {
        "Marmoset/Transparent/Bumped Specular IBL",
        "Marmoset/Transparent/Bumped Specular IBL_2SIDES",
        "Marmoset/Transparent/Bumped Specular IBL_2SIDES_ku",
        "Marmoset/Transparent/Bumped Specular IBL_2SIDES_layer2",
        "Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES",
        "Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_ku",
        "Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_layer2",
        "Marmoset/Mobile/Transparent/Bumped Specular IBL_2SIDES_layer2_mask",
    };

    public static string getShaderNameByIndex(string index)
    {
        int i;
        if (int.TryParse(index, out i) && i >= 0 && i < shaderNames.Length)
        {
            return shaderNames[i];
        }
        return "Unlit/DoubleTexture";
    }
}
