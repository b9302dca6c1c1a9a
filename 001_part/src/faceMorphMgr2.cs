/*
 * Plain container of seven public float fields with no behaviour.
 */
using UnityEngine;

public class faceMorphMgr2
{
    public float facex;
    public float nosey;
    public float mouthy;
    public float chiny;
    public float chinx;
    public float noseh;
    public float nosew;
}
