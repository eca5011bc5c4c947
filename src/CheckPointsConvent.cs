/*
 * Holds a spirituality and health pair, set in the inspector and exposed read-only.
 */
using UnityEngine;




[System.Serializable]
public struct CheckPointsConvent
{
    [SerializeField] private int spirituality;
    [SerializeField] private int health;


    public int Spirituality{get{return spirituality;}}
    public int Health{get{return health;}}
}
