/*
 * Returns 0 to length-1 in random order, using a Fisher–Yates shuffle.
 */
using UnityEngine;

public static class GameHelper
{
    /// <summary>
    /// 根据指定数量洗牌
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
	public static int[] RandomTheNum(int length)
    {
        int[] listRandom = new int[length];
        for (int i = 0; i < length; i++)
        {
            listRandom[i] = i;
        }

        int j, temp;
        for (int i = listRandom.Length - 1; i > 0; i--)
        {
            // j runs from 0 to i, so an element may stay in place; length 3 can yield any of the 6
            // orders.
            j = Random.Range(0, i + 1);
            temp = listRandom[i];
            listRandom[i] = listRandom[j];
            listRandom[j] = temp;
        }
        return listRandom;
    }
}
