/// <summary>
/// A face edited this session and not saved yet: hair, skin and the face picture.
/// </summary>
public class tempFaceData
{
    public int hairid = 0;
    public int skinid = 0;
    public byte[] facebytes = null;

    public void setHairID(int id)
    {
        hairid = id;
    }

    public void setSkinID(int id)
    {
        skinid = id;
    }
}
