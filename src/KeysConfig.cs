/*
 * Serializable lists of key IDs, one for each difficulty tier plus final.
 */
using System;
using UnityEngine;

[Serializable]
public class KeysConfig
{
    public int[] keysInEasy;
    public int[] keysInMedium;
    public int[] keysInHard;
    public int[] keysInFinal;
}
