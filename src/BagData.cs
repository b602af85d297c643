/*
 * Serializable holder for one bag, with four integer record slots.
 */
using System;

[Serializable]
public class BagData
{
    public int[] Records = new int[4];
}
