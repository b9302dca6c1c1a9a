using System;

/// <summary>
/// A category: its tag id, and in ids the ids of every category of the same name once the
/// "全部" group has merged them.
/// </summary>
[Serializable]
public class smallClass
{
    public int id;
    public string cateName = string.Empty;
    public string ids = string.Empty;

    public smallClass()
    {
    }

    public smallClass(int _id, string _cateName)
    {
        id = _id;
        cateName = _cateName;
    }

    /// <summary>
    /// The comma-joined tag ids to search by: ids once merged, else id.
    /// </summary>
    public string getids()
    {
        if (ids != string.Empty)
        {
            return ids;
        }
        return id.ToString();
    }
}
