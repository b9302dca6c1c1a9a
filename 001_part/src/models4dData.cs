using System;

/// <summary>
/// One 4D piece of an outfit: its OBJ file and its map, under match_obj/&lt;match_ids&gt;/.
/// </summary>
[Serializable]
public class models4dData
{
    public string objname = string.Empty;
    public string mapname = string.Empty;
}
