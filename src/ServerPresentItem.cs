/*
 * Plain holder for one present entry in the present-list response.
 */
using UnityEngine;

public class ServerPresentItem
{
    public string presentseq;
    public string receipttimeflg;
    public string limittime;
    public string headline;
    public string presentid;
    public string presentnum;
    public int paycrystalflg;
}
