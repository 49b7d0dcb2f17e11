/*
 * Xorshift pseudo-random generator with four int words of state, seeded deterministically, so
 * equal seeds give equal sequences. GetRandomRange maps its output onto a span between two bounds.
 */
using UnityEngine;

public class InuRandom
{
    //  xorshiftアルゴリズム
    private int     x;
    private int     y;
    private int     z;
    private int     w;
    private int     seed;
    
    //　コンストラクタ
    public InuRandom()
    {
        SetSeed(123456);
    }
    
    //　コンストラクタ
    public InuRandom(int seed)
    {
        SetSeed(seed);
    }
    
    //　現在のシード値を取得
    public int    GetSeed()
    {
        return seed;
    }

    //　乱数生成の種となるシード値を指定
    public  void  SetSeed(int iSeed)
    {
        w = iSeed;
        // C# masks an int shift count to its low five bits. For the default seed 123456 the count
        // is 16, so x becomes the seed's low 16 bits sign-extended, which is -7616. Then y =
        // 123456 + (-7616) = 115840.
        x = ((iSeed << (16 + iSeed)) >> 16);
        y = w + x;
        z = x ^ y;
        seed = iSeed;
    }
    
    //　乱数取得
    public  int   GetRandom()
    {
        int     iRandom = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w = (w ^ (w >> 19)) ^ (iRandom ^ (iRandom >> 8));
        
        return w;
    }
    
    //　指定範囲から乱数取得
    public  int   GetRandomRange(int minValue, int maxValue)
    {
        // Equal bounds return at once without advancing the state, and reversed bounds are
        // swapped.
        if (minValue == maxValue) return minValue;
        if (minValue > maxValue)
        {
            int     temp = minValue;
            minValue = maxValue;
            maxValue = temp;
        }
        return ( ((GetRandom()>>1) % (maxValue-minValue)) + minValue );
    }
}
